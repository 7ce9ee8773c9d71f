namespace JaldeMex.SoftwareUpdate.ViewModels.TabSettings
{
    /// <summary>
    /// One user setting of the update windows: its stored name, value and default.
    /// </summary>
    public interface ISettingsProperty
    {
        string SettingsName { get; set; }
        dynamic SettingsValue { get; set; }
        dynamic DefaultValue { get; set; }
    }

    /// <summary>
    /// One category of the settings tab.
    /// </summary>
    public interface ISettingsViewModel
    {
        string Title { get; set; }
        void ResetSettings();
    }
}
