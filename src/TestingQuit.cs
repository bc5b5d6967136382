/*
 * Ends the running testing session if one exists, then marks the return as coming from an
 * activity.
 */
using UnityEngine;

public class TestingQuit : MonoBehaviour
{
    public void BackToTesterScene()
    {
        if (TestingSession.Instance != null)
            TestingSession.Instance.OnActivityIsCompleted();

        ActivityManagerController._fromActivity = true;
    }
}
