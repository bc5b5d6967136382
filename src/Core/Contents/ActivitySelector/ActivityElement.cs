/*
 * A list entry that shows a scene name and loads the scene at a given build index when its button
 * is clicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Core.Contents.ActivitySelector
{
    public class ActivityElement : MonoBehaviour
    {
        [SerializeField] private Button _playActivityButton;
        [SerializeField] private TextMeshProUGUI _activityNameText;

        public void Init(string sceneName, int buildIndex)
        {
            _activityNameText.text = sceneName;
            // Clearing the listeners first keeps repeated Init calls from stacking several loads
            // onto one click.
            _playActivityButton.onClick.RemoveAllListeners();
            _playActivityButton.onClick.AddListener(() => LoadScene(buildIndex));
        }
        private void LoadScene(int buildIndex)
        {
            SceneManager.LoadScene(buildIndex);
        }
    }
}
