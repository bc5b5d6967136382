/*
 * Keeps a grid of coordinate lines on which dots, filled shapes and a colour legend are drawn.
 * Grid coordinates become local positions by multiplying by UNIT_SEPARATION and adding half a line
 * width. Every dot, shape and legend line it creates is tracked in a list, so ClearGrid and
 * ResetLegend can destroy them later. A preview dot can be bound to two input fields so that each
 * edit moves it; DestroyPreviewDotController removes that binding and needs
 * InitializePreviewDotController to have run first. SetFrontShape raises one shape above the
 * tracked ones and shows only its edges.
 */
using System;
using System.Collections.Generic;
using Contents.Widgets.Geopla.Shape;
using Contents.Motors.Motor2;
using Contents.Widgets.Geopla.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Contents.Motors.Commons
{
    public class CoordinatesGrid : MonoBehaviour
    {
        /// <summary>
        /// Pairs one grid line image with its text label, as set in the inspector.
        /// </summary>
        [System.Serializable]
        public struct GridLine
        {
            [SerializeField]
            private Image _lineImage;
            [SerializeField]
            private TextMeshProUGUI _lineTextReference;
            
            public Image LineImage => _lineImage;
            public TextMeshProUGUI LineTextReference => _lineTextReference;
        }

        [SerializeField] 
        private GameObject _dotPreset;
        [SerializeField] private RectTransform _dotsParent;
        [SerializeField]
        private GridLine[] _linesAxisX;
        [SerializeField]
        private GridLine[] _linesAxisY;
        [SerializeField] 
        private GPShapeGeneratorPro _shapeGenerator;
        
        [SerializeField]
        private GPColorsTool.MaterialAndColor[] _shapeMaterial;
        
        [SerializeField]
        private RectTransform _gridLegend;
        [SerializeField]
        private TextMeshProUGUI _legendText;

        /// <summary>
        /// Half of this, 1.5, is added on each axis so that dots sit on the centre of the 3-wide
        /// lines.
        /// </summary>
        private readonly int LINE_WIDTH = 3;
        /// <summary>
        /// Grid units are 65 local units apart; GridToWorldConversionRate returns the same number.
        /// </summary>
        private readonly float UNIT_SEPARATION = 65.0f;
        
        private MultipleInputFields _linkedMultipleInputFields;
        private GridDot _previewDot;
        private UnityAction<string> _previewDotListener;
        /// <summary>
        /// Filled by DrawShape, emptied by DestroyShapes and walked by SetFrontShape.
        /// </summary>
        private List<GPShape> _instantiatedShapes = new List<GPShape>();
        private List<GameObject> _instantiatedLegendObjects = new List<GameObject>();
        
        public GridLine[] LinesAxisX => _linesAxisX;
        public GridLine[] LinesAxisY => _linesAxisY;

        public List<GridDot> InstantiatedDots { get; } = new List<GridDot>();
        public List<GPShape> InstantiatedShapes => _instantiatedShapes;

        public float GridToWorldConversionRate => UNIT_SEPARATION;

        public void SetDotOnCoordinates(Vector2 newCoordinates, GridDot dot)
        {
            Vector3 posToSetVector = Vector3.zero;
            // Example: grid (2, 3) goes to local (2*65 + 1.5, 3*65 + 1.5) = (131.5, 196.5, 0).
            posToSetVector.x = newCoordinates.x * UNIT_SEPARATION + LINE_WIDTH/2.0f;
            posToSetVector.y = newCoordinates.y * UNIT_SEPARATION + LINE_WIDTH/2.0f;
            dot.DotTransform.localPosition = posToSetVector;
        }

        public void ChangeDotsColor(List<GridDot> gridDots, Color newColor)
        {
            foreach (var dot in gridDots)
                dot.DotImage.color = newColor;
        }
        
        public GridDot AddDot(Vector2 newCoordinates, Color dotColor, string character = "x")
        {
            // The dot is a clone of _dotPreset under _dotsParent. It is made active because the
            // preset is switched off after each clone.
            GridDot newDot = Extensions.InstantiateAndGet<GridDot>(_dotPreset, _dotsParent.transform);
            newDot.gameObject.SetActive(true);
            
            SetDotOnCoordinates(newCoordinates, newDot);
            newDot.DotImage.color = dotColor;
            newDot.DotText.text = character;

            // Keeps the grid coordinates rather than the local position, so other code can read
            // which grid point the dot marks.
            newDot.DotPosition = newCoordinates;
            InstantiatedDots.Add(newDot);
            
            _dotPreset.SetActive(false);
            return newDot;
        }

        public void RemoveDot(GridDot removedDot)
        {
            // The dot leaves the tracked list before it is destroyed, so InstantiatedDots holds no
            // destroyed dot afterwards.
            InstantiatedDots.Remove(removedDot);
            Destroy(removedDot.gameObject);
        }
        
        /// <summary>
        /// Destroys all tracked dots and shapes; legend lines are left for ResetLegend.
        /// </summary>
        public void ClearGrid()
        {
            for (int i = 0; i < InstantiatedDots.Count; i++)
            {
                Destroy(InstantiatedDots[i].gameObject);
            }

            DestroyShapes();
            InstantiatedDots.Clear();
        }

        public void DrawShape(List<GridDot> gridDots, int materialIndex)
        {
            // Shape corners are the dots' world positions in list order, so the order of gridDots
            // sets the outline.
            Vector2[] dotsPositions = new Vector2[gridDots.Count];

            for (int i = 0; i < dotsPositions.Length; i++)
                dotsPositions[i] = gridDots[i].DotTransform.position;
            
            // materialIndex must be within _shapeMaterial. Each new shape is tracked so that
            // ClearGrid can destroy it.
            _instantiatedShapes.Add(_shapeGenerator.Generate(dotsPositions, GPVector2.Type.rubber, 
                _shapeMaterial[materialIndex],
                GPShape.PolygonTypes.none, true, false, false, false));
        }

        private void DestroyShapes()
        {
            foreach (var gpShape in _instantiatedShapes)
            {
                gpShape.DestroyGPShape();
            }
            
            _instantiatedShapes.Clear();
        }

        public void SetFrontShape(GPShape frontShape)
        {
            // Every tracked shape drops to sorting order 1 with its edge images hidden. The chosen
            // shape then goes to order 2 with its edges shown, so it draws on top.
            foreach (var gpShape in _instantiatedShapes)
            {
                gpShape.ShapeCanvas.sortingOrder = 1;
                DisplayShapeEdges(false, gpShape);
            }
            
            DisplayShapeEdges(true, frontShape);
            frontShape.ShapeCanvas.sortingOrder = 2;
        }

        private void DisplayShapeEdges(bool display, GPShape shape)
        {
            foreach (var vector in shape.VectorsList)
            {
                vector.VectorImage.gameObject.SetActive(display);
            }
        }
        
        //Set dot position depending on the value of the 2 input fields on the screen
        private void PreviewDotController()
        {
            // Both inputs are read as whole numbers: the first gives x, the second gives y.
            Vector2 gridCoordinates = new Vector2(_linkedMultipleInputFields.Inputs[0].IntInput,
                _linkedMultipleInputFields.Inputs[1].IntInput);

            // A coordinate past the last line on an axis hides the dot. The dot is still moved
            // below, so it is already in place when the value comes back in range.
            if (gridCoordinates.x > _linesAxisX.Length -1 || gridCoordinates.y > _linesAxisY.Length - 1)
                _previewDot.gameObject.SetActive(false);
            else
                _previewDot.gameObject.SetActive(true);
            
            SetDotOnCoordinates(gridCoordinates, _previewDot);
        }

        public void InitializePreviewDotController(MultipleInputFields input, GridDot previewDot)
        {
            _linkedMultipleInputFields = input;
            _previewDot = previewDot;
            // The lambda is kept so that the same delegate can be removed later; RemoveListener
            // given a new lambda would not match it.
            _previewDotListener = s => PreviewDotController();
            
            // From here on, each change to either field runs PreviewDotController.
            _linkedMultipleInputFields.Inputs[0].InputField.OnValueIsModifiedEvent.AddListener(_previewDotListener);    
            _linkedMultipleInputFields.Inputs[1].InputField.OnValueIsModifiedEvent.AddListener(_previewDotListener);
        }

        public void DestroyPreviewDotController()
        {
            _linkedMultipleInputFields.Inputs[0].InputField.OnValueIsModifiedEvent.RemoveListener(_previewDotListener);    
            _linkedMultipleInputFields.Inputs[1].InputField.OnValueIsModifiedEvent.RemoveListener(_previewDotListener);
            
            // After unbinding both fields, the preview dot is parked at grid (0, 0), which is
            // local (1.5, 1.5).
            SetDotOnCoordinates(Vector2.zero, _previewDot);
        }

        public void GridLegendSetActive(bool active)
        {
            _gridLegend.gameObject.SetActive(active);
        }

        public void AddTextInLegend(string text, Color color)
        {
            // Each legend line is an active clone of the _legendText template, with its text
            // wrapped in colour markup by UtilFunctions.ColorText.
            TextMeshProUGUI newText = Instantiate(_legendText, _gridLegend.transform);
            newText.gameObject.SetActive(true);
            newText.text = Utils.UtilFunctions.ColorText(text, color);
            
            _instantiatedLegendObjects.Add(newText.gameObject);
        }

        public void ResetLegend()
        {
            // Destroys every legend line added so far, then hides the legend box.
            foreach (var legendObject in _instantiatedLegendObjects)
                Destroy(legendObject);
            
            _instantiatedLegendObjects.Clear();
            GridLegendSetActive(false);
        }
    }
}
