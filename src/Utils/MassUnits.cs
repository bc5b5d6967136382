/*
 * Mass units from mg to kg followed by three further units, with none at zero.
 */
namespace Utils
{
    public enum MassUnits
    {
        none,
        mg,
        cg,
        dg,
        g,
        dag,
        hg,
        kg,
        mag,
        q,
        t
    }
}
