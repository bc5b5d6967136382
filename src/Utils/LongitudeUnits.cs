/*
 * Length units from mm to km followed by three further units, with none at zero.
 */
namespace Utils
{
    public enum LongitudeUnits
    {
        none,
        mm,
        cm,
        dm,
        m,
        dam,
        hm,
        km,
        pams,
        peus,
        passes
    }
}
