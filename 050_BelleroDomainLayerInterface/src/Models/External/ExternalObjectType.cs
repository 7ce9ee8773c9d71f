namespace Bellero.DomainLayer.Interface.Models.External
{
    /// <summary>
    /// The script objects outside the screen that actions address by name in the generated code.
    /// </summary>
    public enum ExternalObjectType
    {
        LaunchControlPanel,
        PhysicalLED,
        RuntimeApp,
        ScreenChange
    }
}
