/*
 * Key strings for the three vertical alignments, named as the VerticalAlignment codes.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class VerticalAlignmentKey
    {
        public const string Top = "Top";
        public const string Center = "Center";
        public const string Bottom = "Bottom";
    }
}
