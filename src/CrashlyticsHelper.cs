/*
 * Writes exceptions and log text to the Unity console with a fixed prefix; for exceptions, only
 * the message is logged.
 */
using System;
using UnityEngine;

public class CrashlyticsHelper
{
    public static void LogException(Exception e)
    {
        Debug.Log("Setting up crashlytics LogException with:" + e.Message);
    }

    public static void Log(string logText)
    {
        Debug.Log("Setting up crashlytics Log with:" + logText);
    }
}
