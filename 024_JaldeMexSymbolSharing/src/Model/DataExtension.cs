using System;

namespace JaldeMex.SymbolSharing.DataExtension
{
    /// <summary>The services that an item's extension offers.</summary>
    [Flags]
    public enum DataExtensionType
    {
        None = 0,
        DataStateProvider = 1,
        RemoteControl = 2,
    }

    /// <summary>The service asked of an item's extension.</summary>
    public enum IItemExtensionType
    {
        DataStateProvider,
        RemoteControl,
    }

    /// <summary>The state of an item's data in the engineering tool.</summary>
    public enum DataStateQuality
    {
        NotSupported = 0,
        Good,
        InvalidData,
        DataNotCompiled,
        DataNotGenerated,
    }

    /// <summary>How the engineering tool took an action asked of it.</summary>
    public enum RemoteControlExtensionActionResult
    {
        Failed = 0,
        Done,
        IssueSent,
    }

    /// <summary>Data and services that a format attaches to an item of a link.</summary>
    public partial interface IItemExtension
    {
        DataExtensionType SupportedExtension { get; }

        /// <summary>The extension that offers the service; null when none does.</summary>
        IItemExtension GetExtensionFor(IItemExtensionType TheType);
    }

    /// <summary>An extension that tells, and lets the user set, the state of the item's data.</summary>
    public partial interface IDataStateProvider : IItemExtension
    {
        DataStateQuality DataQuality { get; set; }
        event ItemChangedEventHandler OnDataQualityChanged;
    }

    /// <summary>An extension that drives the engineering tool from the item.</summary>
    public partial interface IRemoteControlExtension : IItemExtension
    {
        RemoteControlExtensionActionResult GoToSourceDefinition();
        string LastActionErrorMessage { get; }
    }
}
