using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Utils
{
    /// <summary>
    /// Runs DelayedCallback once, DelayTime seconds after RunDelayedTask, then destroys its own
    /// object.
    /// </summary>
    public class DelayedTask : MonoBehaviour
    {
        public float DelayTime { get; set; }
        public UnityAction DelayedCallback { get; set; }

        public void RunDelayedTask()
        {
            StartCoroutine(RunAfterDelay());
        }

        private IEnumerator RunAfterDelay()
        {
            yield return new WaitForSecondsRealtime(DelayTime);
            DelayedCallback?.Invoke();
            Destroy(gameObject);
        }
    }
}
