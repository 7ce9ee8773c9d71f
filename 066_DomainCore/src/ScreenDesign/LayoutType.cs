namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// How a screen, panel or container lays out its objects. The first nine are offered for a new
    /// screen or panel; MasterGrid and the containers are the fixed layouts of master screens and
    /// windows.
    /// </summary>
    public enum LayoutType
    {
        Canvas,
        ScrollCanvas,
        ZoomCanvas,
        ViewBox,
        Grid,
        ScrollGrid,
        DockPanel,
        StackPanel,
        UniformGrid,
        MasterGrid,
        Container,
        MainWindowContainer,
        CanvasWindowContainer,
        OverlayWindowContainer
    }
}
