/*
 * Forwards 2D trigger enter and exit by the object named ImagePinturaTacaPetita to the controller,
 * passing this part's own GameObject.
 */
using UnityEngine;

public class ColliderInterceptorPaint : MonoBehaviour
{
    [SerializeField]
    private A26Controller _script;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "ImagePinturaTacaPetita") _script.EntraTrigger(this.gameObject);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "ImagePinturaTacaPetita") _script.SurtTrigger(this.gameObject);
    }
}
