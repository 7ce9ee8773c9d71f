/*
 * Holds one duplicate's signed X and Y offsets, filled by ObjectPositionInfo.GetNewPositionInfo,
 * which leaves ParentBaseType unset.
 */
using BRASANO.GalbeNor.Interfaces.Models;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DuplicatePositionInfo : IDuplicatePositionInfo
    {
        public string ParentBaseType { get; set; }
        public int XMargin { get; set; }
        public int YMargin { get; set; }
    }
}
