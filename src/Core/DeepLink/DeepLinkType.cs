/*
 * Deep link kinds, where None is zero and so is the value of an unset field.
 */
namespace Core.DeepLink
{
    public enum DeepLinkType
    {
        None,
        ParentalZone
    }
}
