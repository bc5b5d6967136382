/*
 * Capacity units ordered from ml to kl, with none first at zero.
 */
namespace Utils
{
    public enum CapacityUnits
    {
        none,
        ml,
        cl,
        dl,
        l,
        dal,
        hl,
        kl
    }
}
