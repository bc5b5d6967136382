// Stand-in for Prime31 TransitionKit (screen transitions between scenes): nothing is drawn; a
// transition runs its delegate's onScreenObscured coroutine (which loads the next scene) and ends.
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Prime31.TransitionKit
{
    public class TransitionKit : MonoBehaviour
    {
        private static TransitionKit _instance;

        public static TransitionKit instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("TransitionKit").AddComponent<TransitionKit>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        /// <summary>True while a transition runs.</summary>
        public bool isTransitioning { get; private set; }

        /// <summary>
        /// Takes any TransitionKitDelegate (the interface stands in the game's code): its
        /// onScreenObscured(TransitionKit) coroutine is run while the screen counts as covered.
        /// </summary>
        public void transitionWithDelegate(object transitionKitDelegate)
        {
            if (isTransitioning || transitionKitDelegate == null)
                return;
            var method = transitionKitDelegate.GetType().GetMethod("onScreenObscured", BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
                return;
            StartCoroutine(RunTransition((IEnumerator)method.Invoke(transitionKitDelegate, new object[] { this })));
        }

        private IEnumerator RunTransition(IEnumerator onScreenObscured)
        {
            isTransitioning = true;
            yield return StartCoroutine(onScreenObscured);
            isTransitioning = false;
        }
    }

    /// <summary>Wind transition: loads sceneName, or the scene at index nextScene when no name is set.</summary>
    public class WindTransition
    {
        public bool useCurvedWind;
        public int nextScene = -1;
        public string sceneName;
        public float duration = 0.5f;
        public float size = 0.3f;
        public float windVerticalSegments = 100f;

        public IEnumerator onScreenObscured(TransitionKit transitionKit)
        {
            AsyncOperation load = null;
            if (!string.IsNullOrEmpty(sceneName))
                load = SceneManager.LoadSceneAsync(sceneName);
            else if (nextScene >= 0)
                load = SceneManager.LoadSceneAsync(nextScene);
            if (load != null)
                yield return load;
            yield return new WaitForSeconds(duration);
        }
    }
}
