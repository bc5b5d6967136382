/*
 * Shows or hides the top and left separator lines of a decomposition cell based on its coordinate.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class LinesControl : MonoBehaviour
    {
        [Header("Lines")]
        [SerializeField]
        private GameObject _lineTop;

        [SerializeField]
        private GameObject _lineLeft;

        public void SetLines(Vector2Int coordinate)
        {
            // The top line shows only in column 0 from row 2 on, and the left line only in row 0
            // from column 2 on. So (0, 2) gets a top line, (3, 0) a left line, and (0, 1) and (1,
            // 0) get neither.
            SetTopLineStatus(coordinate.x == 0 && coordinate.y > 1);
            SetLeftLineStatus(coordinate.x > 1 && coordinate.y == 0);
        }

        private void SetLeftLineStatus(bool status)
        {
            _lineLeft.SetActive(status);
        }

        private void SetTopLineStatus(bool status)
        {
            _lineTop.SetActive(status);
        }
    }
}
