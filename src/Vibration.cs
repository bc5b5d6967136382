using UnityEngine;
public class Vibration
{
    public static AndroidJavaClass unityPlayer;
    public static AndroidJavaObject currentActivity;
    public static AndroidJavaObject vibrator;

    public static void Vibrate()
    {
        if (isAndroid())
            vibrator.Call("vibrate");
    }


    public static void Vibrate(long milliseconds)
    {
        if (isAndroid())
            vibrator.Call("vibrate", milliseconds);
    }

    public static bool HasVibrator()
    {
        return isAndroid();
    }

    public static void Cancel()
    {
        if (isAndroid())
            vibrator.Call("cancel");
    }

    private static bool isAndroid()
    {
        return false;
    }
    private static bool isWebGL()
    {
#if UNITY_WEBGL && !UNITY_EDITOR
            return true;
#else
        return false;
#endif
    }
}
