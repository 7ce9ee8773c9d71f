namespace Bellero.Modules.ScreenDesign.ViewModels.Dialogs
{
    /// <summary>The pages of the screen objects' duplicate wizard, in the order they are shown.</summary>
    public enum ScreenWizardPages
    {
        GraphicObjectDuplicate,
        BindingConfiguration,
        BindingWarning,
        DeviceAddress,
        Summary
    }
}
