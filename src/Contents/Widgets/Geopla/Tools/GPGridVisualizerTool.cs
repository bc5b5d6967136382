/*
 * Draws the current geoplane grid as UI lines with number labels, and steps a button through three
 * visibility modes. A toggle advances the mode, and ShowGrid then sets the button icon and either
 * hides the visualizer or rebuilds it. PrepareGrid destroys the previous lines and labels, then
 * builds new ones from GPGridController's point array according to the grid generator's concrete
 * type. Labels are built on every rebuild, and only their parent is shown or hidden. Each new grid
 * drops the mode back to none, and the button is enabled only for the two generator types
 * PrepareGrid can draw.
 */
using Contents.Widgets.Geopla.GridGenerators;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Contents.Widgets.Geopla.Tools {

    public class GPGridVisualizerTool : GPTool {
        #region Consts
        /// <summary>
        /// Distance between a label and its grid point, set along the visualizer's local up before
        /// it is turned into a world direction.
        /// </summary>
        private const float NUMBER_FIELD_OFFSET = 0.4f;
        #endregion

        #region Serializabled Private Fields
        /// <summary>
        /// The two templates are cloned for each line and label; the visualizer and the text parent
        /// hold the clones, and InitOption may replace all four references.
        /// </summary>
        [SerializeField] private UILineRenderer _lineRendererTemplate;
        [SerializeField] private TextMeshProUGUI _numberFieldTemplate;
        [SerializeField] private Transform _gridVisualizer;
        [SerializeField] private Transform _textFieldsParent;
        /// <summary>
        /// Button icons, indexed in ShowGrid by (mode + 1) modulo their count.
        /// </summary>
        [SerializeField] private Sprite[] _stateIcons;
        [SerializeField] private GPGeoplaController _geopla;
        [SerializeField] private Button _mainButton;
        [SerializeField] private Image _iconImage;
        #endregion

        #region Enums
        /// <summary>
        /// ToogleVisibility steps through these values in declaration order, so this order is the
        /// order the button cycles through.
        /// </summary>
        public enum VisibilityModes {
            none,
            grid,
            gridAndNumbers
        }
        #endregion

        private VisibilityModes _currentVisualMode = VisibilityModes.none;

        #region Unity Funcs
        private void Start() {
            _iconImage.sprite = _stateIcons[(int)_currentVisualMode + 1 % _stateIcons.Length];
            // Every new grid resets the mode to none, hides the visualizer and re-checks whether
            // the button can be used, so a drawing of an old grid does not stay on screen.
            GPGridController.Instance.OnGridIsSet += () => { _currentVisualMode = VisibilityModes.none; ShowGrid(VisibilityModes.none); CheckButtonResponsive(); };
            CheckButtonResponsive();
        }
        #endregion
        #region Publick Methods
        /// <summary>
        /// Replaces the serialized references with the objects from the controller's
        /// GridVisualizerConsultor, so lines and labels are built under, and cloned from, the
        /// controller's objects.
        /// </summary>
        public void InitOption(GPGeoplaController geoplaController) {
            _geopla = geoplaController;
            _gridVisualizer = _geopla.GridVisualizerConsultor.GridVisualizer;
            _lineRendererTemplate = _geopla.GridVisualizerConsultor.LineTemplate;
            _numberFieldTemplate = _geopla.GridVisualizerConsultor.NumberFieldTemplate;
            _textFieldsParent = _geopla.GridVisualizerConsultor.TextFieldsParent;
        }

        public void ToogleVisibility() {
            // Advances to the next mode and wraps by the enum's value count: none, grid,
            // gridAndNumbers, then none again.
            _currentVisualMode = (VisibilityModes)(((int)_currentVisualMode + 1) % Enum.GetValues(typeof(VisibilityModes)).Length);
            ShowGrid(_currentVisualMode);
        }

        public void ShowGrid(VisibilityModes visibilityModes) {
            // Picks the icon one step ahead of the given mode; with three sprites, none shows
            // sprite 1, grid shows sprite 2 and gridAndNumbers shows sprite 0.
            _iconImage.sprite = _stateIcons[((int)visibilityModes + 1) % _stateIcons.Length];
            switch (visibilityModes) {
                case VisibilityModes.none:
                    HideGrid();
                    break;
                case VisibilityModes.grid:
                case VisibilityModes.gridAndNumbers:
                    GPGridGenerator gridGenerator = GPGridController.Instance.CurrentGridGenerator;
                    // With no generator there is nothing to draw; the icon has already changed,
                    // but the visualizer keeps its previous visibility.
                    if (gridGenerator == null) { return; };

                    PrepareGrid(gridGenerator);
                    // Labels are rebuilt by PrepareGrid in both drawing modes; this check only
                    // decides whether their parent is shown, and it reads the stored mode rather
                    // than the argument.
                    if (_currentVisualMode == VisibilityModes.gridAndNumbers) { ShowNumberFields(); };

                    _gridVisualizer.gameObject.SetActive(true);
                    break;
            }
        }
        #endregion

        private void ShowNumberFields() {
            _textFieldsParent.gameObject.SetActive(true);
        }

        private void HideNumberFields() {
            _textFieldsParent.gameObject.SetActive(false);
        }

        private void PrepareGrid(GPGridGenerator gridGenerator) {
            // Clears the previous drawing. Destroy takes effect only at the end of the frame, so
            // childCount stays the same while these loops run.
            for (int i = 0; i < _gridVisualizer.childCount; i++) { Destroy(_gridVisualizer.GetChild(i).gameObject); }
            for (int i = 0; i < _textFieldsParent.childCount; i++) { Destroy(_textFieldsParent.GetChild(i).gameObject); }

            // Points are stored row by row: the point in column i and row j sits at index j *
            // GridBounds.x + i.
            GPPoint[] gridGPPoints = GPGridController.Instance.GridGPPoints;
            // Only the orthogonal and circular generators are drawn; any other generator type
            // leaves the visualizer empty.
            switch (gridGenerator.GetType()) {
                case Type type when type == typeof(GPOrtogonalGridGenerator):
                    // Keeps only the world y of the offset, so subtracting it later moves column
                    // labels straight along world y, whatever the visualizer's rotation.
                    Vector3 offset = _gridVisualizer.transform.TransformDirection(new Vector3(0, NUMBER_FIELD_OFFSET, 0));
                    offset.x = offset.z = 0;
                    // One line per column, running through that column's point in every row.
                    for (int i = 0; i < gridGenerator.GridBounds.x; i++) {
                        Vector2[] rowlinePoints = new Vector2[(int)gridGenerator.GridBounds.y];
                        for (int j = 0; j < gridGenerator.GridBounds.y; j++) {
                            // Converts the point into the visualizer's local space; the cast to
                            // Vector2 drops z.
                            rowlinePoints[j] = _gridVisualizer.transform.InverseTransformPoint(gridGPPoints[j * (int)gridGenerator.GridBounds.x + i].transform.position);
                        }
                        // The column label is anchored to the column's point in the last row (j =
                        // GridBounds.y - 1) and flattened onto the label parent's z.
                        Vector3 columnNumberfieldPosition = gridGPPoints[((int)gridGenerator.GridBounds.y - 1) * (int)gridGenerator.GridBounds.x + i].transform.position;
                        columnNumberfieldPosition.z = _textFieldsParent.position.z;

                        // Columns are numbered from 1 in index order, so column index 0 gets label
                        // 1.
                        CreateNumberField(i + 1, columnNumberfieldPosition - offset);
                        CreateLine(rowlinePoints);
                    }
                    // Moves the offset's size onto x, so row labels are shifted along world x,
                    // beside each row's first point.
                    offset.x = offset.y;
                    offset.y = 0;
                    // One line per row, running through every column's point in that row.
                    for (int j = 0; j < gridGenerator.GridBounds.y; j++) {
                        Vector2[] columnLinepoints = new Vector2[(int)gridGenerator.GridBounds.x];
                        for (int i = 0; i < gridGenerator.GridBounds.x; i++) {
                            columnLinepoints[i] = _gridVisualizer.transform.InverseTransformPoint(gridGPPoints[j * (int)gridGenerator.GridBounds.x + i].transform.position);
                        }

                        Vector3 rowNumberfieldPosition = gridGPPoints[j * (int)gridGenerator.GridBounds.x].transform.position;
                        rowNumberfieldPosition.z = _textFieldsParent.position.z;
                        // Rows are numbered in reverse: with GridBounds.y = 5, row index 0 gets 5
                        // and row index 4 gets 1.
                        CreateNumberField((int)gridGenerator.GridBounds.y - j, rowNumberfieldPosition - offset);
                        CreateLine(columnLinepoints);
                    }
                    break;
                case Type type when type == typeof(GPCircularGridGenerator):
                    GPCircularGridGenerator circularGridGenerator = (GPCircularGridGenerator)gridGenerator;

                    // Only the y of this transformed direction is used, as the radial distance of each
                    // label from its point.
                    Vector3 circularOffset = _gridVisualizer.transform.TransformDirection(new Vector3(0, NUMBER_FIELD_OFFSET, 0));

                    // Degrees between neighbouring ring points. GridBounds.y counts every point,
                    // less one for a middle point, so 9 points with a middle give 360 / 8 = 45.
                    float rotate = 360 / (circularGridGenerator.GridBounds.y + (circularGridGenerator.HasMiddlePoint ? -1 : 0));
                    float currentRotate = 0;

                    // Numbering starts at 1 for point 0 and counts down with wrap-around, so 8
                    // ring points are labelled 1, 8, 7, 6, 5, 4, 3, 2 in index order.
                    int currentNumberValue = 1;
                    int circularNumbersCount = (int)gridGenerator.GridBounds.y + (circularGridGenerator.HasMiddlePoint ? -1 : 0);
                    // One extra slot, which is set to the first point after the loop so the ring
                    // line closes.
                    Vector2[] linepoints = new Vector2[circularNumbersCount + 1];

                    for (int i = 0; i < circularNumbersCount; i++) {

                        linepoints[i] = _gridVisualizer.transform.InverseTransformPoint(gridGPPoints[i].transform.position);
                        Vector3 circularNumberfieldPosition = gridGPPoints[i].transform.position;
                        // Pushes the label circularOffset.y away from its point along the angle i
                        // * rotate, the same step used to space the ring.
                        circularNumberfieldPosition.x += Mathf.Cos(currentRotate * Mathf.Deg2Rad) * circularOffset.y;
                        circularNumberfieldPosition.y += Mathf.Sin(currentRotate * Mathf.Deg2Rad) * circularOffset.y;
                        circularNumberfieldPosition.z = _textFieldsParent.position.z;
                        currentRotate += rotate;

                        CreateNumberField(currentNumberValue, circularNumberfieldPosition);
                        currentNumberValue--;
                        if (currentNumberValue == 0) { currentNumberValue = circularNumbersCount; }
                    }
                    linepoints[linepoints.Length - 1] = linepoints[0];

                    if (circularGridGenerator.HasMiddlePoint) {
                        // The middle label takes the number after the last ring label, and because
                        // the angle is 0 it is offset along +x from the centre.
                        Vector3 centerNumberfieldPosition = circularGridGenerator.MiddlePoint;
                        centerNumberfieldPosition.x += Mathf.Cos(0) * circularOffset.y;
                        centerNumberfieldPosition.y += Mathf.Sin(0) * circularOffset.y;
                        centerNumberfieldPosition.z = _textFieldsParent.position.z;
                        CreateNumberField(circularNumbersCount + 1, centerNumberfieldPosition);
                    }

                    CreateLine(linepoints);

                    if (circularGridGenerator.HasMiddlePoint) {
                        // Spokes join ring points to the middle point, which is the last entry in
                        // the point array.
                        Vector2 middlePoint = _gridVisualizer.transform.InverseTransformPoint(gridGPPoints[gridGPPoints.Length - 1].transform.position);
                        for (int i = 0; i < gridGenerator.GridBounds.y; i++) {
                            Vector2 circularPoint = _gridVisualizer.transform.InverseTransformPoint(gridGPPoints[i].transform.position);
                            CreateLine(new Vector2[] { circularPoint, middlePoint });
                        }
                    }
                    break;
            }
        }

        private void CreateLine(Vector2[] points) {
            // Each line is a clone parented to the visualizer, so the clearing loops in
            // PrepareGrid remove it on the next rebuild.
            UILineRenderer line = Instantiate(_lineRendererTemplate, _gridVisualizer.transform);
            line.Points = points;
            line.gameObject.SetActive(true);
        }

        private void CreateNumberField(int number, Vector3 position) {
            // The label is placed at a world position under the text parent and activated
            // explicitly, so it shows whenever its parent is active.
            TextMeshProUGUI numberField = Instantiate(_numberFieldTemplate, position, Quaternion.identity, _textFieldsParent.transform);
            numberField.text = number.ToString();
            numberField.gameObject.SetActive(true);
        }

        private void HideGrid() {
            HideNumberFields();
            _gridVisualizer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Enables the main button only when the tool is unlocked and the generator is one of the
        /// two types PrepareGrid draws; the same result is returned.
        /// </summary>
        private bool CheckButtonResponsive() {
            bool isResponsive = false;
            // Reads the generator from the controller's own Grid, while ShowGrid and PrepareGrid
            // use GPGridController.Instance.
            Type gridType = _geopla.Grid.CurrentGridGenerator != null ? _geopla.Grid.CurrentGridGenerator.GetType() : null;
            if (IsLocked || gridType == null || (gridType != typeof(GPOrtogonalGridGenerator) && gridType != typeof(GPCircularGridGenerator))) {
                _mainButton.interactable = false;
            } else { isResponsive = true; _mainButton.interactable = true; };
            return isResponsive;
        }
    }
}
