/*
 * Forwards an ActivityUI's lock and unlock events to an MRNInput's Lock and Unlock methods, and
 * detaches them again.
 */
using Core.UI;

namespace Contents.Motors.MRN
{
    public class InputLockHandler
    {
        private readonly ActivityUI _activity;
        public InputLockHandler(ActivityUI activity)
        {
            _activity = activity;
        }
        
        public void SubscribeInputToLockEvents(MRNInput input)
        {
            _activity.OnLockEvent += input.Lock;
            _activity.OnUnlockEvent += input.Unlock;
        }

        /// <summary>
        /// Removal only takes effect for the same input instance that was subscribed.
        /// </summary>
        public void UnsubscribeInputToLockEvents(MRNInput input)
        {
            _activity.OnLockEvent -= input.Lock;
            _activity.OnUnlockEvent -= input.Unlock;
        }
    }
}
