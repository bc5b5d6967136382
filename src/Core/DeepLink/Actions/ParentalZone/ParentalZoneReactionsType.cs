/*
 * Parental zone sections that a deep link action can refer to.
 */
namespace Core.DeepLink.Actions.ParentalZone
{
    public enum ParentalZoneReactionsType
    {
        News,
        Curriculum,
        Reports,
        Settings
    }
}
