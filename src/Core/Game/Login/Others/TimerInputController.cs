/*
 * Lets the user choose weekdays and a single time of day for notifications. Initialization first
 * sets up the day toggles from DAY_IDS, then fills a dropdown with each hour paired with each
 * allowed minute label and selects the configured start time. Picking an option parses hour and
 * minutes back from its text, and GetTimersDataArray returns one entry per selected day, all
 * sharing that time. When one extra child appears under _dropdownListContainer, Update passes the
 * current option's position to the UIScrollSnap on that child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;
using Core.TranslationModule.Components;
using CleanProject.Scripts.Core.Push.Data;
using MyBox;
using TMPro;
using UnityEngine;
using Contents.UI;

namespace Core.Game.Login.Others
{
    public class TimerInputController : MonoBehaviour
    {
        /// <summary>
        /// InitialHourIndex and InitialMinutesIndex are used as the hour and minute values
        /// themselves, and AvailableMinutes lists the minute labels offered for every hour.
        /// </summary>
        public struct InitialTimerComponents
        {
            public int InitialHourIndex { get; }
            public int InitialMinutesIndex { get; }
            public string[] AvailableMinutes { get; }
            public List<DayOfWeek> InitialSelectedDays { get; }

            public InitialTimerComponents (int initialHourIndex, int initialMinutesIndex, string[] availableMinutes, List<DayOfWeek> initialSelectedDays)
            {
                InitialHourIndex = initialHourIndex;
                InitialMinutesIndex = initialMinutesIndex;
                AvailableMinutes = availableMinutes;
                InitialSelectedDays = initialSelectedDays;
            }
        }

        /// <summary>
        /// One-based position of the current time among the dropdown options, used when normalizing
        /// the scroll position; it is TranslatedDropDownValue plus one.
        /// </summary>
        private float TranslatedDropDownValuesIntoRange
        {
            get
            {
                int indexOfMinutes = _minutes == 0 ? 0 : Array.IndexOf(_initialTimerComponents.AvailableMinutes, _minutes.ToString());
                return _hour * _initialTimerComponents.AvailableMinutes.Length + indexOfMinutes + 1;
            }
        }

        private int TranslatedDropDownValue
        {
            get
            {
                // Hour times the number of minute labels plus the minute's position. Minute 0 maps
                // straight to position 0 because "0" would not match the "00" label. For example,
                // 19:00 with four labels gives 19 * 4 + 0 = 76, and 19:30 gives 78.
                int indexOfMinutes = _minutes == 0 ? 0 : Array.IndexOf(_initialTimerComponents.AvailableMinutes, _minutes.ToString());

                return _hour * _initialTimerComponents.AvailableMinutes.Length + indexOfMinutes;
            }
        }

        private const int TOTAL_DAYS = 7;

        private readonly Vector2Int HOUR_RANGE = new Vector2Int(0, 24);
        private const char CLOCK_SEPARATOR = ':';

        /// <summary>
        /// Needs at least as many entries as DAY_IDS, since InitializeValues indexes it with one
        /// counter per dictionary entry.
        /// </summary>
        [SerializeField] private DayInputCheck[] _days = new DayInputCheck[TOTAL_DAYS];
        [SerializeField] private TMP_Dropdown _clockDropdown;
        [SerializeField] private Transform _dropdownListContainer;

        private DailyNotificationData[] _dailyNotificationData;

        private TimerInputController.InitialTimerComponents _initialTimerComponents;

        int _hour;
        int _minutes;

        private readonly TimerInputController.InitialTimerComponents DEFAULT_TIMER_COMPONENTS = new TimerInputController.InitialTimerComponents
            (
                19,
                0,
                new string[] { "00", "15", "30", "45" },
                new List<DayOfWeek>() {
                    DayOfWeek.Monday,
                    DayOfWeek.Wednesday,
                    DayOfWeek.Friday}
            );
        
        private readonly Dictionary<string, DayOfWeek> DAY_IDS = new Dictionary<string, DayOfWeek> 
        { 
            {
                "S4055", DayOfWeek.Monday
            },
            {
                "S4056", DayOfWeek.Tuesday
            },
            {
                "S4057", DayOfWeek.Wednesday
            },
            {
                "S4058", DayOfWeek.Thursday
            },
            {
                "S4059", DayOfWeek.Friday
            },
            {
                "S4060", DayOfWeek.Saturday
            },
            {
                "S4061", DayOfWeek.Sunday
            }
        };

        /// <summary>
        /// Child count recorded in Awake; the child at this index is the first one added later,
        /// which Update and ForceBarValueUpdate rely on.
        /// </summary>
        int _dropdownContaineInitialChilds = 0;
        bool _forcedValue = false;


        public void InitializeTimerController()
        {
            _initialTimerComponents = DEFAULT_TIMER_COMPONENTS;
            InitializeValues();
            InitializeClockDropdown();

        }

        public void InitializeTimerController(InitialTimerComponents initialTimerComponents)
        {
            _initialTimerComponents = initialTimerComponents;
            InitializeValues();
            InitializeClockDropdown();
        }

        void InitializeClockDropdown()
        {

            _clockDropdown.options.Clear();


            // Holds a prefix per hour: "0" for hours 0 to 9 and null for the rest, which
            // concatenates as an empty string. Hour 7 gives "07 : 15" and hour 14 gives "14 : 15".
            // Four minute labels make 24 * 4 = 96 options, in the hour-major order that
            // TranslatedDropDownValue assumes.
            string[] hourToNumbers = new string[HOUR_RANGE.y];
            for(int i = 0; i < 10; i++)
            {
                hourToNumbers[i] = "0";
            }

            //Fill initial options used to select hours and minutes for notifications
            for (int i = 0; i < HOUR_RANGE.y; i++) //hours
            {
                for(int j = 0; j < _initialTimerComponents.AvailableMinutes.Length; j++) //minutes
                {
                    string waitTime = hourToNumbers[i] + i.ToString() + " " + CLOCK_SEPARATOR + " " + _initialTimerComponents.AvailableMinutes[j];

                    _clockDropdown.options.Add(new TMP_Dropdown.OptionData() { image = null, text = waitTime });
                }
            }

            //On value change call back
            _clockDropdown.onValueChanged.AddListener(OnClockChange);
            _hour = _initialTimerComponents.InitialHourIndex;
            _minutes = _initialTimerComponents.InitialMinutesIndex;
            // The value is set after the listener is attached, so any change event it raises
            // parses the same time back into _hour and _minutes.
            _clockDropdown.value = TranslatedDropDownValue;
            _clockDropdown.RefreshShownValue();
        }

        void InitializeValues()
        {
            _dailyNotificationData = new DailyNotificationData[TOTAL_DAYS];

            int j = 0;
            foreach (var item in DAY_IDS)
            {
                // The counter j becomes each toggle's id, so the index a click passes to SelectDay
                // is that toggle's slot in _days.
                _days[j].Init(item.Key, item.Value, j);
                _days[j].SetButtonOnClickCallback(SelectDay);
                _days[j].ForceState(_initialTimerComponents.InitialSelectedDays.Contains(item.Value));

                _dailyNotificationData[j] = new DailyNotificationData(item.Value, _initialTimerComponents.InitialHourIndex, _initialTimerComponents.InitialMinutesIndex);

                j++;
            }
        }

        void OnClockChange(int index)
        {
            // Options look like "07 : 45". Splitting on ':' leaves spaces around both halves,
            // which int.Parse accepts, giving 7 and 45.
            _hour = int.Parse(_clockDropdown.options[index].text.Split(CLOCK_SEPARATOR)[0]);
            _minutes = int.Parse(_clockDropdown.options[index].text.Split(CLOCK_SEPARATOR)[1]);
        }

        void SelectDay(int index)
        {
            _days[index].ChangeState();
        }

        public DailyNotificationData[] GetTimersDataArray()
        {
            List<DailyNotificationData> dataNotifications = new List<DailyNotificationData>();
            for (int i = 0; i < TOTAL_DAYS; i++)
            {
                if (_days[i].Selected)
                {
                    // Only DayOfWeek is taken from the stored entry. Results follow the order of
                    // _days, every selected day gets the same hour and minute, and with no day
                    // selected the array is empty.
                    dataNotifications.Add(new DailyNotificationData(_dailyNotificationData[i].DayOfWeek, _hour, _minutes));
                }
            }

            return dataNotifications.ToArray();
        }

        void ForceBarValueUpdate()
        {
            float value = UtilFunctions.NormalizeValue(TranslatedDropDownValuesIntoRange, 0, _clockDropdown.options.Count);
            // Reaches the child added after Awake and forces its UIScrollSnap to the normalized
            // position of the current option.
            _dropdownListContainer.GetChild(_dropdownContaineInitialChilds).GetComponent<UIScrollSnap>().ForceValueShow(value);
            _forcedValue = true;
        }

        private void Awake()
        {
            _dropdownContaineInitialChilds = _dropdownListContainer.childCount;
        }

        private void Update()
        {
            // Fires once each time exactly one child has been added beyond the initial count. The
            // flag turns false again when that child is gone, so the next appearance triggers
            // another update.
            if (_dropdownListContainer.childCount == (_dropdownContaineInitialChilds + 1) && !_forcedValue)
            {
                ForceBarValueUpdate();
            }

            _forcedValue = _dropdownContaineInitialChilds + 1 == _dropdownListContainer.childCount;
        }
    }
}
