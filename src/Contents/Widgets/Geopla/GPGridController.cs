/*
 * Owns a geoboard's grid: it creates one point object per position, remembers the bounds and the
 * generator that produced them, and keeps the list of live shapes. Set replaces every point and
 * then raises OnGridIsSet. The shape list follows GPShape's static created and destroyed events,
 * subscribed in Awake and removed in OnDestroy, and ReadCurrentGPShapes adds shapes already placed
 * under the shapes parent. Awake also publishes the component as the static Instance.
 */
using System;
using System.Collections.Generic;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Shape;
using NaughtyAttributes;
using UnityEngine;

namespace Contents.Widgets.Geopla
{
    public class GPGridController : MonoBehaviour
    {
        public delegate void VoidDelegate();

        /// <summary>
        /// Raised at the end of Set, after the points, bounds and generator are stored.
        /// </summary>
        public event VoidDelegate OnGridIsSet;

        [SerializeField] private Transform _gpShapesParent;
        [SerializeField] private Transform[] _gridBounds;
        [SerializeField] private GPPoint _pointTemplate;

        private Vector2 _pointBounds = Vector2.zero;
        private GPGridGenerator _currentGridGenerator;
        private List<GPShape> _shapes = new List<GPShape>();

        private GPPoint[] _gridPoints;
        private Vector2[] _pointPositions;

        public Vector2[] PointPositions => _pointPositions;
        
        public Vector2 PointBounds => _pointBounds;

        public GPGridGenerator CurrentGridGenerator => _currentGridGenerator;

        public Transform[] GridBounds => _gridBounds;

        /// <summary>
        /// Holds the last controller to run Awake. OnDestroy clears it only if it still refers to
        /// this controller, so a newer instance is kept.
        /// </summary>
        private static GPGridController _instance;
        public static GPGridController Instance => _instance;

        public ViewOptionsType ViewOptions
        {
            set { }
        }

        /// <summary>
        /// Returns the distance between the first two grid points, or 1 when no grid is set or it
        /// has fewer than two points. Points at (0,0) and (0.5,0) give 0.5.
        /// </summary>
        public float MinGPVertexDistance
        {
            get
            {
                float distance = 1f;
                if (_gridPoints != null && _gridPoints.Length > 1)
                {
                    distance = (_gridPoints[1].transform.position - _gridPoints[0].transform.position).magnitude;
                }

                return distance;
            }
        }

        public GPPoint[] GridGPPoints => _gridPoints;

        /// <summary>
        /// Write-only; it replaces all point objects. The old ones are destroyed, then one clone of
        /// the template per position is made under the template's parent, named Point_0, Point_1
        /// and so on, activated and placed.
        /// </summary>
        private Vector2[] Points
        {
            set
            {
                _pointPositions = value;

                //Destroys all grid points 
                if (_gridPoints != null)
                {
                    for (int i = 0; i < _gridPoints.Length; i++)
                    {
                        Destroy(_gridPoints[i].gameObject);
                    }
                }

                _gridPoints = new GPPoint[value.Length];

                //Recreates grid points
                for (int i = 0; i < _gridPoints.Length; i++)
                {
                    _gridPoints[i] =
                        Instantiate(_pointTemplate, _pointTemplate.transform.parent);

                    _gridPoints[i].name = "Point_" + i;
                    _gridPoints[i].gameObject.SetActive(true);

                    Vector3 p = value[i];
                    // A 2D position carries no depth, so z comes from the controller to keep every
                    // point in its plane.
                    p.z = transform.position.z;
                    _gridPoints[i].transform.position = p;
                }
            }
        }   

        public List<GPShape> Shapes => _shapes;

        /// <summary>
        /// False until Set runs, and false again after ResetState.
        /// </summary>
        public bool IsSet => _gridPoints != null;

        /// <summary>
        /// Destroys the points and forgets the generator, but keeps the bounds and the shape list.
        /// </summary>
        public void ResetState()
        {
            if (_gridPoints != null)
            {
                for (int i = 0; i < _gridPoints.Length; i++)
                {
                    Destroy(_gridPoints[i].gameObject);
                }
            }

            _gridPoints = null;
            _currentGridGenerator = null;
        }

        /// <summary>
        /// Requires a set grid, since _gridPoints is null otherwise; the same holds for
        /// EnableGPPoints.
        /// </summary>
        public void DisableGPPoints()
        {
            for (int i = 0; i < _gridPoints.Length; i++)
            {
                _gridPoints[i].gameObject.SetActive(false);
            }
        }

        public void EnableGPPoints()
        {
            for (int i = 0; i < _gridPoints.Length; i++)
            {
                _gridPoints[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Read all GPShape in children objects (used to read GPShapes inside widget activities)
        /// </summary>
        public void ReadCurrentGPShapes()
        {
            GPShape[] shapes = _gpShapesParent.gameObject.GetComponentsInChildren<GPShape>();
            for (int i = 0; i < shapes.Length; i++)
            {
                // Only active shapes not already listed are added, so repeated calls never
                // duplicate entries.
                if (shapes[i].gameObject.activeSelf && !_shapes.Contains(shapes[i]))
                {
                    _shapes.Add(shapes[i]);
                }
            }
        }

        /// <summary>
        /// Sets all grid points to match the given points positions
        /// </summary>
        public void Set(Vector2[] points, Vector2 bounds, GPGridGenerator gridGenerator)
        {
            // Everything is stored before the event fires, so listeners see the new points, bounds
            // and generator together.
            Points = points;
            _pointBounds = bounds;
            _currentGridGenerator = gridGenerator;

            OnGridIsSet?.Invoke();
        }

        private void Awake()
        {
            _instance = this;

            // Every GPShape created or destroyed anywhere updates this controller's list.
            GPShape.OnGPShapeIsCreated += OnAnyGPShapeIsCreated;
            GPShape.OnGPShapeIsDestroyed += OnAnyGPShapeIsDestroyed;
        }

        private void OnDestroy()
        {
            GPShape.OnGPShapeIsCreated -= OnAnyGPShapeIsCreated;
            GPShape.OnGPShapeIsDestroyed -= OnAnyGPShapeIsDestroyed;
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private void OnAnyGPShapeIsCreated(GPShape shape)
        {
            _shapes.Add(shape);
        }

        private void OnAnyGPShapeIsDestroyed(GPShape shape)
        {
            _shapes.Remove(shape);
        }

        private void ManageGPPointsCollider(bool enableCollider)
        {
            // Does nothing when no grid is set.
            if (_gridPoints != null)
            {
                for (int i = 0; i < _gridPoints.Length; i++)
                {
                    _gridPoints[i].ManageCollider = enableCollider;
                }
            }
        }

        public enum ViewOptionsType
        {
            defaultView,
            wirefreame,
            numbers,
            wirefreameWithNumbers
        }
    }
}
