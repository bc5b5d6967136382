/*
 * On awake, allows auto-rotation, leaves full-screen mode if it is active and shows the corporate
 * intro. VideoTime, when run as a coroutine, shows the video object for VIDEO_DURATION seconds and
 * then switches back to the intro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class StartAppManager : MonoBehaviour
{
    #region Private Variables

    [SerializeField]
    private GameObject _video;
    [SerializeField]
    private GameObject _corporationIntro;
    private VideoPlayer _videoplayer;
    /// <summary>
    /// A fixed wait in seconds; the switch back does not depend on the VideoPlayer finishing
    /// playback.
    /// </summary>
    private const float VIDEO_DURATION = 8f;

    private List<string> _devices = new List<string>
    {
        "iPhone10,3",
        "iPhone10,6",
        "iPhone11,8",
        "iPhone11,2",
        "iPhone11,6",
        "iPhone11,4"
    };

    #endregion Private Variables

    #region Public Methods
    #endregion Public Methods

    #region Enumerators

    private IEnumerator VideoTime()
    {
        _video.SetActive(true);
        _corporationIntro.SetActive(false);
        yield return new WaitForSeconds(VIDEO_DURATION);
        _video.SetActive(false);
        _corporationIntro.SetActive(true);
    }

    #endregion Enumerators

    #region Private Methods

    private void Awake()
    {
        UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;

        _videoplayer = _video.GetComponent<VideoPlayer>();
        _corporationIntro.SetActive(true);

        if (UnityEngine.Screen.fullScreen)
        {
            // Inside this branch the value is true, so negating it always sets full screen to
            // false.
            UnityEngine.Screen.fullScreen = !UnityEngine.Screen.fullScreen;
        }    
    }

    #endregion Private Methods
}
