/*
 * Serializable pair of coin and gem amounts, stored as plain integers.
 */
namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class CurrenciesEntity
    {
        public int coins;
        public int gems;
    }
}
