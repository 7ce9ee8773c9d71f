namespace BRASANO.GalbeNor.Defines.Drawing
{
    /// <summary>
    /// Enum form of the HorizontalAlignment codes (Left 1, Right 2, Center 4).
    /// </summary>
    public enum HorizontalAlignment
    {
        HorizontalAlignment_Left = 1,
        HorizontalAlignment_Right = 2,
        HorizontalAlignment_HCenter = 4,
    }
}
