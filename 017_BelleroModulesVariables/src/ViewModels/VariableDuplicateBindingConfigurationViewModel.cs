/*
 * A page in the variable-duplicate wizard that gathers the bindings of the variables being copied
 * and checks them. It handles two kinds: value bindings whose text can be incremented, and device
 * addresses of variables fed by equipment. Setting DuplicateContext starts InitBindings without
 * awaiting it; that method fills AvailableBindings, which the view shows either as is or grouped
 * under root parents, with _expandedItems remembering which groups are open. OnActiveAsync and
 * MoveNextAsync first have the context create the copies and then run ValidateBindings; only
 * MoveNextAsync lets it compute device addresses and write them to the copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Controls;
using Bellero.Core.Device;
using Bellero.Core.Device.PropertyProviders;
using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Bellero.SharedInterfaces.Helper;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// Each binding info here is a VariableBindingInfo whose Model is the variable it describes.
    /// The base page's members (Title, DuplicateContext, CanSkipAsync, MoveNextAsync,
    /// OnActiveAsync) are overridden to drive loading and validation.
    /// </summary>
    public class VariableDuplicateBindingConfigurationViewModel : IntermediateDuplicatePageViewModel
    {
        /// <summary>
        /// GetVariableBindingInfo puts this prefix in front of the displayed Value of
        /// local-variable bindings, and GetVariableNameFromBindingText removes it again.
        /// </summary>
        private const string LocalVariableBindingPrefix = "@Var.";
        /// <summary>
        /// This class only removes this text, in GetVariableNameFromBindingText; it never adds it.
        /// </summary>
        private const string UndefinedBindingPrefix = "[undefined]";
        private readonly IDriverManagerInterface _driverManagerInterface;
        private readonly IServiceClientFactory _serviceClientFactory;

        /// <summary>
        /// This is resolved again on every access and reads Context.StoreInfo, so Context must
        /// already be set when the driver lookups run.
        /// </summary>
        private IDriverService DriverService =>
            _serviceClientFactory.GetInstance<IDriverService>(Context.StoreInfo);

        /// <summary>
        /// True only while the IsAllBindingsSelected setter changes every item, so
        /// BindingInfo_PropertyChanged raises no notification per item and the setter raises a
        /// single one at the end.
        /// </summary>
        private bool _isAllBindingsChanging;
        private object _duplicateContext;
        private readonly IPropertyEditorBuilder _propertyEditorBuilder;
        private readonly IVariablePropertyEditorProvider _variablePropertyEditorProvider;

        /// <summary>
        /// The services come from the shared UIServiceProvider rather than from parameters, so all
        /// four are resolved before any DuplicateContext is assigned and InitBindings can run.
        /// </summary>
        public VariableDuplicateBindingConfigurationViewModel()
        {
            var serviceProvider = UIServiceProvider.Instance;
            _serviceClientFactory = serviceProvider.Resolve<IServiceClientFactory>();
            _driverManagerInterface = serviceProvider.Resolve<IDriverManagerInterface>();
            _propertyEditorBuilder = serviceProvider.Resolve<IPropertyEditorBuilder>();
            _variablePropertyEditorProvider = serviceProvider.Resolve<IVariablePropertyEditorProvider>();
            IconName = "graph_up";
        }

        /// <summary>
        /// This is null when DuplicateContext holds another type; most members below use it without
        /// a null check.
        /// </summary>
        public VariableDuplicateContext Context => DuplicateContext as VariableDuplicateContext;

        /// <summary>
        /// Get DeviceAddress context to configure device address
        /// </summary>
        /// <returns>
        /// DeviceAddressPropertyEditorItem if the variable has a device address property, otherwise returns null
        /// </returns>
        private DeviceAddressPropertyEditorItem GetDeviceAddressContext(Variable variable, string deviceAddress)
        {
            // The definitions are fetched before the DeviceAddress check, so they are requested
            // even when the method ends up returning null.
            var propDefs = _serviceClientFactory.GetInstance<IPropertyDefinitionStore>()
                .GetPropertyDefinitions(variable.Type, variable.SubType, Context.StoreInfo);

            var registeredProperty = variable.GetProperty("DeviceAddress");
            if (registeredProperty == null) return null;
            // The builder gets the store, the definitions and the variable editor provider; the
            // cast below gives null when the builder returns an editor of another type.
            var buildOptions = new PropertyItemBuildOptions(Context.StoreInfo, null, propDefs)
            {
                CustomEditorProvider = _variablePropertyEditorProvider
            };
            var propertyEditorItem = _propertyEditorBuilder.BuildEditor(variable, registeredProperty, buildOptions) as DeviceAddressPropertyEditorItem;
            if (propertyEditorItem != null)
            {
                // The editor starts from the address passed in, which callers set to the proposed
                // next address and not to the variable's current one.
                propertyEditorItem.Context.Value = deviceAddress;
            }
            return propertyEditorItem;
        }

        #region Bindings

        /// <summary>
        /// InitBindings replaces this list once, which raises the notification, and after that
        /// items are appended with Add, which raises none. The HierarchicalBindings notification at
        /// the end of InitBindings is what tells the view about them.
        /// </summary>
        private IList<VariableBindingInfo> _availableBindings;
        public IList<VariableBindingInfo> AvailableBindings
        {
            get => _availableBindings;
            // SetProperty only notifies for AvailableBindings, not for HierarchicalBindings or
            // IsAllBindingsSelected.
            set => SetProperty(ref _availableBindings, value);
        }

        // This contains variable bindings that are in the form of hierarchical structure autoexpanded variable bindings that is changed or satisfies certain condition in a simple list
        // For example (variable bindings with *** are selected)
        //  Simple List:                    Hierarchical List:
        //  Var.element4[0].***             + Var.element4 ***
        //  Var.element4[1].***               - Var.element4[0] ***
        //  Var.element4[2]                     Var.element4.timer1
        //  undefined[0].***                    Var.element4.timer2
        //  Counter1                          - Var.element4[1] ***
        //  System.StartTime                      Var.element4.timer1
        //                                        Var.element4.timer2
        //                                    + Var.element4[2]
        //                                  + undefined[0]
        //                                      Counter1
        //                                      System.SstartTime
        // If parent binding info expanded then those bindings are changed so that children also get included in this hierarchical binding
        //                                    - undefined[0]
        //                                        Var.element4[0].member1
        //                                        Var.element4[0].member2
        //                                      Counter1
        //                                      System.SstartTime
        public IList<VariableBindingInfo> HierarchicalBindings => GetHierarchicalBindings();

        /// <summary>
        /// The view is rebuilt on every read. An item whose Model has a Variable parent is placed
        /// under a group item for its root parent; the group is created once per root, is cached in
        /// parents, and lands in the output where its first child is met. Child items appear only
        /// when that root is in _expandedItems. Example: for A[0], A[1] (root A) and Counter1, the
        /// result is [A, Counter1] when A is collapsed and [A, A[0], A[1], Counter1] when it is
        /// expanded. A top-level item is followed by its own Children when it is expanded.
        /// </summary>
        private IList<VariableBindingInfo> GetHierarchicalBindings()
        {
            // Before InitBindings has run, the list is null and an empty view is returned.
            if (AvailableBindings == null) return Array.Empty<VariableBindingInfo>();
            var parents = new Dictionary<Variable, VariableBindingInfo>();
            var allItems = new List<VariableBindingInfo>();
            foreach (var item in AvailableBindings)
            {
                var parentVar = item.Model.Parent as Variable;
                if (parentVar != null)
                {
                    var rootParent = GetSelfOrRootParent(parentVar);
                    // Expansion is keyed on the root Variable and not on the group item, because
                    // the group items are created anew on each rebuild while the root model stays
                    // the same.
                    var isExpanded = _expandedItems.Contains(rootParent);
                    var parent = GetParentVariableBindingInfo(parents, rootParent, isExpanded, allItems);
                    if (isExpanded) allItems.Add(item);
                    parent.AddChild(item);
                }
                else
                {
                    allItems.Add(item);
                    if (item.IsExpanded) allItems.AddRange(item.Children);
                }
            }

            return allItems;
        }

        /// <summary>
        /// Holds the models of the expanded group items. Parent_PropertyChanged adds and removes
        /// entries, and InitBindings clears the set when the bindings are loaded again.
        /// </summary>
        private readonly HashSet<PropertyObject> _expandedItems = new HashSet<PropertyObject>();
        /// <summary>
        /// Returns the cached group item for rootParent or creates it. A new group is selected,
        /// uses the device-address duplicate type, shows the root's DeviceAddress, and is named
        /// folder plus name when the root has a FolderName. Its PropertyChanged is wired to
        /// Parent_PropertyChanged so that toggling it updates _expandedItems.
        /// </summary>
        private VariableBindingInfo GetParentVariableBindingInfo(Dictionary<Variable, VariableBindingInfo> parents, Variable rootParent, bool isExpanded, List<VariableBindingInfo> allItems)
        {
            if (parents.TryGetValue(rootParent, out var parent))
            {
                return parent;
            }
            parent = new VariableBindingInfo(rootParent)
            {
                IsExpanded = isExpanded,
                IsSelected = true,
                SourceType = rootParent.Source,
                VariableDuplicateType = DuplicateType.VariableDeviceAddress,
                DuplicateVariableName = !string.IsNullOrEmpty(rootParent.FolderName)
                    ? rootParent.FolderName.AppendPropertyName(rootParent.Name)
                    : rootParent.Name,
                Value = rootParent.DeviceAddress
            };
            parent.PropertyChanged += Parent_PropertyChanged;
            parents[rootParent] = parent;
            // The group is appended before its first child, so it comes ahead of its children in
            // the output.
            allItems.Add(parent);
            return parent;
        }
        /// <summary>
        /// Only IsExpanded is handled. The sender's model is added to or removed from
        /// _expandedItems, and HierarchicalBindings is raised so the view reads the property again
        /// and gets a rebuilt list. The cast requires every sender to be a VariableBindingInfo.
        /// </summary>
        private void Parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var info = (VariableBindingInfo)sender;
            if (e.PropertyName == "IsExpanded")
            {
                if (info.IsExpanded)
                {
                    _expandedItems.Add(info.Model);
                }
                else
                {
                    _expandedItems.Remove(info.Model);
                }
                this.OnPropertyChanged("HierarchicalBindings");
            }
        }

        /// <summary>
        /// A three-state header value read from AvailableBindings, so it needs InitBindings to have
        /// started. It is true when every item is selected and false when every IsSelected is
        /// false; a mix of values, or items whose IsSelected is null, gives null. On an empty list
        /// All is true, so the getter returns true.
        /// </summary>
        public bool? IsAllBindingsSelected
        {
            get
            {
                if (AvailableBindings.All(b => b.IsSelected == true))
                    return true;

                if (AvailableBindings.All(b => b.IsSelected == false))
                    return false;

                // if some items are selected, first check/set as indeterminate
                return null;
            }
            set
            {
                _isAllBindingsChanging = true;
                // A null from the view, which is the indeterminate state, deselects every item.
                AvailableBindings.ForEach(b => b.IsSelected = value ?? false);
                _isAllBindingsChanging = false;
                OnPropertyChanged("IsAllBindingsSelected");
            }
        }
        #endregion

        /// <summary>
        /// The title is the localized binding-source header.
        /// </summary>
        public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "HEADER_BINDING_SOURCE");

        /// <summary>
        /// Setting the context stores it and starts loading bindings in a task that is not awaited,
        /// so the page can be queried while the list is still filling, and any exception stays
        /// inside the discarded task.
        /// </summary>
        public override object DuplicateContext
        {
            get => _duplicateContext;
            set
            {
                _duplicateContext = value;
                _ = InitBindings();
            }
        }

        /// <summary>
        /// The page can be skipped when no list exists or the list is empty. The answer reflects
        /// the list as it stands at the moment of the call.
        /// </summary>
        public override Task<bool> CanSkipAsync()
        {
            return Task.FromResult(AvailableBindings == null || AvailableBindings.Count == 0);
        }

        /// <summary>
        /// Copies are created first because validation reads the context's variables to create.
        /// Passing true lets ValidateDeviceAddressCore write addresses into those copies, and the
        /// return value is the validation result.
        /// </summary>
        public override async Task<bool> MoveNextAsync()
        {
            // ConfigureAwait(true) keeps the continuations on the captured context, since the code
            // after each await updates properties the view is bound to.
            await Context.CreateDuplicateObjects()
                .ConfigureAwait(true);
            return await ValidateBindings(true).ConfigureAwait(true);
        }

        /// <summary>
        /// This runs the same preparation as MoveNextAsync but without address calculation, so
        /// errors and warnings are shown and no addresses are written; the validation result is
        /// ignored here.
        /// </summary>
        public override async Task OnActiveAsync()
        {
            await Context.CreateDuplicateObjects()
                .ConfigureAwait(true);
            await ValidateBindings().ConfigureAwait(true);
        }

        /// <summary>
        /// Resets the list and the expansion state, loads the IDs in the context's page request and
        /// range, and fetches those variables with backup options. Every variable shares one
        /// dictionary keyed by binding text, so variables bound to the same text add targets to a
        /// single binding info rather than each creating its own.
        /// </summary>
        private async Task InitBindings()
        {
            AvailableBindings = new List<VariableBindingInfo>();
            _expandedItems.Clear();

            var vService = Context.Service;

            var ids = await vService.GetIdsByRangeAsync<Variable>(Context.PageRequest, Context.Range)
                .ConfigureAwait(true);
            var varList = new List<Variable>();
            await foreach (var variable in vService.GetByIdsAsync<Variable>(ids, GetOptions.Backup()))
            {
                varList.Add(variable);
            }

            // Because the list is sorted by name, the variable that comes first by name creates
            // the shared binding info for a text, and later ones only add targets to it.
            varList = varList.OrderBy(v => v.Name).ToList();
            //Dictionary to manage all the binding variables of same target 
            var bindingTargets = new Dictionary<string, VariableBindingInfo>();
            foreach (var variable in varList)
            {
                //Init Bindings
                InitBindingsImpl(variable, bindingTargets);

                //DeviceAddress
                await InitDeviceAddressImpl(variable).ConfigureAwait(true);
            }

            // A single notification after everything is added makes the view rebuild its grouped
            // list once.
            OnPropertyChanged("HierarchicalBindings");
        }

        /// <summary>
        /// This works recursively. A variable that has a DeviceAddress and a BindingValue source
        /// gets a device-address item, but when its root parent has BaseAddress set, the item is
        /// built for the root and actualVariable becomes its child entry. The equipment is found by
        /// the source's binding text; when none matches, no item is added. After that, children are
        /// visited only when the variable in use has no BaseAddress, so the members of a
        /// base-addressed root are addressed from the root.
        /// </summary>
        protected async Task InitDeviceAddressImpl(Variable actualVariable)
        {
            var variable = actualVariable;
            //Only check first element for Basic address allocation
            if (!string.IsNullOrEmpty(variable.DeviceAddress) && variable.Source is BindingValue sourceBinding)
            {
                var variableWithBaseAddress = GetSelfOrRootParent(variable);
                if (variableWithBaseAddress.BaseAddress)
                {
                    variable = variableWithBaseAddress;
                }
                // The first equipment whose name equals the source binding text is used.
                var equipment = await DriverService.GetEquipmentByName(sourceBinding.BindingText).FirstOrDefaultAsync().ConfigureAwait(true);
                if (equipment != null)
                {
                    // A missing ParentId becomes 0 through GetValueOrDefault.
                    var driver = await DriverService.GetByIdAsync<Driver>(equipment.ParentId.GetValueOrDefault()).ConfigureAwait(true);
                    var variableType = await DeviceAddressHelper.GetFirstPrimitiveElementTypeAsync(Context.Service, variable.DataType).ConfigureAwait(true);
                    AddBindingInfoDeviceAddress(actualVariable, variable, variableType, equipment, driver, sourceBinding);
                }
            }

            // variable here may already be the root, so a base-addressed root stops the recursion
            // even when this call began at one of its members.
            if (!variable.BaseAddress)
            {
                foreach (var v in variable.Children)
                {
                    await InitDeviceAddressImpl(v).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Builds the device-address item. The default base address comes from the size, the
        /// current address, the first primitive type, the equipment and the driver. When that
        /// address exists, the offset of one element between the current address and the base is
        /// stored as BitOffset and incrementing is allowed; otherwise BitOffset stays -1 and
        /// incrementing is off. NextDeviceAddress is the base address, or the current address when
        /// there is none. When a root stands in for actualVariable, the actual variable is added as
        /// a read-only child item.
        /// </summary>
        private void AddBindingInfoDeviceAddress(Variable actualVariable, Variable variable, VariableTypes variableDataType, Equipment equipment, Driver driver, BindingValue sourceBinding)
        {
            var defaultBaseAddress = DeviceAddressHelper.GetDefaultBaseAddress(variable.Size.GetValueOrDefault(), variable.DeviceAddress, variableDataType, equipment, _driverManagerInterface, driver);
            // -1 marks an offset that was not computed. In SetBitOffsetValue a negative offset
            // does not trigger the early return.
            var bitOffset = -1;
            if (!string.IsNullOrEmpty(defaultBaseAddress))
            {
                DeviceAddressHelper.CalculateAddressOffset(DeviceAddressOffsetParameters.CreateInstance(equipment, variable.DeviceAddress, defaultBaseAddress, 1, variableDataType,
                    _driverManagerInterface, driver), out bitOffset);
            }

            var canIncrementDeviceAddress = !string.IsNullOrEmpty(defaultBaseAddress);
            var nextDeviceAddress = DeviceAddressHelper.GetNextDeviceAddress(_driverManagerInterface, equipment, variable.DeviceAddress, variableDataType, bitOffset, driver,
                canIncrementDeviceAddress);

            var bindingInfo = new VariableBindingInfo(variable)
            {
                IsSelected = true,
                SourceType = sourceBinding,
                Value = variable.DeviceAddress,
                NextValue = nextDeviceAddress,
                NextDeviceAddress = !string.IsNullOrEmpty(defaultBaseAddress) ? defaultBaseAddress : variable.DeviceAddress,
                VariableDuplicateType = DuplicateType.VariableDeviceAddress,
                BitOffset = bitOffset,
                DuplicateVariableName = !string.IsNullOrEmpty(variable.FolderName) ? variable.FolderName.AppendPropertyName(variable.Name) : variable.Name,
                CanIncrementDeviceAddress = canIncrementDeviceAddress
            };
            // The editor is seeded with the proposed next address, not with the variable's current
            // address.
            bindingInfo.DeviceAddressContext = GetDeviceAddressContext(variable, bindingInfo.NextDeviceAddress);
            bindingInfo.PropertyChanged += BindingInfo_PropertyChanged;
            AvailableBindings.Add(bindingInfo);

            if (!ReferenceEquals(actualVariable, variable))
            {
                // The child's addresses use the first primitive type found under actualVariable
                // itself.
                var next = GetNextDeviceAddress(driver, equipment, actualVariable);
                var bindingInfo1 = new VariableBindingInfo(actualVariable)
                {
                    IsSelected = true,
                    SourceType = actualVariable.Source,
                    VariableDuplicateType = DuplicateType.VariableDeviceAddress,
                    DuplicateVariableName = !string.IsNullOrEmpty(actualVariable.FolderName) ? actualVariable.FolderName.AppendPropertyName(actualVariable.Name) : actualVariable.Name,
                    Value = actualVariable.DeviceAddress,
                    NextValue = next.nextDeviceAddress,
                    NextDeviceAddress = !string.IsNullOrEmpty(next.baseAddress) ? next.baseAddress : actualVariable.DeviceAddress
                };
                bindingInfo1.DeviceAddressContext = GetDeviceAddressContext(actualVariable, bindingInfo1.NextDeviceAddress);
                // The child's address cannot be edited here;
                // UpdateChildAddressOnParentAddressChange pushes new addresses into it when the
                // parent's address changes.
                bindingInfo1.DeviceAddressContext.Context.IsEditable = false;
                bindingInfo.AddChild(bindingInfo1);
                // This second handler lets expanding this item record its model in _expandedItems,
                // beside the selection handler added above.
                bindingInfo.PropertyChanged += this.Parent_PropertyChanged;
            }
        }

        /// <summary>
        /// Works out the same values as AddBindingInfoDeviceAddress, but takes the type from the
        /// first primitive variable in the variable and all its descendants. First throws when
        /// there is none, and a type that fails to parse leaves the default enum value. The result
        /// is the base address, the next address, the element offset (-1 when there is no base) and
        /// that type.
        /// </summary>
        private (string baseAddress, string nextDeviceAddress, int bitOffset, VariableTypes variableType) GetNextDeviceAddress(Driver driver, Equipment equipment, Variable variable)
        {
            VariableTypes varType = default;
            variable.EnumerateSelfAndAllChildren()
                .OfType<Variable>()
                .Where(x => x.IsPrimitiveType)
                .First()
                .DataType.TryParseToEnum(out varType);
            var defaultBaseAddress = DeviceAddressHelper.GetDefaultBaseAddress(variable.Size.GetValueOrDefault(), variable.DeviceAddress, varType, equipment, _driverManagerInterface, driver);
            var bitOffset = -1;
            if (!string.IsNullOrEmpty(defaultBaseAddress))
            {
                DeviceAddressHelper.CalculateAddressOffset(
                    DeviceAddressOffsetParameters.CreateInstance(equipment, variable.DeviceAddress, defaultBaseAddress, 1, varType, _driverManagerInterface, driver),
                    out bitOffset);
            }

            var canIncrementDeviceAddress = !string.IsNullOrEmpty(defaultBaseAddress);
            var nextDeviceAddress = DeviceAddressHelper.GetNextDeviceAddress(_driverManagerInterface, equipment, variable.DeviceAddress,
                varType, bitOffset, driver, canIncrementDeviceAddress);
            return (defaultBaseAddress, nextDeviceAddress, bitOffset, varType);
        }

        /// <summary>
        /// Looks at the Value property. When it holds a BindingValue whose increment is supported,
        /// the binding info for the same text is reused or created, undefined sources are recorded,
        /// and this variable's Value is added as a target. startIdx skips the leading part of the
        /// text before the increment. A first segment starting with "$" is skipped with its dot
        /// ("$Sys.X" gives 5). For Variable bindings the rule is replaced: the first segment is
        /// skipped only when it is a known folder ("Folder1.Motor.Speed" gives 8).
        /// </summary>
        private void InitBindingsImpl(Variable variable, Dictionary<string, VariableBindingInfo> bindingTargetsByBindingText)
        {
            var valProp = variable.GetProperty("Value");
            if (valProp?.GetValue() is BindingValue valBindingVal
                && DuplicateBaseHelper.IsBindingIncrementSupported(valBindingVal))
            {
                if (!bindingTargetsByBindingText.TryGetValue(valBindingVal.BindingText, out var bindingInfo))
                {
                    var varName = valBindingVal.BindingText.Split('.').First();
                    var startIdx = varName.StartsWith("$") ? varName.Length + 1 : 0;
                    if (valBindingVal.BindingType == BindingType.Variable)
                    {
                        startIdx = Context.AllFolders.ContainsKey(varName) ? varName.Length + 1 : 0;
                    }
                    bindingInfo = GetVariableBindingInfo(variable, bindingTargetsByBindingText, valBindingVal, startIdx);
                }
                // Undefined sources are appended on every call, including when the info is shared,
                // so each bound variable can add its own entry.
                AddUndefinedBindingSources(valBindingVal, bindingInfo, valProp);

                // HMI_OEE_Production.RunStatusText
                // IncrementExpression is in the form [var0].RunStatusText
                // By appending RunStatusText to GetVariableFullName(variable), gives TargetName
                bindingInfo.AddBindingTarget(variable, GetVariableFullName(variable) + "." + valProp.FullName);
            }

            // Children are visited whether or not this variable had a supported binding.
            variable.Children.ForEach(v => InitBindingsImpl(v, bindingTargetsByBindingText));
        }

        /// <summary>
        /// Builds the increment expression from the text, startIdx and the binding type name, and
        /// from it the NextValue preview. Variable bindings get the VariableBinding type; every
        /// other supported binding type, local variables included, becomes Recipe and goes through
        /// ValidateRecipeBindings.
        /// </summary>
        private VariableBindingInfo GetVariableBindingInfo(Variable variable, Dictionary<string, VariableBindingInfo> bindingTargetsByBindingText, BindingValue valBindingVal, int startIdx)
        {
            var inc = new IncrementExpression(valBindingVal.BindingText, startIdx, valBindingVal.BindingType.ToString());
            var varKey = valBindingVal.BindingType == BindingType.LocalVariable ? LocalVariableBindingPrefix : string.Empty;
            var bindingInfo = new VariableBindingInfo(variable)
            {
                IsSelected = true,
                SourceType = "Internal",
                Value = varKey + valBindingVal.BindingText,
                NextValue = VariableBindingInfo.GetNextSources(inc),
                Increment = inc,
                VariableDuplicateType = valBindingVal.BindingType == BindingType.Variable
                    ? DuplicateType.VariableBinding
                    : DuplicateType.Recipe
            };

            bindingInfo.PropertyChanged += BindingInfo_PropertyChanged;

            AvailableBindings.Add(bindingInfo);
            // The dictionary key is the raw binding text without the local prefix, matching the
            // lookup in InitBindingsImpl.
            bindingTargetsByBindingText[valBindingVal.BindingText] = bindingInfo;

            return bindingInfo;
        }

        /// <summary>
        /// Only undefined bindings are recorded. The object name is the binding text up to its last
        /// dot ("Motor1.Speed" gives "Motor1"), or the whole text when there is no dot. The entry's
        /// index is the list count before the add, so it equals the entry's position.
        /// </summary>
        private static void AddUndefinedBindingSources(BindingValue valBindingVal, VariableBindingInfo bindingInfo, IProperty valProp)
        {
            if (valBindingVal.IsUndefined)
            {
                bindingInfo.UndefinedBindingSources.Add(new UndefinedSourceInfo(
                    new BindingSource
                    {
                        ObjectFullName = valBindingVal.BindingText.LastIndexOf('.') < 0 ? valBindingVal.BindingText : valBindingVal.BindingText.Substring(0, valBindingVal.BindingText.LastIndexOf('.')),
                        PropertyFullName = valProp.FullName
                    },
                    // we should make the list to grow and not change the size on the go
                    // when we update the item at the index, that means the intent was to update this item
                    // if we remove item at the index, other items will shift to left, and to properly update
                    // the list item, the index has to be retained for all items.
                    // We use the fact that this list is only ever be appended (growing) so that no one
                    // modifies the list in between.
                    bindingInfo.UndefinedBindingSources.Count));
            }
        }

        /// <summary>
        /// Called with a binding info's displayed Value, which can carry the local prefix, and with
        /// increment texts. Replace removes the prefixes wherever they occur in the text, not only
        /// at its start.
        /// </summary>
        private static string GetVariableNameFromBindingText(string bindingText)
        {
            var varName = bindingText.Replace(UndefinedBindingPrefix, string.Empty).Replace(LocalVariableBindingPrefix, string.Empty);
            // This strips the undefined and local-variable prefixes and drops the last member. For
            // example, "@Var.Motor1.Speed" gives "Motor1". A text with no dot is the variable's
            // name itself.
            var index = varName.LastIndexOf('.');
            return index < 0 ? varName : varName.Substring(0, index);
        }
        /// <summary>
        /// With no list, the result is true. Otherwise the context's error set is replaced and
        /// every item's error is cleared. The checks then run in order: device addresses for items
        /// with IsDeviceAddressEnabled (whatever their selection), then selected variable bindings,
        /// then selected recipe bindings. The result is false only when a selected item holds an
        /// error. Warnings added to Context.ErrorItems do not change the result.
        /// </summary>
        protected async Task<bool> ValidateBindings(bool canCalculateAddress = false)
        {
            if (AvailableBindings == null) return true;

            Context.ErrorItems = new HashSet<DuplicateErrorItem>();
            AvailableBindings.ForEach(b => b.ClearError());

            var variableDeviceAddressBindingInfos = AvailableBindings.Where(x =>
                    x.IsDeviceAddressEnabled && x.VariableDuplicateType == DuplicateType.VariableDeviceAddress)
                .ToList();

            if (variableDeviceAddressBindingInfos.Any())
            {
                await ValidateDeviceAddress(variableDeviceAddressBindingInfos, canCalculateAddress).ConfigureAwait(true);
            }

            var variableBindingInfos = AvailableBindings
                .Where(x => x.IsSelected == true && x.VariableDuplicateType == DuplicateType.VariableBinding).ToList();

            if (variableBindingInfos.Any())
            {
                await ValidateVariableBindings(variableBindingInfos).ConfigureAwait(true);
            }

            var recipeBindingInfos = AvailableBindings
                .Where(x => x.IsSelected == true && x.VariableDuplicateType == DuplicateType.Recipe).ToList();

            if (recipeBindingInfos.Any())
            {
                // This call writes the incremented binding texts into the copies and records no
                // errors.
                ValidateRecipeBindings(recipeBindingInfos);
            }

            return !AvailableBindings.Any(b => b.IsSelected == true && b.HasErrors);

        }

        /// <summary>
        /// A virtual hook for the variables whose addresses are checked; the default returns the
        /// context's source variables.
        /// </summary>
        protected virtual IReadOnlyCollection<Variable> GetSourceVariablesForDeviceAddressValidation()
        {
            return Context.SourceVariables;
        }

        /// <summary>
        /// For each source variable, a root with BaseAddress is checked once, with the root as the
        /// base. Otherwise the variable and every descendant are checked one by one with no base,
        /// because each of them holds its own address.
        /// </summary>
        private async Task ValidateDeviceAddress(IList<VariableBindingInfo> allVariableBindingInfos, bool canCalculateAddress = false)
        {
            foreach (var variable in GetSourceVariablesForDeviceAddressValidation())
            {
                var parent = GetSelfOrRootParent(variable);
                if (parent.BaseAddress)
                {
                    await ValidateDeviceAddressCore(parent, variable, allVariableBindingInfos, canCalculateAddress).ConfigureAwait(true);
                }
                else
                {
                    foreach (var childVariable in variable.EnumerateSelfAndAllChildren().OfType<Variable>())
                    {
                        await ValidateDeviceAddressCore(null, childVariable, allVariableBindingInfos, canCalculateAddress).ConfigureAwait(true);
                    }
                }
            }
        }

        /// <summary>
        /// Only variables fed by a BindingValue are handled. SetBitOffsetValue finds and fills the
        /// item for the base variable, or for the selected one when there is no base. Addresses are
        /// written only when calculation is on (MoveNextAsync), an item was found, its BitOffset is
        /// not zero, and the last duplicate still fits in range.
        /// </summary>
        private async Task ValidateDeviceAddressCore(Variable baseAddressVariable, Variable selectedVariable, IList<VariableBindingInfo> allVariableBindingInfos, bool canCalculateAddress = false)
        {
            if (selectedVariable.Source is BindingValue)
            {
                var bindingInfo = await SetBitOffsetValue(allVariableBindingInfos, baseAddressVariable ?? selectedVariable)
                    .ConfigureAwait(true);
                if (bindingInfo != null && canCalculateAddress && bindingInfo.BitOffset != 0)
                {
                    if (ValidateDeviceAddressForLastElement(baseAddressVariable ?? selectedVariable, bindingInfo))
                    {
                        SetVariableDeviceAddress(baseAddressVariable, selectedVariable, bindingInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the copies to create for the source, taken from its root when the source is
        /// nested, together with the index of the first copy. An index of 0 puts the first copy at
        /// NextDeviceAddress itself; subclasses can return a different start.
        /// </summary>
        protected virtual (IReadOnlyList<Variable> BindingsAdded, int BaseAddress) GetVariablesToSetAddress(Variable baseAddressVariable, [NotNull] Variable sourceVariable)
        {
            if (sourceVariable == null)
            {
                throw new ArgumentNullException(nameof(sourceVariable));
            }
            if (sourceVariable.Parent != null)
            {
                var originalVar = GetSelfOrRootParent(sourceVariable);
                return (Context.GetVariablesToCreateForSource(originalVar), 0);
            }

            return (Context.GetVariablesToCreateForSource(sourceVariable), 0);
        }

        /// <summary>
        /// Copy i gets NextDeviceAddress advanced by BitOffset × i; with BitOffset 16 and a start
        /// of 0, three copies sit 0, 16 and 32 units on. With a base variable, each primitive
        /// member of the copy then gets the member addresses computed from the copy's new address.
        /// Without one, a nested source has its matching node in the copy located and that node is
        /// addressed.
        /// </summary>
        private void SetVariableDeviceAddress(Variable baseAddressVariable, Variable sourceVariable, VariableBindingInfo bindingInfo)
        {
            var (variables, i) = GetVariablesToSetAddress(baseAddressVariable, sourceVariable);

            foreach (var pasteVariable in variables)
            {
                if (baseAddressVariable != null)
                {
                    pasteVariable.DeviceAddress = _driverManagerInterface.CalculateAddress(bindingInfo.Equipment, bindingInfo.NextDeviceAddress, (uint)(bindingInfo.BitOffset * i),
                        bindingInfo.VariableDataType,
                        bindingInfo.Driver);
                    var arrayChildrenAddresses = GetChildVariableAddresses(bindingInfo, pasteVariable.DeviceAddress).Item2;
                    var j = 0;
                    foreach (var v in pasteVariable.EnumerateSelfAndAllChildren().OfType<Variable>().Where(x => x.IsPrimitiveType))
                    {
                        // The addresses follow the same self-and-descendants order of primitive
                        // variables that GetChildVariableAddresses uses, so the copy must have the
                        // same member layout as the item's model.
                        v.DeviceAddress = arrayChildrenAddresses[j++];
                    }
                    ++i;
                }
                else
                {
                    var vAssign = pasteVariable;
                    if (sourceVariable.Parent != null)
                    {
                        var originalVar = GetSelfOrRootParent(sourceVariable);
                        vAssign = DuplicateBaseHelper.GetMatchingCopy(originalVar, pasteVariable, sourceVariable);
                    }

                    vAssign.DeviceAddress = _driverManagerInterface.CalculateAddress(bindingInfo.Equipment, bindingInfo.NextDeviceAddress, (uint)(bindingInfo.BitOffset * i),
                        bindingInfo.VariableDataType,
                        bindingInfo.Driver);
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns null when the variable has no BindingValue source, no equipment matches the
        /// binding text, or no item's TargetName equals its full name. An item whose BitOffset lies
        /// between 0 and the offset required by the last visible children, exclusive, is also left
        /// alone. Otherwise the equipment, driver and primitive type are stored on the item, and
        /// its editor is rebuilt around NextDeviceAddress.
        /// </summary>
        private async Task<VariableBindingInfo> SetBitOffsetValue(IList<VariableBindingInfo> allBindingInfo, Variable parentVariable)
        {
            var sourceBinding = parentVariable?.Source as BindingValue;
            if (sourceBinding is null) return null;

            var equipment = await DriverService.GetEquipmentByName(sourceBinding.BindingText).FirstOrDefaultAsync().ConfigureAwait(true);
            if (equipment is null) return null;

            var driver = await DriverService.GetByIdAsync<Driver>(equipment.ParentId.GetValueOrDefault()).ConfigureAwait(true);
            var primitiveDataType = await DeviceAddressHelper.GetFirstPrimitiveElementTypeAsync(Context.Service, parentVariable.DataType)
                .ConfigureAwait(true);
            var defaultOffset =
                DeviceAddressHelper.GetOffsetForLastVisibleChildren(parentVariable.DeviceAddress, primitiveDataType, equipment, _driverManagerInterface, driver);
            var bindingInfo = allBindingInfo.FirstOrDefault(x => x.TargetName == GetVariableFullName(parentVariable));

            if (bindingInfo is null) return null;
            if (bindingInfo.BitOffset >= 0 && bindingInfo.BitOffset < defaultOffset) return null;

            bindingInfo.Equipment = equipment;
            bindingInfo.Driver = driver;
            bindingInfo.VariableDataType = primitiveDataType;
            bindingInfo.DeviceAddressContext = GetDeviceAddressContext(parentVariable, bindingInfo.NextDeviceAddress);
            // Removing the handler before adding it means it is attached at most once to this
            // context.
            bindingInfo.DeviceAddressContext.AddressChanged -= DeviceAddressContextAddressChanged;
            bindingInfo.DeviceAddressContext.AddressChanged += DeviceAddressContextAddressChanged;
            return bindingInfo;
        }

        /// <summary>
        /// Runs when the user edits an address in an editor. The type text is parsed, with the
        /// default value kept when parsing fails. The offset of one element between the variable's
        /// current address and the new one is computed, and from it the next address. The item
        /// whose TargetName matches the variable takes the new address, preview and offset, and any
        /// child items are then moved along with it.
        /// </summary>
        private void DeviceAddressContextAddressChanged(object sender, AddressChangedEventArgs args)
        {
            Enum.TryParse(args.VariableDataType, out VariableTypes variableDataType);
            var bitOffset = -1;
            DeviceAddressHelper.CalculateAddressOffset(DeviceAddressOffsetParameters.CreateInstance(args.Equipment, args.Variable.DeviceAddress,
                args.DeviceAddress, 1, variableDataType, _driverManagerInterface, args.Driver), out bitOffset);
            var nextDeviceAddress = DeviceAddressHelper.GetNextDeviceAddress(_driverManagerInterface, args.Equipment, args.Variable.DeviceAddress,
                variableDataType, bitOffset, args.Driver, true);
            var variableBindingInfo = AvailableBindings.FirstOrDefault(x => x.TargetName == GetVariableFullName(args.Variable));

            if (variableBindingInfo is null) return;

            variableBindingInfo.NextDeviceAddress = args.DeviceAddress;
            variableBindingInfo.NextValue = nextDeviceAddress;
            variableBindingInfo.BitOffset = bitOffset;

            if (variableBindingInfo.Children.Count > 0)
            {
                UpdateChildAddressOnParentAddressChange(args, variableBindingInfo);
            }
        }

        /// <summary>
        /// Does nothing when the last duplicate would fall out of range. Otherwise member addresses
        /// are computed from the new parent address, and each child item found among the primitive
        /// members receives its address, next-address preview and editor value. A child whose index
        /// lies beyond the returned addresses sets a range error on the parent and stops the loop.
        /// </summary>
        private void UpdateChildAddressOnParentAddressChange(AddressChangedEventArgs args, VariableBindingInfo variableBindingInfo)
        {
            if (!ValidateDeviceAddressForLastElement(args.Variable, variableBindingInfo)) return;

            var (vars, deviceAddresses, values) = GetChildVariableAddresses(variableBindingInfo, args.DeviceAddress);
            variableBindingInfo.ClearError();
            foreach (var child in variableBindingInfo.Children)
            {
                var i = vars.IndexOf(child.Model);
                if (i != -1)
                {
                    if (i >= deviceAddresses.Length)
                    {
                        variableBindingInfo.SetError(DuplicateDeviceAddressOutOfRangeErrorMessage(child.Model.Name), nameof(VariableBindingInfo.Increment));
                        return;
                    }

                    var baseAddr = deviceAddresses[i];
                    var offset = -1;
                    DeviceAddressHelper.CalculateAddressOffset(DeviceAddressOffsetParameters.CreateInstance(args.Equipment, child.Model.DeviceAddress,
                        baseAddr, 1, values[i], _driverManagerInterface, args.Driver), out offset);
                    child.NextDeviceAddress = baseAddr;
                    child.NextValue = DeviceAddressHelper.GetNextDeviceAddress(_driverManagerInterface, args.Equipment, child.Model.DeviceAddress,
                        values[i], offset, args.Driver, true);
                    child.DeviceAddressContext.DeviceAddress = baseAddr;
                }
            }
        }

        /// <summary>
        /// Computes the address of the last copy: the current address advanced by BitOffset ×
        /// NumberOfDuplicates, so BitOffset 16 with 3 duplicates gives 48 units on. An empty result
        /// means out of range and sets an error on Increment. When the item has children, member
        /// addresses are worked out from that last address; errors are cleared first, and a member
        /// indexed beyond the returned addresses fails the check.
        /// </summary>
        internal bool ValidateDeviceAddressForLastElement(Variable selectedVariableKey, VariableBindingInfo binding)
        {
            var calculateNextAddress = _driverManagerInterface.CalculateAddress(binding.Equipment, selectedVariableKey.DeviceAddress,
                (uint)(binding.BitOffset * Context.NumberOfDuplicates), binding.VariableDataType, binding.Driver);
            if (string.IsNullOrEmpty(calculateNextAddress))
            {
                binding.SetError(DuplicateDeviceAddressOutOfRangeErrorMessage(selectedVariableKey.Name), nameof(VariableBindingInfo.Increment));
                return false;
            }

            if (binding.Children.Any())
            {
                var (vars, deviceAddresses, values) = GetChildVariableAddresses(binding, calculateNextAddress);
                binding.ClearError();
                foreach (var variable in binding.Children.Select(x => x.Model))
                {
                    var i = vars.IndexOf(variable);
                    if (i != -1 && i >= deviceAddresses.Length)
                    {
                        binding.SetError(DuplicateDeviceAddressOutOfRangeErrorMessage(variable.Name), nameof(VariableBindingInfo.Increment));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the primitive variables of the item's model in self-and-descendants order, with
        /// their parsed types and sizes. An unparsable type or a missing size throws. The driver
        /// manager returns the addresses of all members starting at the parent address, with the
        /// first type as the element type (the default when the list is empty). The three results
        /// are aligned by index, but the address array can be shorter, which callers check.
        /// </summary>
        private (List<Variable> vars, string[] deviceAddresses, VariableTypes[] values) GetChildVariableAddresses(VariableBindingInfo binding,
            string parentDeviceAddress)
        {
            var vars = binding.Model.EnumerateSelfAndAllChildren().OfType<Variable>().Where(x => x.IsPrimitiveType).ToList();
            var varTypes = new VariableTypes[vars.Count];
            var sizes = new uint[vars.Count];
            for (var i = 0; i < vars.Count; i++)
            {
                VariableTypes t = default;
                if (vars[i].DataType.TryParseToEnum(out t))
                {
                    varTypes[i] = t;
                }
                else
                {
                    throw new InvalidOperationException("Type should be primitive type");
                }
                if (!vars[i].Size.HasValue)
                {
                    throw new InvalidOperationException("Size cannot be null");
                }
                sizes[i] = (uint)vars[i].Size.Value;
            }

            var deviceAddresses = _driverManagerInterface.GetAllMemberAddress(binding.Equipment, parentDeviceAddress, varTypes.FirstOrDefault(), varTypes,
                sizes, binding.Driver);
            return (vars, deviceAddresses, varTypes);
        }

        /// <summary>
        /// For each selected variable binding and each duplicate index i, the increment is advanced
        /// by i + 1, so the original keeps step 0 and copy 0 gets step 1. PrepareHelperItems writes
        /// that text into the copies. The second result holds the variable names the original
        /// bindings refer to.
        /// </summary>
        private (IList<VariableBindingInfoHelper>, ISet<string>) PrepareBindingTexts(IList<VariableBindingInfo> variableBindings)
        {
            var helperItems = new List<VariableBindingInfoHelper>();
            var originalBindingSourceVarNames = new HashSet<string>();

            foreach (var orgBind in variableBindings)
            {
                // create temp binding texts for all possible the duplications like the following
                // [var0].RunStatusText, [var1].RunStatusText...
                for (var i = 0; i < Context.NumberOfDuplicates; i++)
                {
                    var newBindText = orgBind.Increment.NextString((uint)(i + 1));
                    PrepareHelperItems(orgBind, i, newBindText, helperItems);
                }

                originalBindingSourceVarNames.Add(GetVariableNameFromBindingText(orgBind.Value));
            }

            return (helperItems, originalBindingSourceVarNames);
        }

        /// <summary>
        /// Recipe bindings get the same text rewrite into the copies as variable bindings, but no
        /// source or type checks.
        /// </summary>
        private void ValidateRecipeBindings(IList<VariableBindingInfo> variableBindings)
        {
            var helperItems = new List<VariableBindingInfoHelper>();
            foreach (var orgBind in variableBindings)
            {
                // create temp binding texts for all possible the duplications like the following
                // [var0].RunStatusText, [var1].RunStatusText...
                for (var i = 0; i < Context.NumberOfDuplicates; i++)
                {
                    var newBindText = orgBind.Increment.NextString((uint)(i + 1));
                    PrepareHelperItems(orgBind, i, newBindText, helperItems);
                }
            }
        }

        /// <summary>
        /// For each target, the source variable whose full name matches the target's root is found
        /// (First throws when none does), and copy i is taken, so at least i + 1 copies must exist.
        /// A nested target is matched to the same node in the copy. Only a copy whose Value is a
        /// BindingValue has its text overwritten and is recorded as a helper item.
        /// </summary>
        private void PrepareHelperItems(VariableBindingInfo bindInfo, int i, string bindText, List<VariableBindingInfoHelper> helperItems)
        {
            foreach (var target in bindInfo.TargetVarList) // target should be the same type like the org target
            {
                var parentVariable = GetSelfOrRootParent(target);
                var clonedVars = Context.GetVariablesToCreateForSource(Context.SourceVariables.First(x => GetVariableFullName(x) == GetVariableFullName(parentVariable)));
                var cloned = clonedVars[i];
                if (target.Parent != null)
                {
                    cloned = DuplicateBaseHelper.GetMatchingCopy(parentVariable, cloned, target);
                }

                if (cloned.Value is BindingValue copyBinding)
                {
                    copyBinding.BindingText = bindText;
                    helperItems.Add(new VariableBindingInfoHelper(bindInfo, bindText, target, cloned));
                }
            }
        }

        /// <summary>
        /// Follows Parent while it is a Variable and returns the last one; a variable whose parent
        /// is not a Variable, or is null, is returned as is.
        /// </summary>
        protected static Variable GetSelfOrRootParent([NotNull] Variable variable)
        {
            if (variable == null)
            {
                throw new ArgumentNullException(nameof(variable));
            }
            var variableWithBaseAddress = variable.Parent as Variable;
            if (variableWithBaseAddress != null)
            {
                return GetSelfOrRootParent(variableWithBaseAddress);
            }

            return variable;
        }

        /// <summary>
        /// Searches depth first, in pre-order, by full name; the parent itself is not compared, and
        /// null is returned when nothing matches.
        /// </summary>
        private Variable GetMatchingChild(Variable parent, string childFullName)
        {
            foreach (var child in parent.Children)
            {
                if (GetVariableFullName(child) == childFullName)
                {
                    return child;
                }

                var matchingChild = GetMatchingChild(child, childFullName);
                if (matchingChild != null)
                {
                    return matchingChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Starts from the variables the context will create. It then adds to the passed name set
        /// every source name the new binding texts refer to, and loads from the service any of
        /// those names not already present. Keys are full names, and ToDictionary throws when two
        /// variables share one.
        /// </summary>
        private async Task<IDictionary<string, Variable>> GetAllVariablesInCurrentContextAsync(IList<VariableBindingInfoHelper> helperItems, ISet<string> originalBindingSourceVarNames)
        {
            var availableVarList = Context.VariablesToCreate.ToList();

            // we have variables in the same page/component inside this context
            originalBindingSourceVarNames.AddRange(helperItems.Select(t => t.NewBindingSourceVarFullName));
            var names = originalBindingSourceVarNames.Except(availableVarList.Select(GetVariableFullName)).ToList();
            if (names.Count > 0)
            {
                // some binding var might not included in Context.VariablesToCreate if only a few of them are selected.
                var loadedBindingSourceVars = await GetAvailableVariables(names)
                    .ConfigureAwait(true);
                availableVarList.AddRange(loadedBindingSourceVars);
            }
            return availableVarList.ToDictionary(GetVariableFullName);
        }

        /// <summary>
        /// Loading by parent name with children included also brings in the members. "Motor1.Speed"
        /// or "Motor1[0]" is replaced by "Motor1", and the set merges repeated parents.
        /// </summary>
        private async Task<IList<Variable>> GetAvailableVariables(ICollection<string> fullNames)
        {
            // get parent names so that we don't load unnecessary values for children
            var parentNames = fullNames.ToHashedSet();
            fullNames.ForEach(f =>
            {
                if (IsChildElement(f, out var pName))
                {
                    parentNames.RemoveWhere(x => x == f);
                    parentNames.Add(pName);
                }
            });
            return await Context.Service.GetByFilterAsync<Variable>(x => parentNames.Contains(x.FullName),
                new GetOptions { IncludeChildren = true }).ToListAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Validates if <paramref name="variableBindings"/> satisfies this conditions.
        /// 1. If the selected bindings are the same element like [var0].RunStatusText and [var1].RunStatusText
        /// then number of alloed sources should always match with the numbr of selected destinations or targets.
        /// For example, when 3 bindings are selected, then source should also have [var0], [var1], [var2].
        /// and in the actual binding texts, it should be [var0].RunStatusText, [var1].RunStatusText, [var2].RunStatusText
        /// 2. Similarly as part of binding, if new objects are needed for in the target, type should match with the target.
        /// for example, if [var4].RunStatus is Bool type, then there must exist Var4 which is also a Bool type
        /// </summary>
        /// <param name="variableBindings">Bindings to validate just selected ones</param>
        private async Task ValidateVariableBindings(IList<VariableBindingInfo> variableBindings)
        {
            // The helper items already carry the incremented texts, written into the copies by
            // PrepareBindingTexts.
            var (helperItems, originalBindingSourceVarNames) = PrepareBindingTexts(variableBindings);
            var availableVariables = await GetAllVariablesInCurrentContextAsync(helperItems, originalBindingSourceVarNames).ConfigureAwait(true);
            // Each selected binding starts with an empty set of the full names of the variables
            // generated or claimed for it.
            IDictionary<VariableBindingInfo, HashSet<string>> bindingGeneratedVariables = variableBindings.ToDictionary(x => x, _ => new HashSet<string>());
            foreach (var tempItem in helperItems)
            {
                // The new source is checked only when the original source resolves; otherwise a
                // warning has already been recorded.
                if (ValidateOriginalBindingSource(availableVariables, tempItem, out var orgBindSource))
                {
                    ValidateNewBindingSource(tempItem, orgBindSource, ref availableVariables, ref bindingGeneratedVariables);
                }
            }
            // We compare each binding info. Each binding info hashset has binding generating variable hashset
            // For example, if binding info - 1 = { Var0, Var1 }, and the binding info - 2 = { Var1, Var2 }, then
            // there already exists a shared binding generatd variable Var1. By intersecting/comparing binding info 1 and 2, 
            // we can say that there are duplicate binding generatd variables. The first list of binding generatd variables
            // in this case anyway generated Var1 and 2nd binding info does not need to generate again. so 2nd bindinginfo 
            // should be marked as error.
            foreach (var bindingInfo1Entry in bindingGeneratedVariables)
            {
                var bindingInfo1 = bindingInfo1Entry.Key;
                var bindingInfo1BindingGeneratedVariables = bindingInfo1Entry.Value;
                if (bindingInfo1BindingGeneratedVariables.Any())
                {
                    // Each set is compared with the union of all the others, so every binding info
                    // that shares a generated name is flagged, including the one that generated it
                    // first.
                    if (bindingGeneratedVariables
                            .Where(x => x.Key != bindingInfo1)
                            .SelectMany(x => x.Value)
                            .Intersect(bindingInfo1BindingGeneratedVariables).Any())
                    {
                        bindingInfo1.SetError(DuplicateSameSourceErrorMessage(), nameof(VariableBindingInfo.Increment));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the new source name, using the parent's name for a child element. When that
        /// name is unknown and the original source is a symbol variable, nothing more is checked.
        /// When it is unknown otherwise, a copy of the original source is created under the name
        /// without its folder part, registered with the context, and recorded for this binding.
        /// When it is known and was generated for any binding, it is recorded for this one too. A
        /// missing child is an error; a type mismatch is only a warning.
        /// </summary>
        private void ValidateNewBindingSource(VariableBindingInfoHelper tempItem, Variable orgBindSource, ref IDictionary<string, Variable> availableVariables, ref IDictionary<VariableBindingInfo, HashSet<string>> bindingGeneratedVariables)
        {
            var isChild = IsChildElement(tempItem.NewBindingSourceVarFullName, out var varParentFullName);
            //  varName is parent if isChild is true
            //      then varName = the full name target.RunStatusText.
            //      Otherwise varName itself (This always should be symbol var because if it is not a child element then target of binding source [var1] is not defined
            //          which should be the case for symbol variables)
            var varName = isChild ? varParentFullName : tempItem.NewBindingSourceVarFullName;

            if (!availableVariables.TryGetValue(varName, out var newBindSource))
            {
                // binding source (eg source=[var2]) is not defined, but we do have varName = target.RunStatusText
                if (orgBindSource.IsSymbolVariable) return;

                // create new binding source var
                newBindSource = Context.CreateCopy(orgBindSource, GetVariableNameFromFullName(varName)) ??
                                throw new InvalidOperationException("Copy cannot be null");
                // First throws when no source variable has the full name of the target's root.
                Variable originalSourceVariable = Context.SourceVariables.First(x => GetVariableFullName(x) == GetVariableFullName(GetSelfOrRootParent(tempItem.Target)));
                // Adding the new source to availableVariables lets later helper items reuse it
                // rather than creating it again.
                Context.AddBindingGeneratedVariable(originalSourceVariable, newBindSource);
                availableVariables.Add(GetVariableFullName(newBindSource), newBindSource);
                bindingGeneratedVariables[tempItem.BindingInfo].Add(GetVariableFullName(newBindSource));
            }
            // if the variable [var2] exists, but Var2 is binding dynamically generated variable, mark it as targetted
            else if (bindingGeneratedVariables.Values.SelectMany(x => x).ToHashedSet().Contains(varName))
            {
                bindingGeneratedVariables[tempItem.BindingInfo].Add(varName);
            }

            // get child element matching with target variable and validate this child element for matching type
            var navChild = isChild ? GetMatchingChild(newBindSource, tempItem.NewBindingSourceVarFullName) : newBindSource;
            if (navChild == null)
            {
                tempItem.BindingInfo.SetError(DuplicateChildNotFoundErrorMessage(), nameof(VariableBindingInfo.Increment));
            }
            else if (HasDataTypeMismatch(navChild, tempItem.TargetCopy))
            {
                Context.ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning, DuplicateTypeMismatchErrorMessage(tempItem)));
            }
        }

        /// <summary>
        /// Takes the variable name from the increment text. For a child element, the parent must be
        /// available and must contain a child with that full name; otherwise the whole name must be
        /// available. Any miss adds a warning, not an error, and returns false so
        /// ValidateNewBindingSource is skipped for that item.
        /// </summary>
        private bool ValidateOriginalBindingSource(IDictionary<string, Variable> availableVariables, VariableBindingInfoHelper tempItem, out Variable orgBindSource)
        {
            // binding source element [var0] or Var1[0].RunStatusText or System.AppTime etc.
            var varName = GetVariableNameFromBindingText(tempItem.BindingInfo.Increment.Text);
            orgBindSource = null;
            if (IsChildElement(varName, out var varParentFullName))
            {
                // we try to get then parent here (Var1) instead of Var1[0].RunStatusText
                if (!availableVariables.TryGetValue(varParentFullName, out orgBindSource))
                {
                    Context.ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning, DuplicateUndefinedErrorMessage(tempItem)));
                    return false;
                }

                if (GetMatchingChild(orgBindSource, varName) == null)
                {
                    Context.ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning, DuplicateUndefinedErrorMessage(tempItem)));
                    return false;
                }
            }
            else if (!availableVariables.TryGetValue(varName, out orgBindSource))
            {
                Context.ErrorItems.Add(new DuplicateErrorItem(DuplicateErrorTypes.Warning, DuplicateUndefinedErrorMessage(tempItem)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// A first segment that is a known folder is skipped, and the parent is the text before the
        /// next '.' or '['. Example: "Folder1.Motor1[0].Speed" with folder Folder1 gives startIdx
        /// 8, '[' at 14, parent "Folder1.Motor1". A bare folder name like "Folder1" gives startIdx
        /// 8, past its length 7, so the method returns false before IndexOfAny can be given an
        /// out-of-range start.
        /// </summary>
        private bool IsChildElement(string variableFullName, out string parentVariableFullName)
        {
            parentVariableFullName = null;
            var varParts = variableFullName.Split('.');
            var varName = varParts.First();
            var startIdx = 0;
            if (Context.AllFolders.ContainsKey(varName))
            {
                startIdx = varName.Length + 1;
            }
            if (startIdx > variableFullName.Length)
            {
                return false;
            }

            var idx = variableFullName.IndexOfAny(new[] { '.', '[' }, startIdx);
            if (idx == -1) return false;

            parentVariableFullName = variableFullName.Substring(0, idx);
            return true;
        }

        /// <summary>
        /// When the folder ID resolves, the folder and variable names are combined; otherwise the
        /// plain name is returned, so a variable in an unknown folder gets its bare name.
        /// </summary>
        private string GetVariableFullName(Variable variable)
        {
            if (variable.FolderId != null && Context.AllFoldersById.TryGetValue(variable.FolderId.Value, out var folder))
            {
                return PropertyExtensions.CombinePropertyNames(new[] { folder.Name, variable.Name });
            }

            return variable.Name;
        }

        /// <summary>
        /// Removes a leading known folder: "Folder1.Var2" gives "Var2", while "Var2.X" is kept
        /// because Var2 is not a folder. A name with no dot is returned unchanged.
        /// </summary>
        private string GetVariableNameFromFullName(string fullName)
        {
            var splitStr = fullName.Split('.');
            if (splitStr.Length > 1)
            {
                var folderName = splitStr[0];
                if (Context.AllFolders.ContainsKey(folderName))
                {
                    return fullName.Substring(folderName.Length + 1);
                }
            }

            return fullName;
        }

        /// <summary>
        /// A null on either side never counts as a mismatch. An array on either side always does,
        /// even when the two data types match.
        /// </summary>
        public bool HasDataTypeMismatch(Variable src, Variable target)
        {
            return src != null && target != null
                               && (src.DataType != target.DataType || src.IsArray || target.IsArray);
        }

        #region Error
        /// <summary>
        /// The new binding text fills the first placeholder and the original increment text the
        /// second.
        /// </summary>
        private static string DuplicateTypeMismatchErrorMessage(VariableBindingInfoHelper temp)
        {
            return string.Format(
                LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "WARNING_DUPLICATE_MISMATCH"),
                temp.NewBindingText, temp.BindingInfo.Increment.Text);
        }

        /// <summary>
        /// The variable's name fills the placeholder of the out-of-range message.
        /// </summary>
        private static string DuplicateDeviceAddressOutOfRangeErrorMessage(string name)
        {
            return string.Format(
                LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "ERROR_DEVICE_ADDRESS_OUT_OF_RANGE"), name);
        }
        /// <summary>
        /// The original increment text fills the placeholder.
        /// </summary>
        private static string DuplicateUndefinedErrorMessage(VariableBindingInfoHelper tempItem)
        {
            return string.Format(
                LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "WARNING_DUPLICATE_UNDEFINED"),
                tempItem.BindingInfo.Increment.Text);
        }

        private static string DuplicateChildNotFoundErrorMessage()
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "ERROR_DUPLICATE_CHILD_NOT_FOUND");
        }

        private static string DuplicateSameSourceErrorMessage()
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "ERROR_DUPLICATE_SAME_NEXT_SOURCE");
        }
        #endregion

        /// <summary>
        /// Forwards selection changes so the header checkbox refreshes, except during the bulk
        /// update made by the IsAllBindingsSelected setter.
        /// </summary>
        private void BindingInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_isAllBindingsChanging)
            {
                return;
            }

            if (e.PropertyName == "IsSelected")
            {
                OnPropertyChanged("IsAllBindingsSelected");
            }
        }
    }
}
