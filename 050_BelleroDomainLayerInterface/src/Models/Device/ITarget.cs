using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Device
{
    /// <summary>
    ///     Represents a target
    /// </summary>
    public interface ITarget : IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        ///     A representation of target device.
        /// </summary>
        /// <value>
        ///     The target device.
        /// </value>
        ITargetDeviceInfo TargetDeviceInfo { get; set; }

        /// <summary>
        ///     Gets or sets unit ID.
        /// </summary>
        /// <value>The unit ID.</value>
        TargetIdentifier TargetId { get; set; }

        /// <summary>
        ///     Sets the script.
        /// </summary>
        /// <param name="scriptTable">The script table.</param>
        void SetScript(IScriptTable scriptTable);
    }
}
