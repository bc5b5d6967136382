/*
 * Draws one symmetry axis over the grid, chosen from the SymmetryType values by a row of switch
 * buttons. ShowSymmetryLines switches the other buttons off and removes earlier axes. For any type
 * but none, it then builds a two-point line in the visualizer's local space from the first and
 * last grid points and instantiates it from a template. The main button is usable only while the
 * tool is unlocked and the grid comes from GPOrtogonalGridGenerator. Whenever the grid raises
 * OnGridIsSet, the current axis is redrawn, or cleared if the tool can no longer be used.
 */
using Contents.Tools;
using Contents.Widgets.Geopla.GridGenerators;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Contents.Widgets.Geopla.Tools
{
    public class GPSymmetryTool : GPTool
    {
        /// <summary>
        /// Values double as indices into _symmetryButtons, so button i must match the value
        /// numbered i, with none at index 0.
        /// </summary>
        public enum SymmetryType
        {
            none,
            verticalCenter,
            horizontalCenter,
            leftDiagonal,
            rightDiagonal
        }

        [SerializeField] GameObject _mainPanel = null;
        [SerializeField] Button _mainButton = null;
        [SerializeField] UILineRenderer _lineRendererTemplate = null;

        [SerializeField] GPGeoplaController _geopla = null;
        [SerializeField] Transform _symmetryVisualizer = null;
        [SerializeField] GameObjectSwitcher[] _symmetryButtons = null;

        SymmetryType _currentType = default;

        public void TogglePanelVisibility()
        {
            _mainPanel.SetActive(!_mainPanel.activeSelf);
        }

        public void ShowSymmetryLines(SymmetryType symmetryType)
        {
            DisableButtons((int)symmetryType);

            _symmetryButtons[(int)symmetryType].Active(false);
            _currentType = symmetryType;
            
            DestroySymmetryLines();

            Vector2[] points = null;
            // Every axis case reads the first and last grid point, so GridGPPoints must not be
            // empty unless the type is none.
            GPPoint[] gpPoints = _geopla.Grid.GridGPPoints;
            Vector2 bounds = _geopla.Grid.PointBounds;

            switch (symmetryType)
            {
                case SymmetryType.verticalCenter:
                    Vector3 startPointVerticalAxis = _symmetryVisualizer.InverseTransformPoint(gpPoints[0].transform.position);
                    Vector3 endPointVerticalAxis = _symmetryVisualizer.InverseTransformPoint(gpPoints[gpPoints.Length - 1].transform.position);
                    
                    Vector3 middlePointVerticalAxis = (startPointVerticalAxis + endPointVerticalAxis) / 2;

                    // The axis spans the box whose corners are the first and last points. Vertical
                    // keeps the midpoint x across both y values, and horizontal keeps the midpoint
                    // y. Example: first (0,0) and last (4,4) give (2,0)-(2,4) and (0,2)-(4,2).
                    points = new Vector2[2] { new Vector2(middlePointVerticalAxis.x, startPointVerticalAxis.y), new Vector2(middlePointVerticalAxis.x, endPointVerticalAxis.y) };

                    break;
                case SymmetryType.horizontalCenter:
                    Vector3 startPoint = _symmetryVisualizer.InverseTransformPoint(gpPoints[0].transform.position);
                    Vector3 endPoint = _symmetryVisualizer.InverseTransformPoint(gpPoints[gpPoints.Length - 1].transform.position);
                    Vector3 middlePoint = (startPoint + endPoint) / 2;

                    points = new Vector2[2] { new Vector2(startPoint.x, middlePoint.y), new Vector2(endPoint.x, middlePoint.y) };

                    break;
                case SymmetryType.leftDiagonal:
                    Vector3 startPointLD = _symmetryVisualizer.InverseTransformPoint(gpPoints[0].transform.position);
                    Vector3 endPointLD = _symmetryVisualizer.InverseTransformPoint(gpPoints[gpPoints.Length - 1].transform.position);

                    // The left diagonal joins the two points directly, (0,0)-(4,4) in the example.
                    points = new Vector2[2] { startPointLD, endPointLD };

                    break;
                case SymmetryType.rightDiagonal:
                    Vector3 startPointRD = _symmetryVisualizer.InverseTransformPoint(gpPoints[0].transform.position);
                    Vector3 endPointRD = _symmetryVisualizer.InverseTransformPoint(gpPoints[gpPoints.Length - 1].transform.position);

                    // Swapping the x values gives the other diagonal of the same box, (4,0)-(0,4).
                    float tmp = startPointRD.x;
                    startPointRD.x = endPointRD.x;
                    endPointRD.x = tmp;

                    points = new Vector2[2] { startPointRD, endPointRD };
                    
                    break;
                default:
                    break;
            }

            // For none no points are built, so the call only clears lines and switches the other
            // buttons off; HideSymmetryLines relies on this.
            if(points != null)
                CreateLine(points);
        }

        public void HideSymmetryLines()
        {
            ShowSymmetryLines(SymmetryType.none);
        }

        void Start()
        {
            // On every grid change the panel closes and the current axis is redrawn against the
            // new grid points. If the tool can no longer be used, the type drops to none, which
            // just clears the axis.
            _geopla.Grid.OnGridIsSet += () =>
            {
                if(!CheckButtonResponsive())
                {
                    _currentType = SymmetryType.none;
                }
                
                _mainPanel.SetActive(false);
                ShowSymmetryLines(_currentType);
            };


            for (var i = 0; i < _symmetryButtons.Length; i++)
            {
                // The lambda captures this copy of the loop index; capturing i itself would make
                // every handler see the final value of i.
                int currentButton = i;
                _symmetryButtons[i].OnActive += () => ShowSymmetryLines((SymmetryType)currentButton);
            }

            CheckButtonResponsive();
        }

        bool CheckButtonResponsive ()
        {
            bool isInteractable = false;

            // The comparison uses the exact type, so subclasses of GPOrtogonalGridGenerator also
            // count as unsupported.
            if (IsLocked || _geopla.Grid.CurrentGridGenerator == null || _geopla.Grid.CurrentGridGenerator.GetType() != typeof(GPOrtogonalGridGenerator))
            {
                ManageButtonInteractability(false);
            }
            else
            {
                isInteractable = true;
                ManageButtonInteractability(true);
            }

            return isInteractable;
        }
        
        void CreateLine(Vector2[] points)
        {
            UILineRenderer lineInstance = Instantiate(_lineRendererTemplate, _symmetryVisualizer);

            lineInstance.Points = points;
            lineInstance.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unlike GPTool.Lock, this keeps the GameObject active and only disables the main button;
        /// any drawn axis stays.
        /// </summary>
        public override void Lock()
        {
            IsLocked = true;
            ManageButtonInteractability(false);
        }

        public override void Unlock()
        {
            IsLocked = false;
            
            CheckButtonResponsive();
        }

        void DestroySymmetryLines()
        {
            // The loop starts at index 1, so the visualizer's first child is kept. Destroy only
            // takes effect after the current update, so childCount stays fixed during the loop.
            for (var i = 1; i < _symmetryVisualizer.childCount; i++)
            {
                Destroy(_symmetryVisualizer.GetChild(i).gameObject);
            }
        }

        void ManageButtonInteractability (bool interactable)
        {
            _mainButton.interactable = interactable;
        }

        void DisableButtons(int exclusionIndex)
        {
            for (var i = 0; i < _symmetryButtons.Length; i++)
            {
                if (i != exclusionIndex)
                    _symmetryButtons[i].Disactive();
            }
        }
    } 
}
