/*
 * Decides, for a variable shown in a property inspector, which related property rows are visible
 * and which accept input. Execute takes the variable behind the determining property and fetches
 * it again from the variable service by its full name. It then runs, for each impacted property,
 * the rule registered under that property's name. The rules read fields of the variable such as
 * Source, DataType, UdtType and its parent state. Several also ask the target service whether the
 * variable's folder is a symbol folder, or read the target's OPC setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.CommonControls;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableConditionExecutor : IConditionExecutor
    {
        /// <summary>
        /// Kind of condition handed to the constructor and kept in conditionType.
        /// </summary>
        public enum VariableConditionTypes
        {
            VariableType,
            OverwriteInputRange,
            BaseAddress,
            Source,
            DeviceAddress,
            InputRange,
            DataSharing,
            RetentiveEnabled,
        }

        private VariableConditionTypes conditionType;
        /// <summary>
        /// Used for folder lookups, the device-address check and target properties. Both services
        /// are resolved once, in the constructor.
        /// </summary>
        private readonly ITargetService targetService;

        private readonly IVariableService variableService;

        /// <summary>
        /// Maps a property name to the rule that sets its visibility or editability. A property
        /// whose name has no entry here is left untouched by Execute.
        /// </summary>
        private readonly Dictionary<string, Action<IVariable, AbstractPropertyViewModel>> _variablePropertyConditionHandler = new Dictionary<string, Action<IVariable, AbstractPropertyViewModel>>();

        public VariableConditionExecutor(VariableConditionTypes conditionType)
        {
            // If the "IocContainer" resource is not an IUnityContainer, the null-conditional calls
            // leave both services null. Execute then finds no variable and changes nothing.
            IUnityContainer iocContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            variableService = iocContainer?.Resolve<IVariableService>();
            targetService = iocContainer?.Resolve<ITargetService>();
            this.conditionType = conditionType;
            // Execute depends on the rule table being filled here. Dictionary.Add throws on a
            // duplicate key, so each property name can be registered only once.
            LoadConditionDictionaries();
        }

        private void LoadConditionDictionaries()
        {
            // Keys must equal AbstractPropertyViewModel.Name exactly, because the dictionary uses
            // the default case-sensitive string comparer. InitialValue and "Value" share one rule.
            _variablePropertyConditionHandler.Add(VariablePropertyNames.BaseAddress, BaseAddressCondiiton);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.DataSharing, SetPropertyVisibilityForDataSharing);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.DataTypeName, EnableDataTypeCondition);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.DeviceAddress, SetPropertyVisibilityForDeviceAddress);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.EnableVariableLength, EnableVarbileLengthCondition);
            _variablePropertyConditionHandler.Add("Input Range", InputRange);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.Size, NumberOfBytesCondition);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.StringEncode, SetPropertyVisibilityForStringEncode);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.RetentiveEnabled, RetentiveEnabledCondition);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.Source, SourceEnableCondition);
            _variablePropertyConditionHandler.Add(VariablePropertyNames.InitialValue, CheckParentPropertyEnable);
            _variablePropertyConditionHandler.Add("Value", CheckParentPropertyEnable);
        }

        /// <summary>
        /// Input is enabled in three cases: a base-address-enabled UDT, a non-UDT child whose base
        /// address is explicitly off, or a non-UDT with no Parent. A symbol folder overrides all
        /// three. A UDT whose BaseAddressEnabled is null reaches the final line and is disabled.
        /// </summary>
        private void SourceEnableCondition(IVariable variable, AbstractPropertyViewModel absProp)
        {
            // if selected variable is in the symbol folder, then can't select the source.
            bool? isSymbol = targetService.VariableService.FindFolderById(variable.FolderId)?.IsSymbolFolder;
            // When no folder is found, isSymbol is null and the variable is treated as outside a
            // symbol folder.
            if (isSymbol != null && isSymbol.Value)
            {
                absProp.IsPropertyInputEnabled = false;
                return;
            }

            if (variable.BaseAddressEnabled != null && variable.UdtType != null && variable.BaseAddressEnabled.Value == true)
            {
                absProp.IsPropertyInputEnabled = true;
                return;
            }

            if (variable.BaseAddressEnabled != null && variable.BaseAddressEnabled.Value == false && variable.VariableParent != null && variable.UdtType == null)
            {
                absProp.IsPropertyInputEnabled = true;
                return;
            }

            // For no parent and non UDT type(string, bytes, etc..), then the property's source will be enabled
            if (variable.Parent == null && variable.UdtType == null)
            {
                absProp.IsPropertyInputEnabled = true;
                return;
            }

            absProp.IsPropertyInputEnabled = false;
        }

        /// <summary>
        /// This fits the Action&lt;IVariable, AbstractPropertyViewModel&gt; table entry because a
        /// method-group conversion accepts a parameter of a base interface type. The cast then
        /// recovers the view model.
        /// </summary>
        private void BaseAddressCondiiton(IVariable variable, IConditionParticipant prop)
        {
            AbstractPropertyViewModel absProp = prop as AbstractPropertyViewModel;
            BaseAddressExecuteType(variable, absProp);
        }

        /// <summary>
        /// Shown only for a UDT variable that is a parent, has at least one child and is not a tag
        /// node. A UDT parent with no children is hidden.
        /// </summary>
        private void BaseAddressExecuteType(IVariable variable, AbstractPropertyViewModel absProp)
        {
            if (variable?.UdtType != null)
            {
                // The inner if is this if's whole body. A UDT parent that is a tag node falls
                // through and is hidden.
                if (variable.IsParent && variable.Children?.Any() == true)
                    if (!variable.IsTagNode)
                    {
                        absProp.IsPropertyVisible = true;
                        return;
                    }

                absProp.IsPropertyVisible = false;
                return;
            }

            absProp.IsPropertyVisible = false;
        }

        /// <summary>
        /// A null variable leaves the property as it was. Otherwise the property is shown only for
        /// an Internal leaf variable that is neither a UDT array nor a UDT structure, outside a
        /// symbol folder.
        /// </summary>
        private void CheckParentPropertyEnable(IVariable variable, AbstractPropertyViewModel absProp)
        {
            if (variable == null)
            {
                return;
            }

            bool? isSymbol = targetService.VariableService.FindFolderById(variable.FolderId)?.IsSymbolFolder;
            if (isSymbol != null && isSymbol.Value)
            {
                absProp.IsPropertyVisible = false;
                return;
            }

            absProp.IsPropertyVisible = !variable.IsParent && !variable.IsUdtArray && !variable.IsUdtStructure && variable.Source == "Internal";
        }

        private void EnableDataTypeCondition(IVariable variable, AbstractPropertyViewModel absProp)
        {
            // Here VariableService is null-checked. A missing service therefore counts as not a
            // symbol folder, and input then depends only on having no VariableParent and not being
            // an array.
            bool? isSymbol = targetService.VariableService?.FindFolderById(variable.FolderId)?.IsSymbolFolder;
            absProp.IsPropertyInputEnabled = (isSymbol == null || isSymbol.Value != true) && variable.VariableParent == null && !variable.IsArray;
        }

        /// <summary>
        /// Uses the same parameter conversion as BaseAddressCondiiton. A null variable hides the
        /// property.
        /// </summary>
        private void EnableVarbileLengthCondition(IVariable variable, IConditionParticipant prop)
        {
            AbstractPropertyViewModel absProp = prop as AbstractPropertyViewModel;

            if (variable != null)
            {
                // Variable length applies only to Internal String variables.
                if (variable.DataType == VariableTypes.String.ToString() && variable.Source == "Internal")
                {
                    absProp.IsPropertyVisible = true;
                    return;
                }
            }

            absProp.IsPropertyVisible = false;
        }

        /// <summary>
        /// The variable is looked up again through variableService by FullName, so every rule reads
        /// the service's instance. If the target is not an IVariable, fullName stays empty, and the
        /// lookup result alone decides whether any rule runs.
        /// </summary>
        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            IVariable variableTuple = (conditionDeterminer as AbstractPropertyViewModel)?.TargetObject as IVariable;
            string fullName = string.Empty;

            if (variableTuple != null)
            {
                fullName = ((conditionDeterminer as AbstractPropertyViewModel)?.TargetObject as IVariable)?.FullName;
            }

            variableTuple = variableService?.FindByName(fullName);

            if (variableTuple != null)
            {
                // Properties whose name has no registered rule are skipped and keep their current
                // state.
                conditionImpactedProperties?.ForEach((prop) =>
                {
                    AbstractPropertyViewModel absProp = prop as AbstractPropertyViewModel;
                    if (_variablePropertyConditionHandler.Keys.Contains(absProp.Name))
                    {
                        _variablePropertyConditionHandler[absProp.Name](variableTuple, absProp);
                    }
                });
            }
        }

        /// <summary>
        /// Hidden for UDT, TIME, String and Array data types, and for parents. For example, a
        /// non-parent variable with no UdtType and DataType "TIME" is hidden. One with no UdtType
        /// and a DataType outside those three is shown.
        /// </summary>
        private void InputRange(IVariable variable, AbstractPropertyViewModel absProp)
        {
            if (variable == null)
            {
                return;
            }

            // Time, String, Array, UDT and parent variables have no input range.
            if ((variable?.UdtType != null || variable.DataType == VariableTypes.TIME.ToString() || variable.DataType == VariableTypes.String.ToString() || 
                variable.DataType == VariableTypes.Array.ToString() || variable.IsParent))
            {
                absProp.IsPropertyVisible = false;
                return;
            }

            absProp.IsPropertyVisible = true;
        }

        private void NumberOfBytesCondition(IVariable variable, AbstractPropertyViewModel absProp)
        {
            if (variable == null)
            {
                return;
            }

            // Parents are hidden here, but a String or Array parent is made visible again by
            // the checks below. Input stays disabled in that case.
            if (variable.IsParent)
            {
                absProp.IsPropertyVisible = false;
                absProp.IsPropertyInputEnabled = false;
            }

            // A String element type inside a UDT counts as a String here. DataType is compared
            // against the enum member names.
            if (variable.DataType == VariableTypes.String.ToString() || variable.UdtType?.ElementVariableTypes == VariableTypes.String)
            {
                // Since && binds tighter than ||, this reads (Internal and not variable length) or
                // not Internal. So only an Internal String with EnableVariableLength true is
                // hidden.
                if (variable.Source == "Internal" && !variable.EnableVariableLength || variable.Source != "Internal")
                {
                    absProp.IsPropertyVisible = true;
                    return;
                }
                else
                {
                    absProp.IsPropertyVisible = false;
                    return;
                }
            }

            if (variable.DataType == VariableTypes.Array.ToString() || variable.UdtType?.ElementVariableTypes == VariableTypes.Array)
            {
                // For Array types the byte count is shown only when the source is not Internal.
                absProp.IsPropertyVisible = variable.Source != "Internal";
                return;
            }

            absProp.IsPropertyVisible = false;
        }
        private void RetentiveEnabledCondition(IVariable variable, AbstractPropertyViewModel absProp)
        {
            if (variable == null)
            {
                return;
            }

            // Shown only for an Internal leaf variable that is neither a UDT array nor a UDT
            // structure.
            absProp.IsPropertyVisible = variable.Source == "Internal" && !variable.IsParent && !variable.IsUdtArray && !variable.IsUdtStructure;

            // For a non-Internal variable, input enablement is left at whatever it was before.
            if (variable.Source == "Internal")
            {
                absProp.IsPropertyInputEnabled = true;
            }
        }

        private void SetPropertyVisibilityForDataSharing(IVariable variable, AbstractPropertyViewModel absProp)
        {
            // Sets editability, not visibility. It requires no Parent and a target service. A
            // missing "OPCSettings;EnableOPCSetting" value counts as false through ??, while a
            // present value must be a bool for the cast to succeed.
            absProp.IsPropertyInputEnabled = variable?.Parent == null && targetService != null && (bool)(targetService.Target.Properties["OPCSettings;EnableOPCSetting"] ?? false);
        }

        private void SetPropertyVisibilityForDeviceAddress(IVariable variable, AbstractPropertyViewModel absProp)
        {
            // The whole decision comes from the variable service's CanEnableDeviceAddress.
            absProp.IsPropertyInputEnabled = targetService.VariableService.CanEnableDeviceAddress(variable);
        }

        private void SetPropertyVisibilityForStringEncode(IVariable variable, AbstractPropertyViewModel absProp)
        {
            // String encoding applies only to String variables that do not come from the
            // Internal source.
            absProp.IsPropertyVisible = variable != null && variable.DataType == VariableTypes.String.ToString() && variable.Source != "Internal";
        }
    }
}
