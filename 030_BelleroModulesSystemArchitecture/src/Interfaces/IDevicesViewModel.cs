/*
 * Declares a devices view model that reacts to added equipment, can switch that subscription on
 * and off, finds rows by driver and equipment id, and exposes an undo/redo stack.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.Modules.SystemArchitecture.ViewModels;
using BRASANO.BRASANOCore.Interfaces.Internal;
using System.Collections.Generic;

namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    public interface IDevicesViewModel
    {
        /// <summary>
        /// Callers may omit the list, which then defaults to null.
        /// </summary>
        void OnEquipmentAdded(EquipmentAddedEvent args, List<EquipmentViewModel> viewModels = null);
        void SubscribeEquipmentAddition();
        void UnsubscribeEquipmentAddition();
        void SelectItemOnRemove(int driverId);
        IRowViewModel GetRowViewModel(int driverId, int equipmentId, bool isDriver);
        IUndoRedoStack UndoRedoStack { get; }
        bool IsGridEditingRequired { get; }
    }
}
