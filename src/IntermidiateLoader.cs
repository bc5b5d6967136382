using Core.Curriculum;
using Core.Others;
using UnityEngine;

/// <summary>
/// Intermidiate loader form Curriculum scene, to gamezone screen
/// </summary>
public class IntermidiateLoader : UnityEngine.MonoBehaviour
{
    private void Awake()
    {
        // Landscape orientation is set on wake, before the scene switch is made.
        UnityEngine.Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    private void OnLevelWasLoaded(int level)
    {
        StartCoroutine(LoadScene());
    }

    private System.Collections.IEnumerator LoadScene()
    {
        // Waits two seconds, then goes back to the saved scene only while a curriculum session is
        // active; otherwise it stays here.
        yield return new WaitForSeconds(2);
        // Set back to the continuity session only if is we are coming back from a continuity session
        if (CurriculumSession.IsCurriculumSessionActive)
        {
            SceneLoader.LoadScene(CurriculumSession.SceneName);
        }
    }
}
