/*
 * Key strings for symmetric shape settings: star shape, inner radius and number of nodes.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class SymmetricPropertyKey
    {
        public const string Symmetric = "Symmetric";
        public const string StarShape = "StarShape";
        public const string InnerRadius = "InnerRadius";
        public const string NumberOfNodes = "NumberOfNodes";
    }
}
