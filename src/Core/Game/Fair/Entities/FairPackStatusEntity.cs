/*
 * Serializable per-pack status, keyed by packId, with availability and gem-achieved flags.
 */
using System;

namespace Core.Game.Fair.Entities
{
    [Serializable]
    public class FairPackStatusEntity
    {
        public int packId;
        public bool isAvailable;
        public bool achievedGem;
    }
}
