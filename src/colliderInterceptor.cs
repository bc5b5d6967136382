using UnityEngine;

public class colliderInterceptor : MonoBehaviour
{
    [SerializeField] A18_1Controller _script;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Passes this interceptor's own object, not the other collider, so the controller can tell
        // which trigger fired.
        this._script.EntraTrigger(this.gameObject);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Exit reports the same object as enter does.
        this._script.SurtTrigger(this.gameObject);
    }
}
