namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// How the screens of a folder are navigated at runtime. The four master-screen layouts
    /// (Left, Icon, Slide, Blank: the names the localization resources hold) are also offered
    /// for a new folder under their menu names (Full, VerticalOnly, Circular, Hover).
    /// </summary>
    public enum NavigationType
    {
        Standard,
        Custom,
        Switch,
        AutomaticROC,
        Popup,
        ExternalWindow,
        Left,
        Icon,
        Slide,
        Blank,
        Full = Left,
        VerticalOnly = Icon,
        Circular = Slide,
        Hover = Blank
    }
}
