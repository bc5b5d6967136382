/*
 * Holds the current testing activity's name, pack and variation, and restarts that activity's
 * scene through a wind transition. On completion it clears the last selections unless the return
 * comes from an activity, then destroys its parent object.
 */
using UnityEngine;
using Core.Others;
using Prime31.TransitionKit;

public class TestingSession : MonoBehaviour
{
    private static TestingSession _instance;

    [SerializeField] private GameObject _quitButton;

    private int _activityPack = -1;
    private int _variation;
    private string _actualActivity = "";

    public GameObject QuitButton => _quitButton;

    public static TestingSession Instance => _instance;

    public int ActivityPack { get => _activityPack; set => _activityPack = value; }
    public int Variation { get => _variation; set => _variation = value; }

    void Start()
    {
        // Only the first instance registers and sets 60 fps; later ones stay alive but
        // unregistered.
        if(_instance == null)
        {
            _instance = this;
            Application.targetFrameRate = 60;
        }
    }

    public void StartActivity(string activityName, int pack, int variation = -1)
    {
        if (SessionController.IsSet)
            SessionController.RebootState();

        _actualActivity = activityName;
        _activityPack = pack;
        _variation = variation;
    }

    public void RestartActivity()
    {
        var fade = new WindTransition
        {
            useCurvedWind = true,
            nextScene = -1,
            sceneName = _actualActivity,
            duration = 1f,
            size = 0.3f,
            windVerticalSegments = 300f
        };
        TransitionKit.instance.transitionWithDelegate(fade);
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public void OnActivityIsCompleted()
    {
        // TestingQuit sets _fromActivity only after this call, so the check sees the value from
        // before the call.
        if (!ActivityManagerController._fromActivity)
        {
            ActivityManagerController._lastPackSelected = -1;
            ActivityManagerController._lastSkillSelected = -1;
            ActivityManagerController._lastPackParent = -1;
        }
        Destroy(transform.parent.gameObject);
    }
}
