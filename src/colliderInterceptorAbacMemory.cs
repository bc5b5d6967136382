/*
 * Reports this object's trigger entries and exits to the linked A18_3Controller, which matches the
 * object's name against ColliderU0 and ColliderD0.
 */
using UnityEngine;

public class colliderInterceptorAbacMemory : MonoBehaviour
{

    [SerializeField] private A18_3Controller _script;
	private void OnTriggerEnter2D(Collider2D other) 
	{
        _script.EntraTrigger(gameObject);
	}
	private void OnTriggerExit2D(Collider2D other) 
	{
        _script.SurtTrigger(gameObject);
	}
}
