using UnityEngine;

/// <summary>
/// Full-screen blocker that WebGLMultitouchManager raises over the screen while a second finger
/// touches it or an item is selected, so no other element takes the touch.
/// </summary>
public class MultitouchLockerGL : MonoBehaviour
{
}
