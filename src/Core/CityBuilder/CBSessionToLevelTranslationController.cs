/*
 * Maps a session number to per-session progression values: unlocked zones, building level, prize
 * multiplier and gems. Init must run first; it loads the entity's session list into a dictionary
 * and records the highest session number. Each getter then clamps negative sessions to 0 and sends
 * sessions missing from the table to that highest session. Before Init the getters return fallback
 * values instead of throwing.
 */
using Core.CityBuilder.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBSessionToLevelTranslationController
    {
        public SessionTranslatorEntity _sessionTranslationEntity;

        /// <summary>
        /// Created lazily on first access to Instance, so callers share one controller and its
        /// table.
        /// </summary>
        private static CBSessionToLevelTranslationController _instance;

        public static CBSessionToLevelTranslationController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new CBSessionToLevelTranslationController();

                return _instance;
            }
        }

        /// <summary>
        /// Stays null until Init runs, which is how every getter detects the uninitialized state.
        /// </summary>
        private Dictionary<int, SessionInfo> _sessionInfoDictionary;

        /// <summary>
        /// Static, so it starts at 0 and a later Init can only raise it, never lower it.
        /// </summary>
        private static int _maxSession;

        /// <summary>
        /// Each call builds a fresh dictionary, and a session number repeated in sessionLevels
        /// makes Dictionary.Add throw.
        /// </summary>
        public void Init(SessionTranslatorEntity sessionTranslatorEntity)
        {
            _sessionTranslationEntity = sessionTranslatorEntity;
            _sessionInfoDictionary = new Dictionary<int, SessionInfo>();

            foreach (var entity in _sessionTranslationEntity.sessionLevels)
            {
                _sessionInfoDictionary.Add(entity.session,
                    new SessionInfo(entity.zoneLevel, entity.buildingLevel, entity.prizeMultiplier,entity.gems));
                _maxSession = Mathf.Max(_maxSession, entity.session);
            }
        }

        public int GetUnlockedZones(int session)
        {
            if (_sessionInfoDictionary == null)
            {
                session = 0;
                Debug.LogError($"Session translator not initialized, returning default value");
                return default;
            }


            if (session < 0)
                session = 0;

            // This fallback also covers session 0 when the table has no entry for it, so such a
            // lookup reads the highest session's data.
            if (!_sessionInfoDictionary.ContainsKey(session))
                session = _maxSession;

            return _sessionInfoDictionary[session].UnlockedZones;
        }

        public int GetBuildingLevel(int session)
        {
            if (_sessionInfoDictionary == null)
            {
                session = 0;
                Debug.LogError($"Session translator not initialized, returning default value");
                return default;
            }

            if (session < 0)
                session = 0;

            if (!_sessionInfoDictionary.ContainsKey(session))
                session = _maxSession;

            return _sessionInfoDictionary[session].BuildingLevel;
        }

        /// <summary>
        /// Returns a neutral multiplier of 1 when uninitialized, and GetGems returns 0; neither
        /// logs an error.
        /// </summary>
        public float GetPrizeMultiplier(int session)
        {
            if (_sessionInfoDictionary == null)
                return 1;

            if (session < 0)
                session = 0;

            if (!_sessionInfoDictionary.ContainsKey(session))
                session = _maxSession;

            return _sessionInfoDictionary[session].PrizeMultiplier;
        }

        public int GetGems(int session)
        {
            if (_sessionInfoDictionary == null)
                return 0;

            if (session < 0)
                session = 0;

            if (!_sessionInfoDictionary.ContainsKey(session))
                session = _maxSession;

            return _sessionInfoDictionary[session].Gems;
        }

        /// <summary>
        /// Returns how many sessions before this one share its building level, and how many share
        /// it in total. For example, if sessions 0 to 4 have levels 1,1,2,2,2, session 3 gives
        /// level 2 and returns (1, 3).
        /// </summary>
        public (int,int) GetBuildingLevelExperience (int session)
        {
            if (_sessionInfoDictionary == null)
            {
                Debug.LogError($"Session translator not initialized, returning default value");
                return default;
            }

            if (session < 0)
            {
                return (0, 0);
            }

            if (!_sessionInfoDictionary.ContainsKey(session))
                session = _maxSession;

            int currentLevel = GetBuildingLevel(session);
            int currentExperience = 0;
            int buildingTotalExperience = 0;

            // The indexer looks up keys 0 to Count-1, so this loop needs session numbers that run
            // without gaps from 0.
            for (int i = 0; i < _sessionInfoDictionary.Values.Count; i++)
            {
                if (_sessionInfoDictionary[i].BuildingLevel == currentLevel)
                {
                    buildingTotalExperience++;
                    // Strictly less than, so the given session itself counts toward the total but
                    // not toward the progress value.
                    if (i < session)
                    {
                        currentExperience++;
                    }
                }
            }

            return (currentExperience, buildingTotalExperience);
        }

        /// <summary>
        /// Read-only after construction, so it holds exactly the values Init copied from the
        /// entity.
        /// </summary>
        public class SessionInfo
        {
            public int UnlockedZones { get; }
            public int BuildingLevel { get; }

            public float PrizeMultiplier { get; }

            public int Gems { get; }
            public SessionInfo(int unlockedZones, int buildingLevel, float prizeMultiplier,int gems)
            {
                UnlockedZones = unlockedZones;
                BuildingLevel = buildingLevel;
                PrizeMultiplier = prizeMultiplier;
                Gems = gems;
            }

        }

    }
}
