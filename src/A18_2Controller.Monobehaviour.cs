/*
 * Reports this object's 2D trigger entries and exits to the linked controller, passing its own
 * GameObject rather than the collider that touched it.
 */
using UnityEngine;

public class colliderInterceptorAbac2 : MonoBehaviour
{
    [SerializeField] private A18_2Controller _script;

	private void OnTriggerEnter2D(Collider2D other) 
	{
        _script.EntraTrigger(gameObject);
	}
	private void OnTriggerExit2D(Collider2D other) 
	{
        _script.SurtTrigger(gameObject);
	}
}
