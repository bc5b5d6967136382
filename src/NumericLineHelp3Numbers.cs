/*
 * Shows three numbers on a number-line helper and slides the middle number's marker horizontally
 * to its proportional place between the outer two. The node numbers are stored in their text
 * labels and read back from them.
 */
using UnityEngine;
using TMPro;
using static Utils.UtilFunctions;

public class NumericLineHelp3Numbers : MonoBehaviour
{
    [System.Serializable]
    public struct NumericLineNode
    {
        [SerializeField] private TextMeshProUGUI _number;
        [SerializeField] private Transform _position;

        public Transform Position => _position;
        /// <summary>
        /// The value round-trips through the label text using StringToInt and NumberToString, so
        /// what it reads back depends on how those functions parse and format.
        /// </summary>
        public int Number
        {
            get => StringToInt(_number.text);
            set => _number.text = NumberToString(value);
        }
    }

    [SerializeField] NumericLineNode _smallerNode;
    [SerializeField] NumericLineNode _middleNode;
    [SerializeField] NumericLineNode _biggerNode;

    [SerializeField] GameObject _draggableObject;

    bool isActive;

    public void SetHelperActive(bool active)
    {
        isActive = active;
        gameObject.SetActive(active);
    }

    public void SetHelperNumbers(int bigger, int middle, int smaller)
    {
        _biggerNode.Number = bigger;
        _middleNode.Number = middle;
        _smallerNode.Number = smaller;
        PlaceMiddleNumber();
    }

    private void PlaceMiddleNumber()
    {
        // The marker moves only when the numbers strictly increase; otherwise it keeps its
        // position. Example: 10, 15 and 30 give t = 0.25, a quarter of the way from the smaller
        // node's x to the bigger node's x.
        if (_smallerNode.Number < _middleNode.Number && _middleNode.Number < _biggerNode.Number)
        {
            float t = Mathf.InverseLerp(_smallerNode.Number, _biggerNode.Number, _middleNode.Number);
            float xValue = Mathf.Lerp(_smallerNode.Position.localPosition.x, _biggerNode.Position.localPosition.x, t);
            _middleNode.Position.localPosition = new Vector3(xValue, _middleNode.Position.localPosition.y, _middleNode.Position.localPosition.z);
        }
    }

    /// <summary>
    /// Returns the draggable object to its parent's local origin.
    /// </summary>
    public void ResetHelper() => _draggableObject.transform.localPosition = Vector3.zero;
}
