using UnityEngine;

/// <summary>
/// An analogue clock face whose hands show a given time.
/// </summary>
public class Clock : MonoBehaviour
{
    [SerializeField] private Transform _hourHand;
    [SerializeField] private Transform _minuteHand;

    public int Hour { get; private set; }
    public int Minute { get; private set; }

    /// <summary>
    /// Turns the hands clockwise from twelve: the minute hand 6 degrees a minute and the hour
    /// hand 30 degrees an hour plus half a degree a minute.
    /// </summary>
    public void Set(int hour, int minute)
    {
        Hour = hour;
        Minute = minute;
        _minuteHand.localEulerAngles = new Vector3(0f, 0f, -minute * 6f);
        _hourHand.localEulerAngles = new Vector3(0f, 0f, -(hour % 12 * 30f + minute * 0.5f));
    }
}
