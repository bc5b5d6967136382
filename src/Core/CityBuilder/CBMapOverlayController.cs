/*
 * Shows the map overlays that match the player's unlocked zone level. Init applies that level, in
 * order, to three groups. For the shadow overlays, one shadow is left active. Each block becomes
 * active once its level is reached. The premium zone locks check their own visibility with the
 * pickable system.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBMapOverlayController : MonoBehaviour
    {
        [Serializable]
        public class ShadowedZoneDefinition
        {
            public GameObject _zoneGO;
            public int _unlockLevel;
        }

        [Serializable]
        public class BlocksUnlockedByZone
        {
            public GameObject _blockGO;
            public int _unlockLevel;
        }

        [SerializeField]
        private List<ShadowedZoneDefinition> _shadowedZones;

        [SerializeField]
        private List<BlocksUnlockedByZone> _blocksUnlockedByZones;

        [SerializeField]
        private List<CBPremiumZoneLock> _premiumZoneLocks;

        public void Init(int unlockLevel, PickableSystem pickableSystem)
        {
            UnlockMaxShadow(unlockLevel);

            UnlockBlocks(unlockLevel);

            InitLocks(unlockLevel, pickableSystem);
        }

        /// <summary>
        /// Hides every shadow, then shows the one with the highest _unlockLevel not above
        /// unlockLevel, counting from the first entry: with levels 0, 2, 5 and unlockLevel 3, level
        /// 2 shows. An empty list throws on index 0.
        /// </summary>
        private void UnlockMaxShadow(int unlockLevel)
        {
            ShadowedZoneDefinition shadowMax = _shadowedZones[0];

            foreach (ShadowedZoneDefinition shadowedZone in _shadowedZones)
            {
                if (unlockLevel >= shadowedZone._unlockLevel && shadowedZone._unlockLevel > shadowMax._unlockLevel)
                {
                    shadowMax = shadowedZone;
                }

                shadowedZone._zoneGO.SetActive(false);
            }

            if (shadowMax != null)
            {
                shadowMax._zoneGO.SetActive(true);
            }
        }

        private void UnlockBlocks(int unlockLevel)
        {
            foreach (BlocksUnlockedByZone block in _blocksUnlockedByZones)
            {
                // Active exactly when unlockLevel reaches the block's level, so level 3 shows
                // blocks up to level 3 and hides level 4.
                block._blockGO.SetActive(unlockLevel >= block._unlockLevel);
            }
        }

        private void InitLocks(int unlockLevel, PickableSystem pickableSystem)
        {
            foreach (CBPremiumZoneLock lockZone in _premiumZoneLocks)
            {
                lockZone.CheckVisibility(unlockLevel, pickableSystem);
            }
        }
    }
}
