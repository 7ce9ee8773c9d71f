using System;
using Bellero.DomainLayer.Interface.Models.Binding;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.EventHandlers;

namespace Bellero.DomainLayer.Interface.Services.Binding
{
    /// <summary>
    /// To be Implemented in TargetService to Manage the Binding information
    /// </summary>
    public interface IBindingService
    {
        /// <summary>
        /// Binding data loaded into the global screen, covering alarms, recipes and variables.
        /// </summary>
        IGlobalLoadBindingData GlobalLoadedBindingData { get; }

        /// <summary>
        /// Binding data of panels that are not loaded into the global screen.
        /// </summary>
        IPanelUnloadedBindingData PanelUnloadedBindingData { get; }

        /// <summary>
        /// Creates a binding through the implementation registered for the type; Register must have
        /// run for that type first.
        /// </summary>
        IBinding Create(string type, IDictionary<string, object> data);

        /// <summary>
        /// Same as Create, then synchronizes the new binding with its source.
        /// </summary>
        IBinding CreateAndSync(string type, IDictionary<string, object> data);

        /// <summary>
        /// Creates a binding source through the implementation registered for the type.
        /// </summary>
        IBindingSource CreateBindingSource(string type, IDictionary<string, object> data);

        /// <summary>
        /// Creates a binding source through the converter implementation set by RegisterConverter.
        /// </summary>
        IBindingSource CreateConverterBindingSource(IDictionary<string, object> data);

        /// <summary>
        /// Binding source info of a panel or of an alarm group or recipe family, narrowed to a
        /// target name and property.
        /// </summary>
        IDictionary<string, object> GetBindingSource(int panelId, string screenType, string targetName, string targetProperty);

        /// <summary>
        /// Loaded binding sources for a target name, keyed by target and then by property.
        /// </summary>
        IDictionary<string, Dictionary<string, IBindingSource>> GetGlobalLoadData(string targetName, string bindingTargetType);

        /// <summary>
        /// Loads binding data saved at the path.
        /// </summary>
        void Load(string path);
        /// <summary>
        /// Registers the specified Binding.
        /// </summary>
        /// <param name="imp">The imp.</param>
        void Register(string type, IBindingImp imp);

        /// <summary>
        /// Sets the one implementation used for converter binding sources.
        /// </summary>
        void RegisterConverter(IConverterBindingImp imp);

        /// <summary>
        /// Writes the binding dictionary to the path.
        /// </summary>
        void Save(Dictionary<string, object> bindingDictionary, string path);

        /// <summary>
        /// Brings every registered binding up to date with its source, as after a variable change.
        /// </summary>
        void SynchronizeAll();

        /// <summary>
        /// Resets the isBindingLoadedResolved flags and then updates binding source info.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="panelId"></param>
        void UpdateDataAfterload(string type, int panelId);

        /// <summary>
        /// Delegate method to update the panel unloaded data
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="type"></param>
        /// <param name="panelBindingInfo"></param>
        void UpdateDataAfterUnload(int panelId, string type, IDictionary<string, object> panelBindingInfo);
    }
}
