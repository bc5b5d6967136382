/*
 * Maps one session number to zone and building levels, a prize multiplier and gems.
 */
namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class SessionToLevelEntity
    {
        public int session;
        public int zoneLevel;
        public int buildingLevel;
        public float prizeMultiplier;
        public int gems;

    }
}
