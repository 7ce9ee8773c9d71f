using System.Collections.Generic;
using System.Linq;
using Bellero.Core;
using Bellero.Core.TabManagement;
using Bellero.Shared.Extensions;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
	/// <summary>
	/// Represents the <see cref="SymbolItem"/> as folder or variable object that can be shown in the grid.
	/// </summary>
	/// <seealso cref="Bellero.Core.TabManagement.HierarchicalGridViewItem"/>
	public sealed class SymbolItem : HierarchicalGridViewItem<PropertyObject>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolItem"/> class.
		/// </summary>
		/// <param name="model">The data model.</param>
		public SymbolItem(PropertyObject model)
			: base(model)
		{
		}

		/// <summary>
		/// The model is either a folder or a variable, so at most one of these two casts is
		/// non-null. Every exposed property below reads through them and yields null for the other
		/// kind.
		/// </summary>
		private VariableFolder Folder => Model as VariableFolder;

		/// <summary>
		/// For a folder row, the Variable-based properties return null. HasItems then returns true,
		/// so a folder can always be expanded.
		/// </summary>
		private Variable Variable => Model as Variable;

		#region Exposed properties for data binding

		/// <summary>
		/// Gets the folder name.
		/// </summary>
		/// <value>
		/// The folder name.
		/// </value>
		public string FolderName => Folder?.Name ?? Variable?.FolderName;

		/// <summary>
		/// Gets the name of the variable.
		/// </summary>
		/// <value>
		/// The name of the variable.
		/// </value>
		public override string Name => Variable?.Name;

		/// <summary>
		/// Gets the parent id.
		/// </summary>
		/// <value>
		/// The parent id.
		/// </value>
		public override System.Guid? ParentId => Variable?.ParentId;

		/// <summary>
		/// Gets a value indicating whether this instance has items.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has items; otherwise, <c>false</c>.
		/// </value>
		public override bool HasItems => Variable?.IsArray ?? true;

		/// <summary>
		/// Returns <c>true</c> if the <see cref="Variable"/> is not an array and its data type is not string.
		/// </summary>
		public bool IsInputRangeVisible => !(Variable?.IsArray == true) && !string.Equals(Variable?.DataType, nameof(VariableTypes.STRING), System.StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// Gets the initial value.
		/// </summary>
		/// <value>
		/// The initial value.
		/// </value>
		public object InitialValue => Variable?.InitialValue;

		/// <summary>
		/// Gets the scan rate.
		/// </summary>
		/// <value>
		/// The scan rate.
		/// </value>
		public object ScanRate => Variable?.ScanRate;

		/// <summary>
		/// Gets the source of the variable.
		/// </summary>
		/// <value>
		/// The source of the variable.
		/// </value>
		public object Source
		{
			get
			{
				var source = Variable?.Source;
				// A binding source is shown as its binding text without the equipment name. Any
				// other source value is passed through unchanged.
				return source is BindingValue bindingValue ? BindingHelper.TrimEquipmentNameFromBinding(bindingValue.BindingText) : source;
			}
		}

		/// <summary>
		/// Gets the no of elements.
		/// </summary>
		/// <value>
		/// The no of elements.
		/// </value>
		public int? NoOfElements => Variable?.NoOfElements;

		/// <summary>
		/// Gets the data type.
		/// </summary>
		/// <value>
		/// The data type.
		/// </value>
		public string DataType
		{
			get
			{
				// The array dimension goes into the type name, so an array row shows its element
				// type together with its dimension.
				var dataType = (Variable != null) ? VariableUiHelper.GetArrayDataTypeName(Variable.DataType, Variable?.Dimension) : null;
				return dataType;
			}
		}

		/// <summary>
		/// Gets the data sharing.
		/// </summary>
		/// <value>
		/// The data sharing.
		/// </value>
		public string DataSharing => VariableUiHelper.GetLocalizedEnumText(VariableTypeProvider.DataSharingTypes, Variable?.DataSharing);

		/// <summary>
		/// Gets the device address.
		/// </summary>
		/// <value>
		/// The device address.
		/// </value>
		public string DeviceAddress => Variable?.DeviceAddress;

		#endregion Exposed properties for data binding

		/// <summary>
		/// Updates the <see cref="Model" /> and propagate the changes to <see cref="HierarchicalGridViewItem.Children" />.
		/// </summary>
		/// <param name="model">The model.</param>
		protected override void UpdateModelOverride(PropertyObject model)
		{
			// The row exposes derived values rather than storing them, so each bound column must
			// be told to read again after the model changes. A property left out of this list
			// keeps showing its old value. Name, FolderName and HasItems are not raised here.
			OnPropertyChanged(nameof(NoOfElements));
			OnPropertyChanged(nameof(InitialValue));
			OnPropertyChanged(nameof(ScanRate));
			OnPropertyChanged(nameof(Source));
			OnPropertyChanged(nameof(DataSharing));
			OnPropertyChanged(nameof(DataType));
			OnPropertyChanged(nameof(DeviceAddress));
		}

		/// <summary>
		/// Returns <c>true</c> whether the given property should be shown in <b>Name Box</b>,
		/// depending on the state of the model.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>
		///   <c>True</c> if the property should be visible; otherwise, <c>false</c>.
		/// </returns>
		protected override bool CanShowProperty(string propertyName)
		{
			// A folder exposes no properties in the details panel. Every property check from here
			// on may assume a variable.
			if (!(Model is Variable variable))
			{
				return false;
			}

			// A name that is not listed here falls through to the default and is shown. Array
			// variables hide the scalar-only entries: size, input range, min and max, value and
			// initial value. Min and max appear only when InputRange is set on a numeric type.
			var canShow = propertyName switch
			{
				nameof(Variable.IsArray) => !variable.ParentId.HasValue,
				nameof(Variable.Dimension) => variable.IsArray,
				nameof(Variable.Size) => !variable.IsArray && variable.DataType == VariableTypes.STRING.ToString(),
				nameof(Variable.InputRange) => !variable.IsArray && IsNumericType(variable.DataType),
				nameof(Variable.Min) => variable is { IsArray: false, InputRange: true } && IsNumericType(variable.DataType),
				nameof(Variable.Max) => variable is { IsArray: false, InputRange: true } && IsNumericType(variable.DataType),
				nameof(Variable.Value) => !variable.IsArray,
				nameof(Variable.InitialValue) => !variable.IsArray,
				_ => true,
			};

			return canShow;
		}

		/// <summary>
		/// Returns <c>true</c> whether the given property can be edited in <b>Name Box</b>, else <c>false</c>.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>
		///   <c>True</c> if the property is editable; otherwise, <c>false</c>.
		/// </returns>
		protected override bool CanEditProperty(string propertyName) => false;

		private static bool IsNumericType(string dataType)
		{
			// Numeric means the parsed enum lies from Byte through LReal, both ends included. This
			// rests on the declaration order of VariableTypes, so inserting a member into that
			// range changes the result. A type name that does not parse counts as not numeric.
			return dataType.TryParseToEnum<VariableTypes>(out var enumValue) && enumValue >= VariableTypes.BYTE && enumValue <= VariableTypes.LREAL;
		}

		/// <summary>
		/// Gets error level of specified property name.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>
		/// The <see cref="ErrorLevel" /> of specified property name.
		/// </returns>
		public override ErrorLevel GetPropertyErrorLevel(string propertyName)
		{
			// A null name is passed on as null rather than mapped, so the base call still gets its
			// whole-item request. Without this check the switch would run on null.
			var propName = propertyName == null ? null : GetErrorPropertyName(propertyName);
			return base.GetPropertyErrorLevel(propName);
		}

		/// <summary>
		/// Gets the list of errors for the given property name.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>
		/// The list of errors <see cref="ValidationModel" />.
		/// </returns>
		protected override IEnumerable<ValidationModel> GetErrorsOverride(string propertyName)
		{
			var propName = GetErrorPropertyName(propertyName);
			return base.GetErrorsOverride(propName);
		}

		// Status for Folder is on FolderName.
		// Status for Variable is on Name.
		private string GetErrorPropertyName(string propertyName)
		{
			var propName = propertyName;

			if (Model is VariableFolder)
			{
				// A folder keeps its validation status on the model's Name, but the grid shows a
				// folder's name in the FolderName column. The two names are therefore swapped both
				// ways, so FolderName reads the Name errors and the folder's Name column reads
				// nothing of its own. Any other name passes through unchanged.
				propName = propertyName switch
				{
					nameof(FolderName) => nameof(PropertyObject.Name),
					nameof(PropertyObject.Name) => nameof(FolderName),
					_ => propertyName,
				};
			}

			return propName;
		}
	}
}
