/*
 * Keeps a registry of binding implementations by type name plus a single converter implementation,
 * and builds bindings from nested dictionaries through them. Create normalizes its input: unless
 * the Source entry is already a Binding structure, it wraps the data as {Source, Converter},
 * possibly merged with stored data for unloaded panels, then hands the source to the
 * implementation and attaches a converter source. Two stores, panel-unloaded and global-loaded
 * binding data, are loaded on project creation and cleared with every implementation on close, and
 * the panel data goes to the screen service on save. A type must be registered before Create can
 * find it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.Logging;
using Bellero.SharedInterfaces.Extensions;
using Bellero.Utilities;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.Binding.Variable;

namespace Bellero.DomainLayer.Services.Binding
{
    [Serializable]
    internal sealed class BindingService : CoreServiceBase, IBindingServiceInternal
    {
        /// <summary>
        /// Set only by RegisterConverter; Create and CreateConverterBindingSource call it without a
        /// null check, so it must be registered before they run with converter data.
        /// </summary>
        private IConverterBindingImp _converBindingImp;
        private ITargetService _targetService;
        /// <summary>
        /// Type name to implementation; keys compare case-sensitively and the first registration
        /// for a name is kept.
        /// </summary>
        private IDictionary<string, IBindingImp> imps = new Dictionary<string, IBindingImp>();
        private IDictionary<int, object> unloadedPanelBindings = new Dictionary<int, object>();

        public BindingService(ITargetService targetService)
        {
            _targetService = targetService;
            // The panel store is built with the service's EventHandler, the global store with the
            // target service.
            PanelUnloadedBindingData = new PanelUnloadedBindingData(EventHandler);
            GlobalLoadedBindingData = new GlobalLoadBindingData(targetService);
        }

        public IConverterBindingImp ConverterBindingImplementor => _converBindingImp;

        public IGlobalLoadBindingData GlobalLoadedBindingData { get; }

        public IPanelUnloadedBindingData PanelUnloadedBindingData { get; }

        internal override ServiceType ServiceType => ServiceType.BindingService;

        #region "Methods"

        /// <summary>
        /// Changes the binding source to SourceName=TargetName and SourceValue=PanelUnloaded case
        /// </summary>
        public void ChangeBindingSourceForPanelUnloadedCase()
        {
            PanelUnloadedBindingData.ChangeBindingSource();
        }

        public IBinding Create(string type, IDictionary<string, object> data)
        {
            IBinding binding = null;
            bool hasSource = false;
            // Input already in final form looks like {Source: {Source: ..., Type: "Binding"}};
            // only then is it used unchanged.
            if (data.TryGetValue("Source", out var source))
            {
                var dict = source as IDictionary<string, object>;
                if (dict is not null && dict.ContainsKey("Source") && dict.ContainsKey("Type") && dict["Type"].ToString() == "Binding")
                {
                    hasSource = true;
                }
            }

            if (!hasSource)
            {
                // Otherwise the data is rebuilt as {Source: data, Converter: ...}, possibly merged
                // with stored unloaded-panel data; see the private GetBindingSource below.
                data = GetBindingSource(data);
                if (data.ContainsKey("BindingType"))
                {
                    type = data["BindingType"] as string;
                }
            }

            // A null type throws; a type with no registered implementation yields null rather than
            // an error.
            if (!imps.TryGetValue(type ?? throw new ArgumentNullException(nameof(type)), out var imp))
            {
                return null;
            }

            if (data.ContainsKey("Source"))
            {
                var bindingSource = data["Source"] as IDictionary<string, object>;
                // The call rewrites the dictionary in place rather than replacing the reference,
                // so data["Source"] read on the next line already has the wrapped form, e.g.
                // {Name: X} becomes {Source: {Name: X}}.
                UpdateBindingSourceParameter(ref bindingSource);
                binding = imp?.Create(data["Source"] as IDictionary<string, object>);

                if (data.ContainsKey("Converter"))
                {
                    var converter = data["Converter"] as IDictionary<string, object>;
                    UpdateBindingSourceParameter(ref converter);
                    // An empty or non-dictionary converter entry, or a failed create, leaves
                    // ConverterSource unset.
                    if (binding != null && converter != null && converter.Any())
                    {
                        binding.ConverterSource = _converBindingImp.CreateSource(converter);
                    }
                }
            }

            return binding;
        }

        public IBinding CreateAndSync(string type, IDictionary<string, object> data)
        {
            // Create can return null for an unknown type or missing "Source", in which case
            // Synchronize is skipped and null is returned.
            IBinding binding = Create(type, data);
            binding?.Synchronize();
            return binding;
        }

        /// <summary>
        /// Unlike Create, no normalization happens and the whole data dictionary, not its Source
        /// entry, goes to the implementation; an unknown type or a missing Source key gives null.
        /// </summary>
        public IBindingSource CreateBindingSource(string type, IDictionary<string, object> data)
        {
            IBindingSource source = null;
            imps.TryGetValue(type, out var imp);
            if (data.ContainsKey("Source"))
            {
                source = imp?.CreateBindingSource(data);
            }
            return source;
        }

        public IBindingSource CreateConverterBindingSource(IDictionary<string, object> data)
        {
            IBindingSource source = _converBindingImp.CreateBindingSource(data);
            return source;
        }

        /// <summary>
        /// Returns null for an unregistered type.
        /// </summary>
        public IBindingImp GetBindingImplementor(string type)
        {
            imps.TryGetValue(type, out var imp);
            return imp;
        }

        /// <summary>
        /// Get the Binding Source from the BindingDictionary.
        /// </summary>
        public IDictionary<string, object> GetBindingSource(int panelId, string screenType, string targetName, string targetProperty)
        {
            return PanelUnloadedBindingData.GetBindingSource(panelId, screenType, targetName, targetProperty);
        }

        public IDictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> GetConverterBindingSources(int converterId, string converterName)
        {
            // Null when no converter implementation is registered.
            return _converBindingImp?.GetConverterBindingSources(converterId, converterName);
        }

        public IDictionary<string, Dictionary<string, IBindingSource>> GetGlobalLoadData(string targetName, string bindingTargetType)
        {
            return GlobalLoadedBindingData.GetBindingSource(targetName, bindingTargetType);
        }

        public void Load(string path)
        {
            // The global store loads before the panel-unloaded store, both from the same path.
            GlobalLoadedBindingData.Load(path);
            PanelUnloadedBindingData.Load(path);
        }

        public override void OnClosingProject()
        {
            PanelUnloadedBindingData.ClearElements();
            GlobalLoadedBindingData.ClearElements();
            // Implementations are cleared but stay registered, so the same objects serve the next
            // project.
            foreach (var imp in imps)
            {
                imp.Value?.Clear();
            }

            _converBindingImp?.Clear();
            base.OnClosingProject();
        }

        public override void OnProjectCreating(string path)
        {
            // Stored binding data is loaded before the base class handles project creation.
            Load(path);
            base.OnProjectCreating(path);
        }

        public override void OnSavingProject()
        {
            // Panel-unloaded binding info is collected and handed to the target service's screen
            // service before the base save runs.
            IList<object> bindings = PanelUnloadedBindingData.PrepareBindingInfoForSave();
            _targetService.ScreenService.SaveBindingInfo(bindings);

            base.OnSavingProject();
        }

        public void Register(string type, IBindingImp imp)
        {
            // A second registration under an existing name is silently ignored.
            if (!imps.ContainsKey(type))
            {
                imps.Add(type, imp);
            }
        }

        public void RegisterConverter(IConverterBindingImp imp)
        {
            // Replaces any converter implementation registered earlier.
            _converBindingImp = imp;
        }

        public void Save(Dictionary<string, object> bindingDictionary, string path)
        {
            // The dictionary is written as JSON text through the shared ExclusiveFileAccessor to
            // the given path.
            string jsonText = JsonHelper.Serialize(bindingDictionary, false);
            ExclusiveFileAccessor.Instance.WriteAllText(path, jsonText);
        }

        public void SynchronizeAll()
        {
            foreach (var imp in imps)
            {
                // Every registered implementation synchronizes first, then the converter
                // implementation if there is one.
                imp.Value.SynchronizeAll();
            }
            _converBindingImp?.SynchronizeAll();
        }

        /// <summary>
        /// Method to be called after the Panel Binging Data is loaded from a master translate file.
        /// </summary>
        public void UpdateDataAfterload(string type, int panelId)
        {
            PanelUnloadedBindingData.UpdateDataAfterload(type, panelId);
        }

        public void UpdateDataAfterUnload(int panelId, string type, IDictionary<string, object> panelBindingInfo)
        {
            PanelUnloadedBindingData.PopulateUnloadedBindingData(panelId, type, panelBindingInfo);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal only suppresses finalization; nothing held by this service is released
            // here.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Create a Binding Source Structure by using the Unloaded panel binding data that matches the current combination of panel, screendesignitem type, target name and target property
        /// </summary>
        private IDictionary<string, object> GetBindingSource(IDictionary<string, object> dict)
        {
            // For non-null input the result always has a Source entry holding dict itself, which
            // may be modified here, and an optional Converter entry.
            var jsonObj = new Dictionary<string, object>();
            var converterData = new Dictionary<string, object>();
            if (dict == null)
            {
                return null;
            }
            // Only input naming all four of panel, item type, target name and target property is
            // merged with stored unloaded-panel data.
            if (dict.ContainsKey("PanelId") && dict.ContainsKey("ScreenDesignItemType") && dict.ContainsKey("TargetName") && dict.ContainsKey("TargetProperty"))
            {
                var source = GetBindingSource(Convert.ToInt32(dict["PanelId"], CultureInfo.InvariantCulture), dict["ScreenDesignItemType"].ToString(), dict["TargetName"].ToString(), dict["TargetProperty"].ToString());
                if (source != null && source.Any())
                {
                    // A stored Source replaces dict's own Source only when dict already has one.
                    if (source.ContainsKey("Source") && dict.ContainsKey("Source"))
                    {
                        dict["Source"] = source["Source"];
                    }

                    // A stored converter is wrapped as {Source: converter}; with none stored,
                    // dict's own Converter is cleared so it cannot be picked up below.
                    if (source.ContainsKey("Converter"))
                    {
                        converterData["Source"] = source["Converter"];
                    }
                    else
                    {
                        dict["Converter"] = null;
                    }
                }
            }
            jsonObj.Add("Source", dict);
            // Example: with stored data lacking a converter, input {PanelId: 3, ..., Converter:
            // {...}} ends as {Source: input with Converter null}, with no Converter entry.
            if (converterData.ContainsKey("Source"))
            {
                jsonObj["Converter"] = converterData;
            }
            else if (dict.TryGetValue("Converter", out object converter) && converter != null)
            {
                jsonObj["Converter"] = dict["Converter"];
            }

            return jsonObj;
        }

        /// <summary>
        /// Create the binding structure for properties that have directly assigned data and will not be unloaded.
        /// </summary>
        private void UpdateBindingSourceParameter(ref IDictionary<string, object> bindingSource)
        {
            // Null or already-wrapped dictionaries are left alone. The entries are copied before
            // Clear because Clear would otherwise empty the very data being nested.
            if (bindingSource != null && !bindingSource.ContainsKey("Source"))
            {
                var originalEntries = new Dictionary<string, object>(bindingSource);
                bindingSource.Clear();
                bindingSource["Source"] = originalEntries;
            }
        }
        #endregion
    }
}
