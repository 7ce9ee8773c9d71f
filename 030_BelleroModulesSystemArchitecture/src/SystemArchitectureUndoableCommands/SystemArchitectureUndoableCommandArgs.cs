/*
 * Bundles what an undoable system architecture command needs. The action, driver service, id map
 * and Unity container are fixed at construction. View models, property names and old and new
 * values are optional and are set afterwards.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureUndoableCommands
{
    public class SystemArchitectureUndoableCommandArgs
    {
        #region Constructors

        /// <summary>
        /// Old and new values start as null and DriverId starts at -1 until the caller assigns
        /// them.
        /// </summary>
        public SystemArchitectureUndoableCommandArgs(UndoableAction action, IDriverService service, IDictionary<int, int> ids, IUnityContainer unityContainer)
        {
            this.Action = action;
            this.Service = service;
            this.Ids = ids;
            this.OldValue = null;
            this.NewValue = null;
            this.DriverId = -1;
            this.UnityContainer = unityContainer;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Action, Ids and Service have private setters and UnityContainer has only a getter, so
        /// these four keep the values passed to the constructor.
        /// </summary>
        public UndoableAction Action { get; private set; }

        public IDevicesViewModel DevicesViewModel { get; set; }
        public int DriverId { get; set; }
        public IEnumerable<IDisplayInfo> DriverModel { get; set; }
        public IEnumerable<IDisplayInfo> DriverSeries { get; set; }
        public IDictionary<int, int> Ids { get; private set; }
        public bool IsDrivers { get; set; }
        public bool IsOnlyViewModelChange { get; set; }
        public bool IsUnderPropertyCollection { get; set; }
        /// <summary>
        /// Both values are typed as object, so readers must cast them to the property's real type.
        /// </summary>
        public object NewValue { get; set; }
        public object OldValue { get; set; }
        public string PropertyName { get; set; }
        public IDriverService Service { get; private set; }
        public ISystemArchitectureUniverseItemViewModel SystemArchitectureUniverseItemViewModel { get; set; }
        public string ViewModelPropertyName { get; set; }
        public IUnityContainer UnityContainer { get; }
        #endregion
    }
}
