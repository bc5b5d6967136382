/*
 * Static state and scene routing for a fair session: the group id, the queue of remaining packs,
 * and the activity code that picks which scene loads. UpdateFairSessionAttributes stores a session
 * and shifts its pack numbers to 0-based. Loading an activity always loads the scene for the code,
 * while LoadNextFairActivity first pops the front pack and then reloads or goes back to the fair
 * home. IsFairSessionActive is set by the session timer and read by the activity scenes. The
 * analytics part builds event names from enum names, prefixed with school_ or family_ by account
 * type.
 */
namespace Core.Game.Fair
{
    using Analytics;
    using System.Collections.Generic;
    using Data;
    using Others;
    using TranslationModule.Components;
    using UnityEngine;

    public static class FairSession
    {
        public struct FairSessionAttributes
        {
            public int GroupId { get; private set; }
            /// <summary>
            /// The list is stored as passed, not copied. Changes made through any copy of this
            /// struct, including the one the CurrentFairSession getter returns, all reach the same
            /// list and the caller's list.
            /// </summary>
            private List<int> AvailablePacks { get; set; }
            public char Code { get; private set; }

            public FairSessionAttributes(int groupId, List<int> availablePacks, char code)
            {
                GroupId = groupId;
                AvailablePacks = availablePacks;
                Code = code;
            }

            /// <summary>
            /// Must run once per new list, since a second call would shift the numbers again.
            /// Example: [1, 5, 12] becomes [0, 4, 11].
            /// </summary>
            public void AdaptPacksToApplication()
            {
                // API returns 1-12, apps 0-11
                for (int i = 0; i < AvailablePacks.Count; i++)
                {
                    AvailablePacks[i]--;
                }
            }

            public void RemoveFirstPackFromPool()
            {
                // RemoveAt throws on an empty list.
                AvailablePacks.RemoveAt(0);
            }

            /// <summary>
            /// Throws ArgumentOutOfRangeException when no packs remain.
            /// </summary>
            public int FirstPackInList => AvailablePacks[0];
            public bool HasAvaiablePacks => AvailablePacks.Count > 0;
        }

        #region Scenes

        /// <summary>
        /// A code missing from this map makes LoadFairScene throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<char, string> FAIR_ACTIVITY_SCENES = new Dictionary<char, string>()
        {
            { 'G', "F1" },
            { 'E', "F2" },
            { 'F', "F3" },
        };

        public static FairSessionAttributes CurrentFairSession { get; private set; }

        private static bool _isFairSessionActive;

        public static bool IsFairSessionActive
        {
            get => _isFairSessionActive;
            set => _isFairSessionActive = value;
        }

        public static void LoadFairScene()
        {
            SceneLoader.LoadScene(FAIR_ACTIVITY_SCENES[CurrentFairSession.Code]);
        }

        public static void UpdateFairSessionAttributes(int groupId, List<int> availablePacks, char code)
        {
            CurrentFairSession = new FairSessionAttributes(groupId, availablePacks, code);
            CurrentFairSession.AdaptPacksToApplication();
        }

        public static void LoadCurrentFairActivity()
        {
            LoadFairScene();
        }

        /// <summary>
        /// Example: with packs [3, 7], the first call leaves [7] and reloads the scene. The next
        /// call leaves [] and returns to the fair home.
        /// </summary>
        public static void LoadNextFairActivity()
        {
            CurrentFairSession.RemoveFirstPackFromPool();
            if (CurrentFairSession.HasAvaiablePacks)
            {
                LoadFairScene();
            }
            else
            {
                ReturnToFairHome();
            }
        }

        public static void ReturnToCity()
        {
            SceneLoader.LoadScene("CityBuilder");
        }

        public static void ReturnToFairHome()
        {
            SceneLoader.LoadScene("FairHome");
        }

        public static void OpenFairHomeScene()
        {
            SceneLoader.LoadScene("FairHome");
        }

        #endregion

        #region Analytics

        public enum FairEventTypes {fair}
        public enum FairGeneralEventTypes {purchase_, levelSelector_, levelPlay_}
        public enum FairGroupEventTypes {geometries, escape}

        public enum FairGroupIndexEventTypes {I, II, III}

        public static void LogEvent(FairEventTypes eventType)
        {
            TrackEventServicesType servicesUsed = GetEventServicesUsed();

            // A non-null SchoolInformation marks a school account, so a school account logs
            // "school_fair".
            string accountMode = (AccountData.SchoolInformation != null ? AccountModeType.school_ : AccountModeType.family_).ToString();

            AnalyticsHelper.LogEvent(servicesUsed, accountMode + eventType);
        }

        public static void LogEvent(FairGeneralEventTypes generalEvent, FairGroupEventTypes groupEvent, FairGroupIndexEventTypes indexEvent)
        {
            TrackEventServicesType servicesUsed = GetEventServicesUsed();

            AccountModeType accountMode = AccountData.SchoolInformation != null ? AccountModeType.school_ : AccountModeType.family_;

            // Adding an enum and a string concatenates their names: family_, levelPlay_,
            // geometries and II give "family_fair_levelPlay_geometriesII".
            AnalyticsHelper.LogEvent(servicesUsed, accountMode + "fair_" + generalEvent + groupEvent + indexEvent);
        }

        private static TrackEventServicesType GetEventServicesUsed()
        {
            return TrackEventServicesType.Everything;
        }

        public enum AccountModeType
        {
            school_,
            family_
        }

        #endregion
    }
}
