/*
 * String names of the scaling modes from None to Stretch; IGraphic2D.DrawImageShared takes its
 * proportional mode as an integer instead.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class ProportionalModeKey
    {
        public const string None = "None";
        public const string Uniform = "Uniform";
        public const string UniformToFill = "UniformToFill";
        public const string ProportionalStretch = "ProportionalStretch";
        public const string Stretch = "Stretch";
    }
}
