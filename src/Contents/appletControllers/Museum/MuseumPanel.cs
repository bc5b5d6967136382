/*
 * Runs the panel that shows one icon slot per target figure and animates each found figure into
 * its slot. InstantiateShapeIcons creates the slots, and SetIconImages pairs each slot with a
 * figure and writes that figure's Index. InstantiateFigure clones the clicked figure, grows it
 * toward the world origin, opens the shape panel and waits a second. It then shrinks the clone
 * into its slot, closes the panels and marks the original correct, raising OnShapeGrowFinished and
 * OnShapeAnimationFinished along the way. Animator booleans control which parts of the panel are
 * open.
 */
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Core.TranslationModule.Components;
using static Definitions.General;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.Museum
{
    public class MuseumPanel : MonoBehaviour
    {
        /// <summary>
        /// Serialized pairing of an example prefab with the polygon type it illustrates;
        /// SetExampleFigures scans these.
        /// </summary>
        [System.Serializable]
        private struct ExampleAndType
        {
            public GameObject prefab;
            public GPShape.PolygonTypes type;
        }

        private const string SHAPES_OPEN_BOOL = "ShapesOpen";
        private const string BACKGROUND_OPEN_BOOL = "Background";
        private const string EXAMPLE_OPEN_BOOL = "ExampleOpen";

        public event VoidDelegate OnShapeAnimationFinished;
        public event VoidDelegate OnShapeGrowFinished;

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private MuseumShapeIcon _shapeIconPrefab;
        [SerializeField]
        private Transform _shapeIconParent;
        [SerializeField]
        private Transform _shapeCorrectParent;

        [SerializeField]
        private TextTranslator _exampleTitle;
        [SerializeField]
        private Transform _exampleFiguresPanel;
        [SerializeField]
        private ExampleAndType[] _examples;

        private readonly List<MuseumShapeIcon> _instantiatedIcons = new List<MuseumShapeIcon>();
        /// <summary>
        /// Records each clone moved into a slot; DestroyInstantiatedShapeIcons only clears this
        /// list and does not destroy the clones.
        /// </summary>
        private readonly List<GameObject> _attachedShapes = new List<GameObject>();

        /// <summary>
        /// Replaced by SetIconImages; its order defines which slot each figure owns.
        /// </summary>
        private List<MuseumFigure> _correctFigures = new List<MuseumFigure>();
        private MuseumFigure _currentAnimatedFigure;

        public void InstantiateShapeIcons(int numberOfIcons)
        {
            for (int i = 0; i < numberOfIcons; i++)
            {
                var go = Instantiate(_shapeIconPrefab.gameObject, _shapeIconParent);
                go.SetActive(true);
                _instantiatedIcons.Add(go.GetComponent<MuseumShapeIcon>());
            }
        }

        /// <summary>
        /// figures must have at least as many entries as there are icons, or indexing throws. Each
        /// figure's Index is set to its slot number.
        /// </summary>
        public void SetIconImages(List<MuseumFigure> figures)
        {
            _correctFigures = figures;
            for (int i = 0; i < _instantiatedIcons.Count; i++)
            {
                _correctFigures[i].Index = i;
                _instantiatedIcons[i].SetImage(_correctFigures[i].gameObject);
            }
        }

        public void ShowIconsFigure()
        {
            for (int i = 0; i < _instantiatedIcons.Count; i++)
            {
                _instantiatedIcons[i].ShowHiddenImage();
            }
        }

        public void SetIconsColor()
        {
            for (int i = 0; i < _instantiatedIcons.Count; i++)
            {
                // Uses each figure's Index to find its slot, which equals i after SetIconImages.
                _instantiatedIcons[_correctFigures[i].Index].SetImageColor(_correctFigures[i].Color);
            }
        }

        public void DestroyInstantiatedShapeIcons()
        {
            for (int i = _instantiatedIcons.Count - 1; i >= 0; i--)
            {
                Destroy(_instantiatedIcons[i].gameObject);
            }

            _instantiatedIcons.Clear();
            _attachedShapes.Clear();
        }

        /// <summary>
        /// Stores the original figure so it can be marked correct at the end; a second call before
        /// the animation finishes replaces it. The clone keeps its world position when reparented
        /// and is locked so it ignores clicks.
        /// </summary>
        public void InstantiateFigure(MuseumFigure figure, int correctIndex)
        {
            _currentAnimatedFigure = figure;
            ShowBackground(true);
            var instantiatedFigure = Instantiate(figure.gameObject, _shapeCorrectParent, true).GetComponent<MuseumFigure>();

            instantiatedFigure.Lock();
            StartCoroutine(AnimateFigure(instantiatedFigure.GetComponent<RectTransform>(), correctIndex));
        }

        private void DisableFigureAfterAnimation()
        {
            _currentAnimatedFigure.Correct();
        }

        /// <summary>
        /// time grows by Time.deltaTime each frame, so the grow takes about one second. The rect
        /// then snaps to the exact end values, for example 100 by 80 grows to 125 by 100 centred on
        /// the world origin.
        /// </summary>
        private IEnumerator AnimateFigure(RectTransform figure, int correctIndex)
        {
            var initialPosition = (Vector2)figure.position;
            var initialRect = figure.sizeDelta;
            var finalRect = figure.sizeDelta * 1.25f;

            var time = 0f;
            while (time < 1)
            {
                figure.position = Vector2.Lerp(initialPosition, Vector2.zero, time);
                figure.sizeDelta = Vector2.Lerp(initialRect, finalRect, time);

                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            figure.position = Vector2.zero;
            figure.sizeDelta = finalRect;

            ShowShapePanel(true);
            OnShapeGrowFinished?.Invoke();

            yield return new WaitForSeconds(1f);

            // The move starts after the shape panel opens and a further one-second pause.
            StartCoroutine(MoveShapeToIcon(figure, correctIndex));
        }

        /// <summary>
        /// If the requested slot already holds a figure, the first empty slot is used instead;
        /// SearchEmptyIcon returns -1 when none is empty, and indexing with it throws.
        /// </summary>
        private IEnumerator MoveShapeToIcon(RectTransform figure, int iconIndex)
        {
            if (_instantiatedIcons[iconIndex].HasFigure())
            {
                iconIndex = SearchEmptyIcon();
            }

            var initialPosition = (Vector2)figure.position;
            var finalPosition = (Vector2)_instantiatedIcons[iconIndex].transform.position;
            var initialRect = figure.sizeDelta;
            // Fits the clone inside a 120 by 120 box while keeping its aspect ratio. For example,
            // 200 by 100 becomes 120 by 60, 100 by 200 becomes 60 by 120, and a square stays 120
            // by 120.
            var finalRect = Vector2.one * 120f;
            if (initialRect.x > initialRect.y)
            {
                finalRect.y = finalRect.x * initialRect.y / initialRect.x;
            }
            else
            {
                finalRect.x = finalRect.y * initialRect.x / initialRect.y;
            }


            var time = 0f;
            while (time < 1)
            {
                figure.position = Vector2.Lerp(initialPosition, finalPosition, time);
                figure.sizeDelta = Vector2.Lerp(initialRect, finalRect, time);

                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            figure.position = finalPosition;
            figure.sizeDelta = finalRect;

            // After landing, the clone is handed to the slot and both panels close. Only then is
            // the original marked correct and the finish event raised.
            _instantiatedIcons[iconIndex].SetFigureImage(figure);
            ShowShapePanel(false);
            ShowBackground(false);
            DisableFigureAfterAnimation();
            _attachedShapes.Add(figure.gameObject);
            OnShapeAnimationFinished?.Invoke();
        }

        /// <summary>
        /// Returns the first slot without a figure, or -1 if all are filled.
        /// </summary>
        private int SearchEmptyIcon()
        {
            for (int i = 0; i < _instantiatedIcons.Count; i++)
            {
                if (!_instantiatedIcons[i].HasFigure())
                {
                    return i;
                }
            }

            return -1;
        }

        public void SetExample(GPShape.PolygonTypes polygonType)
        {
            // Looks the type up in the text-id dictionary, which throws KeyNotFoundException for a
            // type that has no entry.
            SetExampleTitle(PolygonTextIds.RAW_POLYGON_TEXT_IDS[polygonType]);
            SetExampleFigures(polygonType);
        }

        private void SetExampleTitle(string id)
        {
            _exampleTitle.SetImmediate(id);
        }

        /// <summary>
        /// Adds only the first prefab whose type matches, and nothing when none matches. Examples
        /// added earlier are not removed.
        /// </summary>
        private void SetExampleFigures(GPShape.PolygonTypes type)
        {
            for (int i = 0; i < _examples.Length; i++)
            {
                if (_examples[i].type == type)
                {
                    Instantiate(_examples[i].prefab, _exampleFiguresPanel);
                    return;
                }
            }
        }

        /// <summary>
        /// Opens or closes the background, the example and the shape panel together.
        /// </summary>
        public void ShowAll(bool show)
        {
            ShowBackground(show);
            ShowExample(show);
            ShowShapePanel(show);
        }

        public void ShowShapePanel(bool show)
        {
            _animator.SetBool(SHAPES_OPEN_BOOL, show);
        }

        public void ShowBackground(bool show)
        {
            _animator.SetBool(BACKGROUND_OPEN_BOOL, show);
        }

        public void ShowExample(bool show)
        {
            _animator.SetBool(EXAMPLE_OPEN_BOOL, show);
        }
    }
}
