/*
 * Wraps a Variable model as a row in a hierarchical grid, exposing its columns as properties read
 * and written through the base GetValue/SetValue helpers. Which columns appear is decided per row
 * by CanShowProperty, from the model's primitive or array state, its Source, its data type and its
 * InputRange flag. CanEditProperty first limits symbol variables to a fixed list of editable
 * names, then applies per-column rules, with the Size rule depending on data type, source and
 * variable-length settings. NoOfElements is overridden in GetValueOverride so primitive variables
 * show no element count.
 */
using System.Collections.Generic;
using Bellero.Core.TabManagement;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
  public sealed class VariableItem : HierarchicalGridViewItem<Variable>
  {
    public VariableItem(Variable model)
      : base(model)
    {
    }

    #region Public Properties

    /// <summary>
    /// The parent id comes straight from the model and places the row under its parent in the
    /// hierarchy.
    /// </summary>
    public override global::System.Guid? ParentId => Model!.ParentId;

    /// <summary>
    /// Only non-primitive variables can expand to show child rows.
    /// </summary>
    public override bool HasItems => !Model!.IsPrimitiveType;


    public bool IsSymbolItem => Model!.IsSymbolVariable;

    public object InitialValue
    {
      get
      {
        return GetValue();
      }
      set
      {
        SetValue(value);
      }
    }

    public string FolderName => Model!.FolderName;
    public object ScanRate { get => GetValue(); set { SetValue(value); } }
    public object Source { get => GetValue(); set { SetValue(value); } }
    public object Value { get => GetValue(); set { SetValue(value); } }
    /// <summary>
    /// Read-only; the value is supplied by GetValueOverride below rather than by a stored property.
    /// </summary>
    public int? NoOfElements => GetValueOrDefault<int?>(default);
    public string DataType { get => GetValueOrDefault<string>(default); set { SetValue(value); } }
    public int? DataSharing { get => GetValueOrDefault<int?>(default); set { SetValue(value); } }
    public string DeviceAddress { get => GetValueOrDefault<string>(default); set { SetValue(value); } }
    public string Dimension { get => GetValueOrDefault<string>(default); set { SetValue(value); } }
    public int? Size { get => GetValueOrDefault<int?>(default); set { SetValue(value); } }
    /// <summary>
    /// Read through the non-nullable bool overload, so the getter never returns null even though
    /// the property type allows it.
    /// </summary>
    public bool? InputRange { get => GetValueOrDefault<bool>(default); set { SetValue(value); } }
    public bool? Retentive { get => GetValueOrDefault<bool>(default); set { SetValue(value); } }

    public bool IsArray { get => GetValueOrDefault<bool>(default); set { SetValue(value); } }
    public object Min { get => GetValue(); set { SetValue(value); } }
    public object Max { get => GetValue(); set { SetValue(value); } }
    public string Comments { get => GetValueOrDefault<string>(default); set { SetValue(value); } }
    
    #endregion

    #region Protected Members

    protected override object GetValueOverride(string propertyFullName)
    {
      // Primitive variables yield null here whatever the model holds; other variables report the
      // model's element count.
      if (propertyFullName == nameof(NoOfElements))
        return Model!.IsPrimitiveType ? default : Model!.NoOfElements;

      return base.GetValueOverride(propertyFullName);
    }

    protected override bool CanShowProperty(string propertyName)
    {
      Variable? model = Model;

      switch (propertyName)
      {
        case nameof(IsArray):
          // IsArray is offered only on top-level rows that are not UDT structures.
          return !model!.ParentId.HasValue && (!Model.IsUdtStructure);

        case nameof(NoOfElements):
          return !model!.IsPrimitiveType;

        case nameof(Dimension):
          return model!.IsArray;

        case nameof(InputRange):
          // InputRange is shown only for primitive types whose data type parses into the numeric
          // range checked by IsNumericType.
          return model!.IsPrimitiveType && IsNumericType(model.DataType);

        case nameof(Min):
          // Min and Max additionally need InputRange to be exactly true, so a null or false
          // InputRange hides them.
          return model! != null && model.IsPrimitiveType && model!.InputRange == true && IsNumericType(model.DataType);

        case nameof(Max):
          return model! != null && model.IsPrimitiveType && model!.InputRange == true && IsNumericType(model.DataType);

        case nameof(Value):
          // Value and InitialValue are hidden when the variable's Source is a BindingValue.
          return model! != null && model.IsPrimitiveType && model.Source is not BindingValue;

        case nameof(InitialValue):
          return model! != null && model.IsPrimitiveType && model.Source is not BindingValue;

        case nameof(Retentive):
          return model!.Source is not BindingValue && model.IsPrimitiveType;

        // Any property not listed above is always visible.
        default:
          break;
      }

      return true;
    }

    /// <summary>
    /// Matched by exact, case-sensitive string comparison against the property name passed to
    /// CanEditProperty.
    /// </summary>
    private readonly static IList<string> EditablePropertiesForSymbol =
      new List<string>() { "Name", "InputRange", "Min", "Max", "Size", "ScanRate", "StringEncode", "DataSharing" };
    protected override bool CanEditProperty(string propertyName)
    {
      Variable? model = this.Model;

      // If symbolic variable then only certain properties can be edited
      if (model!.IsSymbolVariable && !EditablePropertiesForSymbol.Contains(propertyName))
        return false;

      switch (propertyName)
      {
        // Child rows cannot be renamed; only top-level variables can.
        case "Name":
          return !model.ParentId.HasValue;

        case "Size":
          return CanEditSizeColumn();

        case "IsArray":
          // UDT types cannot be toggled between array and scalar.
          return !model.IsUdtType;

        case "Dimension":
          // Dimension is editable only on arrays that are not UDT arrays.
          return model != null && model.IsArray && !model.IsUdtArray;

        default:
          break;
      }

      return base.CanShowProperty(propertyName);
    }

    #endregion

    #region Private Members

    // Editable criteria for VariableItem
    private bool CanEditSizeColumn()
    {
      Variable? model = Model; 

      // Size is never editable for non-primitive variables.
      if (!model!.IsPrimitiveType) return false;

      // For example, a STRING with Source "Internal" and EnableVariableLength true is not
      // editable. Any other STRING source is editable, and so is a WSTRING with any non-Internal
      // source, including a null Source, since null differs from "Internal".
      string? str = model!.Source?.ToString();

      // variable type is string
      if (model!.DataType == "STRING")
      {
        // editable if source is internal and variable length not enabled
        // editable if source is not internal
        if ((str == "Internal" && !model.EnableVariableLength) || str != "Internal")
          return true;
      }

      // editable if variable type is wstring 
      // and the source is not internal
      if (model!.DataType == "WSTRING" && str != "Internal")
        return true;

      // All other data types, numeric ones included, have a fixed size.
      return false;
    }

    /// <summary>
    /// Relies on the declaration order of VariableTypes: the inclusive range SINT..LREAL counts as
    /// numeric, anything outside it does not. Reordering the enum changes this result.
    /// </summary>
    private static bool IsNumericType(string dataType)
    {
      // Strings that do not parse as a VariableTypes name count as non-numeric.
      if (dataType.TryParseToEnum(out VariableTypes type))
      {
        if (type >= VariableTypes.SINT && type <= VariableTypes.LREAL)
          return true;
      }

      return false;
    }
    #endregion
  }
}
