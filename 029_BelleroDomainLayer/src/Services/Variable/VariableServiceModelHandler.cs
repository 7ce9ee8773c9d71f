/*
 * Keeps one variable's model in step with its children, its data type and the domain services.
 * Every property change on the variable arrives in OnVariablePropertyChanged, which picks a
 * reaction by property name: rebuilding or removing array children, recomputing device addresses
 * from the top-level parent, passing data sharing down, or publishing binding events. SetDataType
 * is the path for a new type string. It stores the string, resolves it into a basic type, an array
 * type (any string containing "..") or a named user-defined type, and subscribes to that type's
 * change event so renames and structure changes flow back into the variable. Services are looked
 * up from the domain service locator on each access, and Dispose sets a flag that changes how
 * children are torn down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Models.Variable;
using Bellero.ScriptServices;

namespace Bellero.DomainLayer.Services.Variable
{
    internal sealed class VariableServiceModelHandler
    {
        #region Fields

        private readonly IVariableInternal _variable;
        /// <summary>
        /// Set only by Dispose and read by CopyToParentFromChild, so children deleted during
        /// disposal do not copy their settings back into the parent.
        /// </summary>
        private bool _disposing;

        #endregion

        #region Constructors

        public VariableServiceModelHandler(IVariableInternal variable)
        {
            _variable = variable;
            // The weak event manager does not let the variable's PropertyChanged keep this handler
            // alive; all property reactions enter through OnVariablePropertyChanged.
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(_variable, nameof(INotifyPropertyChanged.PropertyChanged), OnVariablePropertyChanged);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Each of these properties resolves again from the locator on every access, so the current
        /// registration is used and nothing is cached here.
        /// </summary>
        private IBindingService BindingService => DomainServiceLocator.Default.Resolve<IBindingService>();
        private IDriverService DriverService => DomainServiceLocator.Default.Resolve<IDriverService>();
        private IEventPublisher EventPublisher => DomainServiceLocator.Default.Resolve<IEventPublisher>();
        private IVariableService VariableService => DomainServiceLocator.Default.Resolve<IVariableService>();
        private IVariableServiceInternal VariableServiceInternal => DomainServiceLocator.Default.Resolve<IVariableServiceInternal>();
        private IVariableTypeService VariableTypeService => DomainServiceLocator.Default.Resolve<IVariableTypeService>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the ArrayEnabled property gets handling here; for any other name nothing runs, not
        /// even setPropertyModel. For ArrayEnabled, value must be a Tuple&lt;bool, string&gt; of
        /// the enabled flag and the dimension text, otherwise the cast throws.
        /// </summary>
        public void SetProperty(string propertyName, object value, Action setPropertyModel)
        {
            if (propertyName == nameof(_variable.ArrayEnabled))
            {
                var tuple = (Tuple<bool, string>) value;
                var arrayEnabled = tuple.Item1;

                var intVault = tuple.Item2;

                if (arrayEnabled)
                {
                    // With no basic type (NONE) no array type is built, but setPropertyModel still
                    // runs below.
                    if (_variable.VariableType != VariableTypes.NONE)
                    {
                        // If this handler already recorded an error-level "Size" error, the size
                        // is recomputed before the array type is built from it.
                        if (_variable.GetExistingErrorsForHandler("Size", this).Any(x => x.Identifier.Level == ErrorLevels.Error))
                        {
                            _variable.UpdateVariableSize();
                        }
                        // Builds an array type from the element type and the dimension text and
                        // makes it the variable's user-defined type.
                        var type = _variable.VariableFactory.CreateIsArrayVariableType(_variable.VariableType, intVault);
                        _variable.UdtType = type;
                    }
                }
                else
                {
                    // Turning arrays off deletes the children and then resets the data type to the
                    // string form of the basic type.
                    ResetVariableChildren();
                    _variable.SetDataType(_variable.VariableType.ToString());
                }
                // The model setter runs last, so it sees the already rebuilt type and children.
                setPropertyModel();
            }
        }

        internal void Dispose()
        {
            // The flag must be set before ResetVariableChildren, or the first array child's
            // settings would be copied back into the parent being disposed.
            _disposing = true;
            ResetVariableChildren();
        }

        internal string GetFullName()
        {
            // Folder path with a trailing dot plus the name, e.g. name "Speed" in folder "Motors"
            // under folder "Plant" gives "Plant.Motors.Speed"; with folder id 0 it is just the
            // name.
            return GetFullName(_variable.FolderId, true) + _variable.Name;
        }

        internal string GetVariableSource(IVariable variable)
        {
            return VariableService.GetVariableSource(variable);
        }

        internal void SetDataType(string dataType, bool createChildItems = false)
        {
            // A null or empty type string is ignored, and the variable keeps its current type.
            if (string.IsNullOrEmpty(dataType))
            {
                return;
            }

            _variable.DataType = dataType;

            // Resolving the type may reset children or attach a new UdtType, and
            // HandleDataTypeChange relies on that state, so the order matters.
            SetVariableType(dataType);

            if (createChildItems)
            {
                HandleDataTypeChange();
            }

            if (_variable.HandleEvents)
            {
                VariableService.GenerateId(_variable.FolderId, _variable);
            }

            // Runs on every accepted change, so the top-level parent's device addresses for
            // children follow the new type and size.
            HandleDeviceAddressForParent();
        }

        internal void SetDriverValue(string value)
        {
            VariableService.SetDriverValue(_variable, value);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A parent whose values live in its children drops its own range and initial value unless
        /// it is a user-defined-type array, and loses its address when the service cannot
        /// auto-allocate one for its driver.
        /// </summary>
        private void ClearNeedlessPropertiesForParent(IVariableInternal variable, IVariableService variableService)
        {
            if (!variable.IsUdtArray)
            {
                variable.InputRange = false;
                variable.Upper = string.Empty;
                variable.Lower = string.Empty;
                variable.SetDefaultInitialValue();
            }

            if (!variableService.CanAutoAllocateDeviceAddressDriver(variable))
            {
                variable.Address = string.Empty;
            }
        }

        /// <summary>
        /// Used when children are removed, so the parent takes over one child's settings. Range,
        /// initial value, length, size and value are copied only when the parent's data type is an
        /// array string (containing ".."). Source, address and retentive setting are copied in
        /// every call that is not cut short by disposal, and a parent that is not internal gets its
        /// base address enabled.
        /// </summary>
        private void CopyToParentFromChild(IVariableInternal parent, IVariable child)
        {
            if (_disposing)
            {
                return;
            }

            if (parent.DataType.Contains(".."))
            {
                parent.InputRange = child.InputRange;
                parent.Upper = child.Upper;
                parent.Lower = child.Lower;
                parent.InitialValue = child.InitialValue;

                parent.InputRange = child.InputRange;
                parent.Upper = child.Upper;
                parent.Lower = child.Lower;
                parent.EnableVariableLength = child.EnableVariableLength;
                parent.Size = child.Size;

                VariableServiceInternal.CopyValueProperty(parent, child);
            }

            parent.Source = child.Source;
            if (!parent.IsInternal)
            {
                parent.BaseAddressEnabled = true;
            }

            parent.Address = child.Address;
            parent.RetentiveEnabled = child.RetentiveEnabled;
        }

        /// <summary>
        /// Builds the dotted folder path by recursing through parent ids until a parent id of 0 or
        /// a folder that cannot be found. E.g. folder "Motors" whose parent is "Plant" (parent id
        /// 0) gives "Plant.Motors", or "Plant.Motors." with appendDot. An id that matches no folder
        /// gives an empty name, or "." when appendDot is set and the id is not 0.
        /// </summary>
        private string GetFullName(int folderId, bool appendDot = false)
        {
            string folderName = string.Empty;
            var folder = VariableService.FindFolderById(folderId);

            if (folder != null)
            {
                folderName = folder.Name;
                if (folder.ParentId > 0 && VariableService.FindFolderById(folder.ParentId) != null && !string.IsNullOrEmpty(GetFullName(folder.ParentId)))
                {
                    folderName = GetFullName(folder.ParentId) + '.' + folderName;
                }
            }

            if (appendDot && folderId != 0)
            {
                return folderName + '.';
            }
            return folderName;
        }

        /// <summary>
        /// Walks VariableParent links up to the top-level variable, using the Parent reference
        /// first and a lookup by name as fallback. It returns the variable itself when it has no
        /// parent name or the parent cannot be found, so for a non-null input the result is never
        /// null.
        /// </summary>
        private IVariableInternal GetParentVariable(IVariableInternal variable)
        {
            if (!string.IsNullOrEmpty(variable.VariableParent))
            {
                var parent = variable.Parent as IVariableInternal ?? VariableService.FindByName(variable.VariableParent) as IVariableInternal;
                if (parent != null)
                {
                    return GetParentVariable(parent);
                }
            }

            return variable;
        }

        /// <summary>
        /// Rebuilds the array children when there is no user-defined type or the variable is an
        /// array; the result is true when the dimension text is not empty.
        /// </summary>
        private bool HandleArrayDimensionChange()
        {
            if (_variable.UdtType == null || _variable.IsArray)
            {
                VariableServiceInternal.UpdateIsArrayChildren(_variable);
            }

            return _variable.ArrayDimension != string.Empty;
        }

        private bool HandleArrayEnabledChange()
        {
            // Disabling removes every variable whose VariableParent equals this name, turns the
            // data type back into the element type, takes the size from the first element, clears
            // the type and publishes the removed ids. The children are disposed only after the
            // event.
            if (!_variable.ArrayEnabled)
            {
                var variablesToRemove = new List<IVariable>();
                // The ids are captured before removal because the removal event still needs them
                // after the children are gone.
                var deleteChildrenIds = new List<int>(VariableServiceInternal.Variables.Where(x => string.Equals(x.VariableParent, _variable.Name)).Select(x => x.Id).ToArray());
                var setChildren = deleteChildrenIds.Select(i => VariableServiceInternal.Variables.FirstOrDefault(x => x.Id == i)).OfType<IVariable>();

                foreach (var child in setChildren)
                {
                    variablesToRemove.Add(child);
                    child.PropertyChanged -= new PropertyChangedEventHandler(OnVariablePropertyChanged);
                    VariableServiceInternal.RemoveElement(child);
                }

                if (_variable.UdtType != null)
                {
                    // Child creation is requested so the element type's children are rebuilt for
                    // the plain type.
                    _variable.SetDataType(_variable.UdtType.ElementVariableTypes.ToString(), true);
                }

                if (_variable.ArrayElementsCount > 0)
                {
                    _variable.Size = _variable[0].Size;
                }

                _variable.UdtType = null;

                EventPublisher.Publish(new VariableRemovedEvent(deleteChildrenIds));
                variablesToRemove.ForEach(x => x?.Dispose());
            }
            else if (_variable.UdtType != null)
            {
                if (string.IsNullOrEmpty(_variable.Address))
                {
                    if (_variable.Source != "Internal")
                    {
                        _variable.Source = "Internal";
                    }
                }
                else
                {
                    if (_variable.Source != "Internal")
                    {
                        _variable.BaseAddressEnabled = true;
                    }
                }

                return false;
            }
            return true;
        }

        private void HandleDataSharingChange()
        {
            // Only a parent passes data sharing down; for other variables nothing happens.
            if (_variable.IsParent)
            {
                VariableService.UpdateDataSharingForChildren(_variable);
            }
        }

        /// <summary>
        /// For a user-defined type (basic type NONE) without a UdtType it returns before any event.
        /// Arrays rebuild their array children, while structures update their children by name and
        /// clear the parent's own values; a refresh event follows when events are handled. For a
        /// basic type, arrays rebuild their children and other variables drop their user-defined
        /// children. The binding event at the end is published in every case except that early
        /// return.
        /// </summary>
        private void HandleDataTypeChange()
        {
            if (_variable.VariableType == VariableTypes.NONE)
            {
                if (_variable.UdtType == null)
                {
                    return;
                }

                if (_variable.UdtType != null)
                {
                    if (_variable.IsArray)
                    {
                        VariableServiceInternal.UpdateIsArrayChildren(_variable);
                    }
                    else
                    {
                        VariableServiceInternal.UpdateChildren(_variable, _variable.Name);
                        ClearNeedlessPropertiesForParent(_variable, VariableService);
                    }
                }

                if (_variable.HandleEvents)
                {
                    EventPublisher.Publish(new RefreshVariablesEvent(new List<IVariable>() { _variable }, AddedVariableType.StandardTypeToComplexType));
                }
            }
            else
            {
                if (_variable.IsArray)
                {
                    VariableServiceInternal.UpdateIsArrayChildren(_variable);
                }
                else
                {
                    // A ScreenletParameters type keeps its children and its type even though the
                    // variable now has a basic type.
                    if (_variable.UdtType != null && _variable.UdtType.VarTypeName != UdtTypes.ScreenletParameters) 
                    {
                        VariableServiceInternal.DeleteChildren(_variable);
                        _variable.UdtType = null;
                    }
                }
            }

            EventPublisher?.Publish(new VariableDataTypeModifiedBindingEvent(_variable.Id));
        }

        /// <summary>
        /// Only when the top-level parent has base addressing explicitly set to true and is not
        /// internal, the device named by its source is looked up and the child addresses are
        /// recomputed; an unset value does nothing.
        /// </summary>
        private void HandleDeviceAddressForParent()
        {
            var parent = GetParentVariable(_variable);
            if (parent != null)
            {
                if (parent.BaseAddressEnabled.HasValue)
                {
                    if (parent.BaseAddressEnabled.Value && !parent.IsInternal)
                    {
                        IEquipment device = DriverService.GetEquipmentBasedOnName(parent.Source);
                        VariableServiceInternal.UpdateDeviceAddressForChildren(parent, device);
                    }
                }
            }
        }

        private void HandleDeviceAddressOnBaseAddressEnable()
        {
            // Base address changes matter here only for BYTE or WORD arrays.
            if (_variable.ArrayEnabled)
            {
                if (_variable.VariableType == VariableTypes.BYTE || _variable.VariableType == VariableTypes.WORD)
                {
                    HandleDeviceAddressForParent();
                }
            }
        }

        private void OnVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (VariableService != null)
            {
                // Any property change marks the variable service as modified before the
                // name-specific handling.
                VariableService.IsModified = true;
            }

            switch (e.PropertyName)
            {
                case nameof(IVariable.Name):
                    // The binding event with the full name is sent only once the variable has a
                    // non-zero id.
                    if (_variable.Id != 0)
                    {
                        EventPublisher?.Publish(new VariableModifiedBindingEvent(_variable.FullName, _variable.Id));
                    }

                    break;

                case nameof(IVariable.ArrayDimension):
                    // Array changes are handled only when HandleEvents is set; the BaseAddress,
                    // Size and DataSharing cases react regardless.
                    if (_variable.HandleEvents)
                    {
                        HandleArrayDimensionChange();
                        HandleDeviceAddressForParent();
                        HandleDataSharingChange();

                        if (_variable.IsArray)
                        {
                            ClearNeedlessPropertiesForParent(_variable, VariableService);
                        }
                    }

                    break;

                case nameof(IVariable.ArrayEnabled):
                    if (_variable.HandleEvents)
                    {
                        HandleArrayEnabledChange();
                        HandleDataSharingChange();
                    }

                    break;

                // Matched as a literal string rather than through nameof like the other cases.
                case "BaseAddress":
                    HandleDeviceAddressOnBaseAddressEnable();
                    break;

                case nameof(IVariable.Size):
                    HandleDeviceAddressForParent();
                    break;

                case nameof(IVariable.DataSharing):
                    HandleDataSharingChange();
                    break;
            }
        }

        /// <summary>
        /// For an array, the first child's settings are copied back before the children are
        /// deleted. Dropping the type reference and unsubscribing stops later changes to that type
        /// from reaching this variable.
        /// </summary>
        private void ResetVariableChildren()
        {
            if (_variable.Children != null && _variable.Children.Any())
            {
                if (_variable.IsArray)
                {
                    CopyToParentFromChild(_variable, _variable.Children.First());
                }

                VariableServiceInternal.DeleteChildren(_variable);
            }

            if (_variable.UdtType != null)
            {
                VariableServiceInternal?.RemoveReference(_variable);
                _variable.UdtType.VariableTypeChanged -= VariableTypeChanged;
                _variable.UdtType = null;
            }
        }

        private void SetVariableType(string value)
        {
            // An array string is split into element type and dimension; the basic type is set and
            // a matching array type is built and attached. An unknown element type changes
            // nothing.
            if (value.Contains(".."))
            {
                var variableType = VariableHelper.GetVariableTypeFromIsArrayString(value);
                var vault = VariableHelper.GetDimensionFromIsArrayString(value);

                if (variableType != VariableTypes.NONE)
                {
                    _variable.VariableType = variableType;
                    SetVariableType(_variable.VariableFactory.CreateIsArrayVariableType(variableType, vault));
                }
            }
            else
            {
                var variableType = VariableHelper.GetVariableType(value);

                _variable.VariableType = variableType;

                if (variableType != VariableTypes.NONE)
                {
                    // A plain basic type never has user-defined children, so any existing ones are
                    // removed.
                    ResetVariableChildren();
                }
                else
                {
                    // A type name equal to the current UdtType name (culture-sensitive,
                    // case-sensitive) leaves the existing children alone; any other name resets
                    // them and looks the type up.
                    if (_variable.UdtType == null || (_variable.UdtType != null && !_variable.UdtType.Name.Equals(value, StringComparison.CurrentCulture)))
                    {
                        ResetVariableChildren();
                        // If no type has that name, the overload below returns at once and UdtType
                        // stays null after the reset.
                        SetVariableType(VariableTypeService?.GetVariableTypeByName(value));
                    }
                }
            }
        }

        private void SetVariableType(IVariableType variableType)
        {
            if (variableType == null)
            {
                return;
            }

            _variable.UdtType = variableType;
            VariableServiceInternal.AddReference(_variable, variableType);
            // Removing before adding leaves exactly one subscription from this handler, even when
            // the same type is attached twice.
            _variable.UdtType.VariableTypeChanged -= VariableTypeChanged;
            _variable.UdtType.VariableTypeChanged += VariableTypeChanged;
        }

        /// <summary>
        /// A rename of the type is passed on as a variable name update. Any other type change, when
        /// events are handled, rebuilds the variable from the type and records the type name under
        /// "DataType" in Properties.
        /// </summary>
        private void VariableTypeChanged(object sender, EventArgs e)
        {
            var udt = sender as IVariableType;
            if (udt == null)
            {
                return;
            }

            if (e is DataModelNameChangedEventArgs args)
            {
                VariableServiceInternal.UpdateVariableName(_variable, args.OldValue, args.NewValue);
            }
            else
            {
                if (_variable.HandleEvents)
                {
                    VariableServiceInternal.UpdateVariableTypeChange(_variable);
                    if (_variable.Properties != null)
                    {
                        _variable.Properties["DataType"] = udt.Name;
                    }
                }
            }
        }
        /// <summary>
        /// Walks from the folder up through its parents and returns false as soon as one folder on
        /// the path has an invalid name; id 0 counts as valid and ends the walk.
        /// </summary>
        public bool CheckFolderValid(int folderId)
        {
            var isValid = true;

            if (folderId != 0)
            {
                var containingFolder = VariableService.FindFolderById(folderId);
                if (!containingFolder.IsValidName)
                {
                    return false;
                }
                isValid = CheckFolderValid(containingFolder.ParentId);
            }
            return isValid;
        }
        internal void ChangeActualCount(int change)
        {
            ((IVariableServiceInternal)VariableService).ChangeActualCount(change);
        }
        public IBinding CreateBinding(string bindingValueType, IDictionary<string, object> getSaveDictionary)
        {
            return BindingService.Create(bindingValueType, getSaveDictionary);
        }

        public IVariableFolder FindFolderById(int folderId)
        {
            return VariableService.FindFolderById(folderId);
        }
        #endregion
        #region new 
        internal void CopyValue(IVariable target, IVariable source)
        {
            VariableServiceInternal.CopyValueProperty(target, source);
        }
        internal void UpdateVariableSize()
        {
            VariableService.UpdateVariableSize(_variable);
        }
        #endregion
    }
}
