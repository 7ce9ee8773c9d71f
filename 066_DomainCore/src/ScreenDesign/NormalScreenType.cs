namespace Domain.Core.ScreenDesign
{
    /// <summary>The layouts a container of the canvas kind can change to, by the number the property inspector stores; each name is a <see cref="LayoutType"/> name.</summary>
    public enum NormalScreenType
    {
        Canvas = 0,
        ViewBox = 1,
        ScrollCanvas = 2,
        ZoomCanvas = 3
    }
}
