namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// The pages of the variables' duplicate wizard, in the order they are shown; NextWindow is the page after
    /// the last step. The wizard view finds a page by its element name, which is the member's name.
    /// </summary>
    public enum VariableWizardPages
    {
        VariableDuplicate,
        BindingConfiguration,
        BindingWarning,
        DeviceAddress,
        NextWindow
    }
}
