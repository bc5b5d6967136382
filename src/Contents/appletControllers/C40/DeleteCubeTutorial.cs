using Contents.Widgets.CityBuilder;
using UnityEngine;
using static Definitions.General;

namespace Contents.AppletControllers.C40
{
    /// <summary>
    /// Shows the player how to delete a brick: the hand points at the brick to explain, and the
    /// tutorial ends (OnTutorialEnds) once that brick is broken.
    /// </summary>
    public class DeleteCubeTutorial : MonoBehaviour
    {
        [SerializeField] private GameObject _hand;

        private C40 _activity;
        private IBrickModel _brick;

        public VoidDelegate OnTutorialEnds;

        public bool InTutorial => _brick != null;

        public void Init(C40 activity)
        {
            _activity = activity;
            if (_hand != null)
            {
                _hand.SetActive(false);
            }
        }

        public void StartTutorial(IBrickModel brick)
        {
            _brick = brick;
            _brick.OnBreakBrick += EndTutorial;
            if (_hand != null)
            {
                _hand.transform.position = brick.Position;
                _hand.SetActive(true);
            }
        }

        public void EndTutorial()
        {
            if (_brick == null)
            {
                return;
            }

            _brick.OnBreakBrick -= EndTutorial;
            _brick = null;
            if (_hand != null)
            {
                _hand.SetActive(false);
            }

            OnTutorialEnds?.Invoke();
        }
    }
}
