/*
 * Area units, metric then imperial, with values 0 (m2) to 6 (mi2).
 */
namespace Bellero.DomainLayer.Interface
{
    public enum UnitAreaList
    {
        m2,
        km2,
        in2,
        ft2,
        yd2,
        acre,
        mi2
    }
}
