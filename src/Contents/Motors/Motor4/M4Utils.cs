/*
 * Holds two value-and-unit structs and a time check that looks up an hour and minute in a list of
 * "h:mm" strings, both as given and shifted by twelve hours.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor4 {
    public class M4Utils : MonoBehaviour {        
        /// <summary>
        /// Pairs a length amount with its unit; both properties can only be set through the
        /// constructor.
        /// </summary>
        public struct LongitudeUnitAndValue {
            public float Value { get; private set; }
            public LongitudeUnits Unit { get; private set; }

            public LongitudeUnitAndValue(float value, LongitudeUnits unit) {
                Value = value;
                Unit = unit;
            }
        }

        public struct CapacityUnitAndValue {
            public float _value;
            public CapacityUnits _unit;

            public CapacityUnitAndValue(float value, CapacityUnits unit) {
                _value = value;
                _unit = unit;
            }
        }

        /// <summary>
        /// Only zero is padded, so hour 3 minute 0 checks "3:00" and "15:00", while minute 5 checks
        /// "3:5" and "15:5". Hour 12 shifts to 0 and is written "00".
        /// </summary>
        public bool IsHourRepeatedMilitaryTime(int hour, int minutes, List<string> container) {
            string standarHour = hour == 0 ? "00" : hour.ToString();
            string standarMinutes = minutes == 0 ? "00" : minutes.ToString();
            int militaryHour = hour + (hour < 12 ? 12 : -12);
            string standarMilitaryHour = militaryHour == 0 ? "00" : militaryHour.ToString();

            bool isStandardHourAlreadyRepeated = container.Contains(standarHour + ':' + standarMinutes);
            bool isMilitaryHourAlreadyRepeated = container.Contains(standarMilitaryHour + ':' + standarMinutes);

            return isStandardHourAlreadyRepeated || isMilitaryHourAlreadyRepeated;
        }
    }
}
