/*
 * Contract holding a parent base type name and X and Y margins.
 */
namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface IDuplicatePositionInfo
    {
        string ParentBaseType { get; set; }
        int XMargin { get; set; }
        int YMargin { get; set; }
    }
}
