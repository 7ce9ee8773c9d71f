namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// The design grid setting that GridSettingViewModel reports as changed: NONE after the grid
    /// dialog confirmed the whole set, else the ruler, cursor line or snap toggle.
    /// </summary>
    public enum GridSettingsItem
    {
        NONE,
        VIEW_RULER,
        CURSOR_LINE,
        SNAP_GRID
    }
}
