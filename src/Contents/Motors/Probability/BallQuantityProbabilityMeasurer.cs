/*
 * Fills a grid with tinted ball copies to show the share of white balls against one other color,
 * together with a caption. GenerateBalls adds the balls, and ClearProbabilityMeasurer removes them
 * and empties the caption.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Probability
{
    public class BallQuantityProbabilityMeasurer : MonoBehaviour
    {
        [SerializeField] private GameObject _ballPrefab;
        [SerializeField] private GridLayoutGroup _gridLayout;
        [SerializeField] private Color32[] _colors;
        [SerializeField] private TextMeshProUGUI _eventText;

        private GameObject _temporalGameObejct;

        public void GenerateBalls(int total, int white, string text = "")
        {
            for (var i = 0; i < white; i++)
            {
                InstantiateBall(Color.white);
            }

            // All non-white balls share one color drawn at random from _colors, and if white is at
            // least total, none are added.
            var color = _colors[Random.Range(0, _colors.Length)];
            for (var i = 0; i < total - white; i++)
            {
                InstantiateBall(color);
            }

            SetEventText(text);
        }

        private void InstantiateBall(Color color)
        {
            _temporalGameObejct = Instantiate(_ballPrefab, _ballPrefab.transform.localPosition, Quaternion.identity, _gridLayout.transform);
            // The tint goes on the first child's Image, not on the root object.
            _temporalGameObejct.transform.GetChild(0).GetComponent<Image>().color = color;
        }

        public void SetEventText(string text)
        {
            _eventText.text = text;
        }

        public void ClearProbabilityMeasurer()
        {
            // Unity defers Destroy to the end of the frame, so childCount stays the same while
            // this loop runs and every child is reached.
            for (int i = 0; i < _gridLayout.transform.childCount; i++)
            {
                Destroy(_gridLayout.transform.GetChild(i).transform.gameObject);
            }

            _eventText.text = string.Empty;
        }
    }
}
