/*
 * Controls a row of ball images and a gripper for the ball category: PlaceGripper moves the
 * gripper over one ball and hides that ball, UpdateColors paints the other balls in alternating
 * colour groups, and ResetBallsAndGripper shows every ball again before the next statement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A3
{
    public class TrainBallsController : MonoBehaviour
    {
        #region Attributes

        [SerializeField]
        private Image[] _balls;

        [SerializeField]
        private Transform[] _ballsTransform;
        
        [SerializeField]
        private GameObject[] _ballsObjects;

        [SerializeField]
        private Transform _gripper;

        [SerializeField]
        private Color _green, _yellow;

        #endregion

        #region Properties

        public Image[] Balls { get => _balls; }
        public Transform[] BallsTransform { get => _ballsTransform; }

        #endregion

        public void UpdateColors(int j)
        {
            // The colour flips before every fifth counted ball, starting from the first one, and
            // the skipped index j is not counted. For example, with j = 3, balls 0, 1, 2, 4 and 5
            // are green and the next five balls are yellow.
            bool firstColor = true;
            int counter = 0;

            for (int i = 0; i < _balls.Length; i++)
            {
                if (i == j)
                    continue;

                if (counter % 5 == 0)
                    firstColor = !firstColor;

                _balls[i].color = firstColor ? _yellow : _green;
                
                counter++;
            }
        }

        public void PlaceGripper(int i)
        {
            // Only the x coordinate follows ball i, so the gripper keeps its own height and depth.
            _gripper.position =
                new Vector3(_ballsTransform[i].position.x, _gripper.position.y,
                    _gripper.position.z);
            
            _ballsTransform[i].gameObject.SetActive(false);
            _ballsObjects[i].SetActive(false);
        }

        public void ResetBallsAndGripper()
        {
            // Both _ballsObjects and _ballsTransform objects hidden in PlaceGripper are re-enabled.
            for (int i = 0; i < _ballsObjects.Length; i++)
            {
                _ballsObjects[i].SetActive(true);
            }

            for (int i = 0; i < _ballsTransform.Length; i++)
            {
                _ballsTransform[i].gameObject.SetActive(true);
            }
        }
    }
}
