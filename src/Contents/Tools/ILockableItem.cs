/*
 * Lockable item with a settable count of locking users, lock and unlock calls, and a lock-state
 * query.
 */
namespace Contents.Tools
{
    public interface ILockableItem
    {
        int LockingUsers { get; set; }

        bool ItsLocked();
        void Lock();
        void Unlock();
    }
}
