using System;

namespace CleanProject.Scripts.Core.Push.TimeParser
{
    /// <summary>
    /// The date of a weekday at a time of day, counted from today: today's weekday is today, a
    /// later one is later this week, an earlier one is next week, and adding 7 to a weekday gives
    /// the same day one week later.
    /// </summary>
    public class TimerUtility
    {
        private readonly DayOfWeek _dayOfWeek;
        private readonly int _hour;
        private readonly int _minutes;

        public TimerUtility(DayOfWeek dailyOfWeek, int hour, int minutes)
        {
            _dayOfWeek = dailyOfWeek;
            _hour = hour;
            _minutes = minutes;
        }

        public DateTime GetDateTime()
        {
            var today = DateTime.Today;
            int days = (int)_dayOfWeek - (int)today.DayOfWeek;
            if (days < 0)
            {
                days += 7;
            }
            return today.AddDays(days).AddHours(_hour).AddMinutes(_minutes);
        }
    }
}
