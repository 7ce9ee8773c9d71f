/*
 * Edits a state condition structure in the property inspector as two integer values and two
 * comparison operators, all read from a StateConditionPropertyEditorItemContext. Each setter
 * routes through SetValue, which updates the context first and then writes the value under the
 * matching full property name. Operators are shown as entries of the static Operators list, so
 * getters map stored integers back to those shared instances. RefreshValue and
 * PreparePropertiesToRefreshOnChange announce which of the four sub-properties need rebinding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels;

public class StateConditionPropertyEditorItem : StructPropertyEditorItem
{
    public StateConditionPropertyEditorItem(PropertyEditorItemContext editorItemContext) : base(editorItemContext)
    {
    }

    private StateConditionPropertyEditorItemContext Context => base.Context.Cast<StateConditionPropertyEditorItemContext>();
    public int? LeftValue
    {
        get => this.Context.LeftValue;
        set
        {
            var context = this.Context;
            this.SetValue(context.LeftValuePropertyFullName, context.LeftValue, value, v => context.LeftValue = v);
        }
    }

    public int? RightValue
    {
        get => this.Context.RightValue;
        set
        {
            var context = this.Context;
            this.SetValue(context.RightValuePropertyFullName, context.RightValue, value, v => context.RightValue = v);
        }
    }
    public EnumValueDefinition LeftOperator
    {
        // Matches the stored integer against each entry's Value: a stored 3 returns the ">" entry,
        // and a null or unmatched value returns null.
        get => Operators.FirstOrDefault(e => Equals(e.Value, this.Context.LeftOperator));
        set
        {
            // A null selection, or one whose Value is not an int, is ignored.
            if (value?.Value is not int newValue) return;

            var context = this.Context;
            this.SetValue(context.LeftOperatorPropertyFullName, context.LeftOperator, newValue, v => context.LeftOperator = v);
        }
    }

    public EnumValueDefinition RightOperator
    {
        get => Operators.FirstOrDefault(e => Equals(e.Value, this.Context.RightOperator));
        set
        {
            if (value?.Value is not int newValue) return;

            var context = this.Context;
            this.SetValue(context.RightOperatorPropertyFullName, context.RightOperator, newValue, v => context.RightOperator = v);
        }
    }

    private void SetValue(string propertyName, int? currentValue, int? newValue, Action<int?> setLocalValue)
    {
        // Null never replaces the current value, and an unchanged value triggers no write.
        if (!newValue.HasValue || Equals(newValue, currentValue)) return;
        
        try
        {
            setLocalValue(newValue);
            this.SetValueAsync(propertyName, newValue);
        }
        finally
        {
            // Runs in finally so a "SetValue" change notification is raised even when the write
            // throws.
            this.OnPropertyChanged("SetValue");
        }
    }

    protected override string GetDisplayNameOverride()
    {
        var localizationProvider = Context.LocalizationProvider ?? LocalizationTextProvider.Default;
        // A null or empty assembly name falls back to the property-inspector resources.
        var localizationAssembly = LocalizationAssembly?.Length > 0 ? LocalizationAssembly : "Bellero.PropertyInspector.Localization";
        // Name must parse as an integer or int.Parse throws FormatException; Name "2" gives
        // "<PI_COND text> (<STATE text> 2)".
        var number = int.Parse(Name, System.Globalization.CultureInfo.InvariantCulture);
        var stateText = localizationProvider.GetLocalizedText(localizationAssembly, "STATE");
        var conditionText = localizationProvider.GetLocalizedText(localizationAssembly, "PI_COND");

        return $"{conditionText} ({stateText} {number})";
    }   
    
    protected override IList<string> PreparePropertiesToRefreshOnChange(PropertyEditorItem sourcePropertyItem)
    {
        var typedPropertyItem = sourcePropertyItem.Cast<StateConditionPropertyEditorItem>();
        var result = base.PreparePropertiesToRefreshOnChange(sourcePropertyItem);
        
        if (this.LeftValue != typedPropertyItem.LeftValue)
        {
            result.Add("LeftValue");
        }
        
        if (this.RightValue != typedPropertyItem.RightValue)
        {
            result.Add("RightValue");
        }

        // Reference comparison works here because both getters return entries from the same static
        // Operators list.
        if (this.LeftOperator != typedPropertyItem.LeftOperator)
        {
            result.Add("LeftOperator");
        }
        
        if (this.RightOperator != typedPropertyItem.RightOperator)
        {
            result.Add("RightOperator");
        }
        
        return result;
    }
    public override void RefreshValue()
    {
        this.OnPropertyChanged("LeftValue");
        this.OnPropertyChanged("RightValue");
        this.OnPropertyChanged("LeftOperator");
        this.OnPropertyChanged("RightOperator");
        
        base.RefreshValue();
    }
    
    /// <summary>
    /// Value 0 has an empty name; values 1 to 6 carry the comparison symbols shown in the editor.
    /// </summary>
    public static IList<EnumValueDefinition> Operators { get; } = Array.AsReadOnly(new[]
    {
        new EnumValueDefinition {Value = 0, Name = ""},
        new EnumValueDefinition {Value = 1, Name = "<"},
        new EnumValueDefinition {Value = 2, Name = "<="},
        new EnumValueDefinition {Value = 3, Name = ">"},
        new EnumValueDefinition {Value = 4, Name = ">="},
        new EnumValueDefinition {Value = 5, Name = "=="},
        new EnumValueDefinition {Value = 6, Name = "!="}
    });
       
}
