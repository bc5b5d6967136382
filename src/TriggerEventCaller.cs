/*
 * Relays 2D trigger enter and exit callbacks as C# events that carry the other collider's
 * GameObject; when no handler is subscribed, the callback does nothing.
 */
using UnityEngine;

public class TriggerEventCaller : MonoBehaviour
{
    public event GameObjectDelegate OnTriggerEnterEvent;
    public event GameObjectDelegate OnTriggerExitEvent;

    public delegate void GameObjectDelegate(GameObject g);

    private void OnTriggerEnter2D(Collider2D collision) {
        if (OnTriggerEnterEvent != null)
        {
            OnTriggerEnterEvent(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if (OnTriggerExitEvent != null)
        {
            OnTriggerExitEvent(collision.gameObject);
        }
    }
}
