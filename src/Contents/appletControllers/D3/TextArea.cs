/*
 * Keeps an area label next to a geoboard shape. While updating is on and the object is not static,
 * each physics step it repositions the label above or below the shape, tints its image with the
 * shape's color and writes the shape's area. It hides itself once the shape's first edge is of
 * yarn type. When its trigger touches another label or a static label, it flips to the other side,
 * notifies the D3 controller if one is assigned, and ignores further contacts for one second. The
 * static _swappedPlaces flag is shared by all instances, so when two moving labels meet, only the
 * first one to react flips.
 */
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using Core.TranslationModule.Components;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.AppletControllers.D3
{
    public class TextArea : MonoBehaviour
    {
        [SerializeField] private GPGeoplaController _geopla;
        [SerializeField] private GPShape _shape;

        [SerializeField] private Transform _topLimit;
        [SerializeField] private Transform _bottomLimit;

        [SerializeField] private D3Controller _d3Controller;
        /// <summary>
        /// Tags checked in OnTriggerEnter2D: the first marks moving labels, the second marks static
        /// ones.
        /// </summary>
        [SerializeField] private string _collisionTag = "A67/AreaText";
        [SerializeField] private string _collisionStaticTag = "A67/AreaTextStatic";

        [SerializeField] private TextMeshProUGUI _areaText;
        [SerializeField] private Image _areaImage;

        [SerializeField] private TextTranslator _areaShapeTextTranslator;

        [SerializeField] private bool _updateTextArea;

        [SerializeField] private bool _isStaticObject;

        /// <summary>
        /// Static, so it is shared across every TextArea and reset by each instance's Awake.
        /// </summary>
        private static bool _swappedPlaces;
        private bool _placeTextOnTop = true;

        private bool _waitingForDelay;

        public bool UpdateText { set { _updateTextArea = value; } get { return _updateTextArea; } }

        /// <summary>
        /// Each call toggles the side, so two calls restore the original placement; the delay that
        /// follows blocks new trigger reactions.
        /// </summary>
        public void TextAreaTwoCollided(bool placeTextOnTop)
        {
            _placeTextOnTop = !_placeTextOnTop;
            StartCoroutine(DelayDisplacement());
        }

        private void Awake()
        {
            _swappedPlaces = false;
        }

        private void FixedUpdate()
        {
            if (_updateTextArea && !_isStaticObject)
            {
                UpdateTextArea();
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!_waitingForDelay && !_isStaticObject)
            {
                // The first label of a colliding pair flips and sets the shared flag; the second
                // sees the flag, clears it and stays where it is.
                if (collision.tag == _collisionTag && !_swappedPlaces)
                {
                    if (_d3Controller != null)
                    {
                        _d3Controller.TextAreaTwoCollided(false);
                    }
                    TextAreaTwoCollided(false);
                    _swappedPlaces = true;
                }
                else if (collision.tag == _collisionTag && _swappedPlaces)
                {
                    _swappedPlaces = false;
                }
                else if (collision.tag == _collisionStaticTag)
                {
                    if (_d3Controller != null)
                    {
                        _d3Controller.TextAreaTwoCollided(false);
                    }
                    TextAreaTwoCollided(false);
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            // Leaving another label also clears the flag, so the next contact can flip again.
            if (collision.tag == _collisionTag && _swappedPlaces)
            {
                _swappedPlaces = false;
            }
        }

        //Calculates the position of the text area with respect to the shape.
        #region Position Text
        private void PlaceInCenterOfArea(GameObject go, GPShape shape, bool topOfShape = true)
        {
            Vector3 position = Vector3.zero;
            // The infinities are the starting values for an empty shape. The check further down
            // tests for them, so an empty shape keeps the default position.
            float maxY = float.NegativeInfinity;
            float minY = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float minX = float.PositiveInfinity;

            if (shape.VectorsList.Count > 0)
            {
                maxY = shape.VectorsList[0].A.transform.position.y;
                minY = shape.VectorsList[0].A.transform.position.y;
                maxX = shape.VectorsList[0].A.transform.position.x;
                minX = shape.VectorsList[0].A.transform.position.x;
            }
            for (int i = 0; i < shape.VectorsList.Count; i++)
            {
                // The else-if skips the minimum test when a new maximum is found; no case is lost,
                // because the first vertex seeds both bounds, so a value above the maximum cannot
                // be below the minimum.
                if (maxX < shape.VectorsList[i].A.transform.position.x)
                {
                    maxX = shape.VectorsList[i].A.transform.position.x;
                }
                else if (minX > shape.VectorsList[i].A.transform.position.x)
                {
                    minX = shape.VectorsList[i].A.transform.position.x;
                }

                if (maxY < shape.VectorsList[i].A.transform.position.y)
                {
                    maxY = shape.VectorsList[i].A.transform.position.y;
                }
                else if (minY > shape.VectorsList[i].A.transform.position.y)
                {
                    minY = shape.VectorsList[i].A.transform.position.y;
                }
            }

            if (maxY != float.NegativeInfinity && minY != Mathf.Infinity &&
                maxX != float.NegativeInfinity && minX != Mathf.Infinity)
            {
                // Centers horizontally on the bounding box and sits one world unit beyond the top
                // or bottom edge; for example, x from 2 to 6 and y from 1 to 3 with topOfShape
                // gives (4, 4).
                position = new Vector3(minX + (maxX - minX) / 2, topOfShape ? maxY + 1 : minY - 1, 0);
            }

            position.z = shape.transform.position.z;
            // Only y is clamped between the two limit transforms; x and z are taken as computed.
            position.y = Mathf.Clamp(position.y, _bottomLimit.position.y, _topLimit.position.y);

            go.transform.position = position;
        }
        #endregion

        private void PlaceTextArea()
        {
            gameObject.SetActive(true);
            _areaImage.color = _shape.VectorsList[0].VectorColor;
            PlaceInCenterOfArea(gameObject, _shape, _placeTextOnTop);
            float area = CalculateAreaOfShape(_shape);
            string[] strings = new string[] { area.ToString() };
            _areaShapeTextTranslator.Parameters = strings;
            _updateTextArea = true;
        }

        private void UpdateTextArea()
        {
            // A yarn-type first edge hides the label and stops updates until UpdateText is set to
            // true again.
            if (_shape.VectorsList.Count > 0 && _shape.VectorsList[0].VectorType == GPVector2.Type.yarn)
            {
                gameObject.SetActive(false);
                _updateTextArea = false;
            }
            else
            {
                PlaceInCenterOfArea(gameObject, _shape, _placeTextOnTop);
                if (_shape.VectorsList.Count > 0)
                {
                    var shapeColor = _shape.VectorsList[0].VectorColor;
                    _areaImage.color = _shape.VectorsList[0].VectorColor;
                    // The area string goes both into the translator parameters and directly into
                    // _areaText.
                    float area = CalculateAreaOfShape(_shape);
                    string[] strings = new string[] { area.ToString() };
                    _areaShapeTextTranslator.Parameters = strings;
                    _areaText.text = strings[0];
                }
            }
        }

        /// <summary>
        /// Snaps to the nearest half: a fractional part below 0.25 rounds down, one from 0.25 up to
        /// 0.75 becomes .5, and 0.75 or more rounds up. For example, 3.2 gives 3, 3.3 gives 3.5 and
        /// 3.8 gives 4; because of Floor, -1.2 gives -1.
        /// </summary>
        private float CustomRoundFloat(float numberToRound)
        {
            float number = numberToRound;
            float decimalPart = Mathf.Floor(number);
            float fractionalPart = number - decimalPart;

            if (fractionalPart >= 0.25f && fractionalPart < 0.75f)
            {
                number = decimalPart + 0.5f;
            }
            else if (fractionalPart < 0.25f)
            {
                number = decimalPart;
            }
            else if (fractionalPart >= 0.75f)
            {
                number = decimalPart + 1;
            }

            return number;
        }

        /// <summary>
        /// Same shoelace computation as D3ShapeGenerator.CalculateAreaOfShape, then rounded to one
        /// decimal, made positive and snapped to halves, so a raw 4.3 ends as 4.5. Reads
        /// VectorsList[0] first, so the shape needs at least one edge.
        /// </summary>
        private float CalculateAreaOfShape(GPShape shape)
        {
            float area = -1;
            float product1 = 0;
            float product2 = 0;
            Vector2[] convexeVerticesDiv = new Vector2[shape.VertexsCount];
            GPVector2 edge = shape.VectorsList[0];
            for (int i = 0; i < shape.VectorsList.Count; i++)
            {
                convexeVerticesDiv[i].x = (float)System.Math.Round(edge.A.transform.position.x, 2);
                convexeVerticesDiv[i].y = (float)System.Math.Round(edge.A.transform.position.y, 2);
                edge = edge.RightAdjacentVector;
            }
            for (int i = 0; i < convexeVerticesDiv.Length; i++)
            {
                convexeVerticesDiv[i].x /= GPGridController.Instance.MinGPVertexDistance;
                convexeVerticesDiv[i].y /= GPGridController.Instance.MinGPVertexDistance;
            }
            for (int i = 0; i < convexeVerticesDiv.Length; i++)
            {
                product1 += convexeVerticesDiv[i].x * convexeVerticesDiv[(i + 1) % convexeVerticesDiv.Length].y;
                product2 += convexeVerticesDiv[(i + 1) % convexeVerticesDiv.Length].x * convexeVerticesDiv[i].y;
            }
            area = product1 - product2;
            area /= 2;
            area = UtilFunctions.RoundToDecimalPoints(area, 1);
            area = Mathf.Abs(area);
            area = CustomRoundFloat(area);

            return Mathf.Abs(area);
        }

        /// <summary>
        /// Raises _waitingForDelay for one second of scaled game time, during which
        /// OnTriggerEnter2D ignores contacts; overlapping runs each clear the flag when their own
        /// wait ends.
        /// </summary>
        IEnumerator DelayDisplacement()
        {
            _waitingForDelay = true;
            yield return new WaitForSeconds(1);
            _waitingForDelay = false;
            yield return null;
        }
    }
}
