namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// The size a graphic object gets when it is placed on a screen.
    /// </summary>
    public interface IGraphicObjectDefaultSizeProvider
    {

    }
}
