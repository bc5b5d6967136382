/*
 * Serializable table of session-to-level rows, one row per array element.
 */
using UnityEngine;

namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class SessionTranslatorEntity
    {
        public SessionToLevelEntity[] sessionLevels;
    }
}
