/*
 * Describes one row of a duplicate-device-address view: source variable and parent, start address,
 * bit offset, increment flag and child rows. Errors are reported through INotifyDataErrorInfo, and
 * the row is disposable.
 */
namespace Bellero.DomainLayer.Interface.Models.Variable
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>Interface for DuplicateDevice item view model.</summary>
    public interface IDuplicateDeviceAddressItemViewModel : INotifyDataErrorInfo, IDisposable
    {
        int BitOffset { get; }

        IList<IDuplicateDeviceAddressItemViewModel> Children { get; }

        bool IsIncrementEnabled { get; }

        IVariable SourceParent { get; }

        IVariable SourceVariable { get; }

        string StartAddress { get; }
    }
}
