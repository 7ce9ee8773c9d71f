namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// Converts brush property values of graphic objects.
    /// </summary>
    public interface IBrushValueConverter
    {

    }
}
