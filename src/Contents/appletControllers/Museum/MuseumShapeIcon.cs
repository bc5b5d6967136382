namespace Contents.AppletControllers.Museum
{
    using UnityEngine;
    using System.Collections;

    /// <summary>
    /// Icon slot in the side panel; shows a "?" until a figure is placed, then the figure scaled to
    /// fit the slot.
    /// </summary>
    public class MuseumShapeIcon : MonoBehaviour
    {
        [SerializeField] private RectTransform _figureImageParent;
        [SerializeField] private GameObject _hiddenObject;

        private MuseumFigure _instantiatedFigure;

        /// <summary>
        /// Change the parent object of the figure, hide the instantiated figure and show the image
        /// </summary>
        public void SetFigureImage(RectTransform figure)
        {
            figure.transform.SetParent(_figureImageParent);
            // Requires SetImage to have run first, otherwise _instantiatedFigure is null here.
            _instantiatedFigure.gameObject.SetActive(false);
            ShowHiddenImage();
        }

        /// <summary>
        /// Hide the "?"
        /// </summary>
        public void ShowHiddenImage()
        {
            _hiddenObject.SetActive(false);
            _figureImageParent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Instantiates the figure, sets it color to white and starts the coroutine
        /// </summary>
        public void SetImage(GameObject figureObject)
        {
            // The copy is created unparented and only moved under the slot by SetAnchors, after
            // its delay.
            GameObject instantiatedFigure = Instantiate(figureObject);
            _instantiatedFigure = instantiatedFigure.GetComponent<MuseumFigure>();
            SetImageColor(Color.white);
            StartCoroutine(SetAnchors(_instantiatedFigure));
        }

        /// <summary>
        /// Sets the figure color
        /// </summary>
        public void SetImageColor(Color color)
        {
            _instantiatedFigure.Color = color;
        }

        /// <summary>
        /// Get the instantiated objects anchors an rectTransform and do the appropriate calculations
        /// </summary>
        private IEnumerator SetAnchors(MuseumFigure figure)
        {
            // The half-second wait happens before the figure is resized and reparented, so for
            // that time the copy keeps the prefab's size and placement.
            yield return new WaitForSeconds(0.5f);
            figure.RectTransform.anchoredPosition = _figureImageParent.position;
            // Both anchors sit at the centre, so the sizeDelta below sets the final size.
            figure.RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            figure.RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            figure.RectTransform.pivot = new Vector2(0.5f, 0.5f);
            Vector2 imgVector = figure.RectTransform.sizeDelta;
            Vector2 resultVector = _figureImageParent.rect.size;
            // Fits the slot while keeping the aspect ratio, with the longer side taking the slot's
            // size. Example: a 200x100 figure in a 80x80 slot gives 80x40.
            if (imgVector.x > imgVector.y)
            {
                resultVector.y = resultVector.x * imgVector.y / imgVector.x;
            }
            else
            {
                // Square or taller figures take the slot height; a sizeDelta y of zero would
                // divide by zero here.
                resultVector.x = resultVector.y * imgVector.x / imgVector.y;
            }
            figure.RectTransform.sizeDelta = resultVector;

            figure.RectTransform.SetParent(_figureImageParent);
            Vector3 tempScale = Vector3.one;
            // Keeps any mirroring the prefab had while resetting the magnitude of the scale to
            // one.
            if (figure.RectTransform.localScale.x < 0) tempScale.x *= -1;
            if (figure.RectTransform.localScale.y < 0) tempScale.y *= -1;
            figure.RectTransform.localScale = tempScale;
        }


        /// <summary>
        /// Check if the figure image parent has more than 1 child , return true or false
        /// </summary>
        public bool HasFigure()
        {
            // Greater than one rather than zero, so the slot seems to hold one child of its own
            // before any figure arrives.
            return _figureImageParent.childCount > 1;
        }
    }
}
