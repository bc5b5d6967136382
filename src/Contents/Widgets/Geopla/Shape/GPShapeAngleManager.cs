/*
 * Shows or hides the angle drawers on the vertices of every shape held by one geoboard controller,
 * and records the state in a static flag that other code reads through DrawAngles.
 */
using UnityEngine;

namespace Contents.Widgets.Geopla.Shape
{
    public class GPShapeAngleManager : MonoBehaviour
    {
        [SerializeField] private GPGeoplaController _geopla;
        
        /// <summary>
        /// Set in Awake, so it points at the last instance to wake.
        /// </summary>
        private static GPShapeAngleManager _instance;
        public static GPShapeAngleManager Instance => _instance;

        private static bool _showAngles = false;

        public static bool DrawAngles => _showAngles;
        
        private static float _angleTextOffset = 100;
        public static float AngleTextOffset => _angleTextOffset;

        /// <summary>
        /// Used only by ToggleAngleDisplay. ShowAngles and HideAngles change the static flag but
        /// not this one, so a later toggle flips this value and not DrawAngles.
        /// </summary>
        private bool _toggleAngleDisplay = false;
 
      
        public void ToggleAngleDisplay()
        {
            _toggleAngleDisplay = !_toggleAngleDisplay;
            if (_toggleAngleDisplay)
            {
                ShowAngles();
            }
            else
            {
                HideAngles();
            }
            
        }
        
        /// <summary>
        /// Turns on the drawer at each edge's start vertex; a one-edge shape also gets one at the
        /// end vertex, which no edge starts from.
        /// </summary>
        public void ShowAngles()
        {
            _showAngles = true;
            for (int j = 0; j < _geopla.Shapes.Count; j++)
            {
                for (int i = 0; i < _geopla.Shapes[j].VectorsList.Count; i++)
                {
                    if(_geopla.Shapes[j].VectorsList.Count == 1)
                    {
                        _geopla.Shapes[j].VectorsList[i].B.AngleDrawer.gameObject.SetActive(true);
                    }
                    _geopla.Shapes[j].VectorsList[i].A.AngleDrawer.gameObject.SetActive(true);
                }
            }
        }

        public void HideAngles()
        {
            _showAngles = false;
            for (int j = 0; j < _geopla.Shapes.Count; j++)
            {
                for (int i = 0; i < _geopla.Shapes[j].VectorsList.Count; i++)
                {
                    if(_geopla.Shapes[j].VectorsList.Count == 1)
                    {
                        _geopla.Shapes[j].VectorsList[i].B.AngleDrawer.gameObject.SetActive(false);
                    }
                    _geopla.Shapes[j].VectorsList[i].A.AngleDrawer.gameObject.SetActive(false);
                }
            }
        }
        
        void Awake()
        {
            _instance = this;
            // Resets the static flag, which otherwise keeps its value between instances.
            _showAngles = false;
        }
    }
}
