namespace Domain.Core.PropertySystem
{
    /// <summary>The special editors a property's definition can ask for by name (a property editor item context's presentation type).</summary>
    public enum PresentationType
    {
        ColorSet,
        LanguageIdEnum,
        CertificationFileBrowser,
        CertificationListPropertyItem,
        DeviceConfigSeries,
        FramesEditor
    }
}
