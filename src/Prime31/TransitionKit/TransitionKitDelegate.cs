/*
 * Supplies the shader, mesh and texture for a transition, plus a coroutine that runs once the
 * screen is obscured.
 */
using System.Collections;
using UnityEngine;

namespace Prime31.TransitionKit
{
    public interface TransitionKitDelegate
    {
        Shader shaderForTransition();
        Mesh meshForDisplay();
        Texture2D textureForDisplay();
        IEnumerator onScreenObscured(TransitionKit transitionKit);
    }
}
