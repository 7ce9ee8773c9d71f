/*
 * Contract for scale settings whose property names equal the ScaleAttributePropertyKey strings,
 * such as AxisPositionHtype, covering axis position, end indicators, divisions and lengths.
 */
namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface IScale
    {
        int AxisPosition { get; set; }
        int AxisPositionHtype { get; set; }
        int AxisPositionVtype { get; set; }
        bool HideEndIndicator { get; set; }
        bool HideStartIndicator { get; set; }
        int MajorDivisions { get; set; }
        int MajorLength { get; set; }
        int MinorDivisions { get; set; }
        int MinorLength { get; set; }
        bool ShowAxis { get; set; }
        int Type { get; set; }
    }
}
