/*
 * One row of the duplicate dialog's tree, wrapping a Variable with its binding targets, increment
 * expression and error state. Rows form a two-level tree through AddChild. A parent's tri-state
 * selection is worked out from its children, and a selection set on a parent is pushed down to
 * each child. When the attached IncrementExpression fires Incremented, the row refreshes its
 * NextValue preview and raises NotifyIncrementChangedEvent. Errors are kept as one message per
 * property and reported through INotifyDataErrorInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.Core;
using Bellero.Core.Controls;
using Bellero.Core.Device;
using Bellero.Core.Localization;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;
using Bellero.UI.Shared.Helpers;
using Bellero.SharedInterfaces.Helper;

namespace Bellero.Modules.Variables.ViewModels;

public class VariableBindingInfo : BindableBase, INotifyDataErrorInfo
{
    /// <summary>
    /// One message per property name; a later SetError for the same name replaces the earlier one.
    /// </summary>
    private readonly Dictionary<string, string> errors = new Dictionary<string, string>();
    private readonly List<VariableBindingInfo> children = new List<VariableBindingInfo>();

    private IncrementExpression increment;

    private bool? isSelected;

    private string nextValue;

    private string nextDeviceAddress;

    private DeviceAddressPropertyEditorItem deviceAddressContext;

    private bool isExpanded;

    /// <summary>
    /// The target and source collections start empty, so they are not null unless a caller replaces
    /// them.
    /// </summary>
    public VariableBindingInfo(Variable model)
    {
        this.Model = model;
        this.TargetVarList = new HashSet<Variable>();
        this.BindingTexts = new HashSet<string>();
        this.UndefinedBindingSources = new List<UndefinedSourceInfo>();
    }

    public Variable Model { get; }

    public VariableBindingInfo ParentBinding { get; private set; }

    public bool? IsSelected
    {
        // A leaf returns its stored value. A parent returns true when all children are true and
        // false when all are false; otherwise it returns null, so children true and false give the
        // indeterminate state.
        get
        {
            if (!this.children.Any())
            {
                return this.isSelected;
            }

            if (this.children.All(b => b.IsSelected == true))
            {
                return true;
            }

            if (this.children.All(b => b.IsSelected == false))
            {
                return false;
            }

            return null;
        }

        set
        {
            // The value is stored and then pushed through each child's setter, so it reaches the
            // whole subtree. The parent is then asked to re-raise IsSelected so its derived
            // tri-state is read again.
            this.SetProperty(ref this.isSelected, value, nameof(this.IsSelected));
            foreach (var item in this.children)
            {
                item.IsSelected = value;
            }

            this.OnPropertyChanged(nameof(this.IsDeviceAddressEnabled));
            this.ParentBinding?.OnPropertyChanged(nameof(this.IsSelected));
        }
    }

    public bool IsDeviceAddressEnabled => this.IsSelected == true && this.CanIncrementDeviceAddress;

    public bool CanIncrementDeviceAddress { get; set; }

    /// <summary>
    /// Comma-joined binding texts with no spaces, or DuplicateVariableName when no binding was
    /// added; a text added twice appears once because the default collection is a set.
    /// </summary>
    public string TargetName
    {
        get
        {
            if (!this.BindingTexts.Any())
            {
                return this.DuplicateVariableName;
            }

            return string.Join(",", this.BindingTexts);
        }
    }

    public object SourceType { get; set; }

    public string SourceBindingText
    {
        // A BindingValue is shown with the equipment name trimmed from its binding text, another
        // object uses ToString, and null stays null.
        get
        {
            if (this.SourceType is not BindingValue bindingValue)
            {
                return this.SourceType?.ToString();
            }

            return BindingHelper.TrimEquipmentNameFromBinding(bindingValue.BindingText);
        }
    }

    public string Value { get; set; }

    public ISet<Variable> TargetVarList { get; set; }

    public ISet<string> BindingTexts { get; set; }

    public DuplicateType VariableDuplicateType { get; set; }

    public string NextValue
    {
        get => this.nextValue;
        set => this.SetProperty(ref this.nextValue, value, nameof(this.NextValue));
    }

    public string NextDeviceAddress
    {
        get => this.nextDeviceAddress;
        set => this.SetProperty(ref this.nextDeviceAddress, value, nameof(this.NextDeviceAddress));
    }

    public IncrementExpression Increment
    {
        get
        {
            return this.increment;
        }

        set
        {
            // The handler is detached from the old expression before the new one is attached, so a
            // replaced expression no longer updates this row; assigning null only detaches.
            if (this.increment != null)
            {
                this.increment.Incremented -= this.Increment_Incremented;
            }

            this.increment = value;

            if (this.increment != null)
            {
                this.increment.Incremented += this.Increment_Incremented;
            }
        }
    }

    /// <summary>
    /// With several errors, this is the first message in the dictionary's enumeration order.
    /// </summary>
    public string ErrorMessage => this.errors.Values.FirstOrDefault();

    public IList<UndefinedSourceInfo> UndefinedBindingSources { get; }

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    public event NotifyIncrementChanged NotifyIncrementChangedEvent;

    public IEnumerable GetErrors(string propertyName)
    {
        // A null or empty name reads the Increment entry, which is also SetError's default key.
        string property = string.IsNullOrEmpty(propertyName) ? nameof(this.Increment) : propertyName;

        if (!this.errors.TryGetValue(property, out string error))
        {
            return Enumerable.Empty<string>();
        }

        IEnumerable<string> result = new[] { error };
        return result;
    }

    public bool HasErrors => this.errors.Count > 0;

    /// <summary>
    /// Setting ParentBinding here lets a child's selection change notify this row.
    /// </summary>
    public void AddChild(VariableBindingInfo child)
    {
        this.children.Add(child);
        child.ParentBinding = this;
    }

    public void AddBindingTarget(Variable target, string bindingText)
    {
        this.TargetVarList.Add(target);
        this.BindingTexts.Add(bindingText);
    }

    public IReadOnlyList<VariableBindingInfo> Children => this.children;

    /// <summary>
    /// Only two levels: 0 for a variable with no parent and 1 otherwise.
    /// </summary>
    public int Level => this.Model.Parent == null ? 0 : 1;

    public bool HasItems => this.children.Any();

    public bool IsExpanded
    {
        get => this.isExpanded;
        set => this.SetProperty(ref this.isExpanded, value, nameof(this.IsExpanded));
    }

    public int BitOffset { get; set; }

    public string DuplicateVariableName { get; set; }

    /// <summary>
    /// Runs on each Incremented event of the attached expression.
    /// </summary>
    private void Increment_Incremented(object sender, EventArgs e)
    {
        this.NextValue = GetNextSources(this.Increment);
        this.OnNotifyIncrementChangedEvent();
    }

    public static string GetNextSources(IncrementExpression increment)
    {
        // With no expression there is no preview, so the result is an empty string.
        if (increment == null)
        {
            return string.Empty;
        }

        // Previews the next three steps; if NextString returns A, B and C, the result is "A, B,
        // C".
        var firstIncrement = increment.NextString(1);
        string secondIncrement = increment.NextString(2);
        string thirdIncrement = increment.NextString(3);

        return string.Join(", ", new[] { firstIncrement, secondIncrement, thirdIncrement });
    }

    /// <summary>
    /// Raises ErrorsChanged for the property, then HasErrors and ErrorMessage, so both binding
    /// validation and plain bindings refresh.
    /// </summary>
    public void SetError(string message, string propName = nameof(Increment))
    {
        this.errors[propName] = message;
        this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propName));
        this.OnPropertyChanged(nameof(this.HasErrors));
        this.OnPropertyChanged(nameof(this.ErrorMessage));
    }

    public void ClearError()
    {
        if (this.HasErrors)
        {
            // The keys are copied before clearing so ErrorsChanged can still be raised for each
            // property that had an error; no events are raised when there were no errors.
            var propertiesToClear = this.errors.Keys.ToList();
            this.errors.Clear();
            propertiesToClear.ForEach(p => this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(p)));
            this.OnPropertyChanged(nameof(this.HasErrors));
            this.OnPropertyChanged(nameof(this.ErrorMessage));
        }
    }

    public DeviceAddressPropertyEditorItem DeviceAddressContext
    {
        get => this.deviceAddressContext;

        set
        {
            // Change notification is raised even when the same value is assigned again.
            this.deviceAddressContext = value;
            this.OnPropertyChanged(nameof(this.DeviceAddressContext));
        }
    }

    public ILocalizationTextProvider LocalizationProvider => this.DeviceAddressContext?.Context.LocalizationProvider;

    protected virtual void OnNotifyIncrementChangedEvent()
    {
        this.NotifyIncrementChangedEvent?.Invoke();
    }

    public Equipment Equipment { get; set; }

    public Driver Driver { get; set; }

    public VariableTypes VariableDataType { get; set; }

    /// <summary>Whether the row steps the source of a binding (a variable or a recipe) rather than a device address.</summary>
    public bool? IsBindingIncrement => this.VariableDuplicateType is DuplicateType.VariableBinding or DuplicateType.Recipe;
}
