/*
 * Presents a LocalVariable as a row of a hierarchical grid, reading and writing most of its fields
 * through the base class's name-keyed GetValue and SetValue helpers. CanShowProperty and
 * CanEditProperty override per-property hooks that hide or lock fields depending on whether the
 * variable is an array, an array element (it has a ParentId) or a numeric primitive. NoOfElements
 * has no setter and is answered by GetValueOverride, so UpdateModelOverride raises its change
 * notice whenever a model is applied.
 */
using System;

using Bellero.Core.TabManagement;
using Bellero.Shared.Extensions;

using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign.Models
{
    internal sealed class LocalVariableItem : HierarchicalGridViewItem<LocalVariable>
    {

        public LocalVariableItem(LocalVariable model)
            : base(model)
        {

        }

        /// <summary>
        /// A row whose model has a ParentId is nested under another row, and array variables report
        /// HasItems so their elements can appear beneath them.
        /// </summary>
        public override Guid? ParentId => Model.ParentId;

        public override bool HasItems => Model.IsArray;

        /// <summary>
        /// GetValueOverride below handles this name, returning null for primitive types and the
        /// model's NoOfElements otherwise.
        /// </summary>
        public int? NoOfElements => GetValueOrDefault<int?>(default(int?));

        public string DataType
        {
            get => GetValueOrDefault(string.Empty);
            set => SetValue(value);
        }

        public int? Size
        {
            get => GetValueOrDefault<int?>();
            set => SetValue(value);
        }

        public bool IsArray
        {
            get => GetValueOrDefault<bool>();
            set => SetValue(value);
        }

        public string Dimension
        {
            get => GetValueOrDefault<string>();
            set => SetValue(value);
        }

        public object InitialValue
        {
            get => GetValue();
            set => SetValue(value);
        }

        public bool InputRange
        {
            get => GetValueOrDefault<bool>();
            set => SetValue(value);
        }

        public object Min
        {
            get => GetValue();
            set => SetValue(value);
        }

        public object Max
        {
            get => GetValue();
            set => SetValue(value);
        }

        public object Value
        {
            get => GetValue();
            set => SetValue(value);
        }

        public string Comments
        {
            get => GetValueOrDefault<string>();
            set => SetValue(value);
        }



        /// <summary>
        /// NoOfElements has no setter that could raise a notice, so it is announced here after each
        /// model update.
        /// </summary>
        protected override void UpdateModelOverride(LocalVariable model)
        {
            OnPropertyChanged(nameof(NoOfElements));
        }

        protected override bool CanShowProperty(string propertyName)
        {
            switch (propertyName)
            {
                // Only top-level variables, those without a ParentId, offer the array switch.
                case nameof(IsArray):
                    return !Model.ParentId.HasValue;

                case nameof(Dimension):
                    return Model.IsArray;

                // For example, a non-array primitive whose DataType is "LREAL" shows InputRange,
                // while an array of LREAL does not.
                case nameof(InputRange):
                    return Model != null
                        && !Model.IsArray
                        && Model.IsPrimitiveType
                        && IsNumericType(Model.DataType);

                // Min and Max additionally require InputRange to be true, so switching InputRange
                // off hides them.
                case nameof(Min):
                case nameof(Max):
                    return Model != null
                        && !Model.IsArray
                        && Model.InputRange == true
                        && IsNumericType(Model.DataType);

                case nameof(Value):
                case nameof(InitialValue):
                    return !Model.IsArray;

                default:
                    return true;
            }
        }

        protected override object GetValueOverride(string propertyFullName)
        {
            if (propertyFullName == nameof(NoOfElements))
            {
                // A primitive variable reports no element count, even if the model holds one.
                return Model.IsPrimitiveType ? null : Model.NoOfElements;
            }

            return base.GetValueOverride(propertyFullName);
        }

        protected override bool CanEditProperty(string propertyName)
        {
            switch (propertyName)
            {
                // Names of nested rows, those with a ParentId, stay read-only.
                case nameof(Name):
                    return !Model.ParentId.HasValue;

                // Size is editable only for STRING variables whose EnableVariableLength is off.
                case nameof(Size):
                    return Model != null
                        && !Model.EnableVariableLength
                        && Model.DataType == VariableTypes.STRING.ToString();

                default:
                    return base.CanEditProperty(propertyName);
            }
        }

        private static bool IsNumericType(string dataType)
        {
            VariableTypes type = default(VariableTypes);
            // A DataType that does not parse to a VariableTypes name counts as non-numeric.
            if (!dataType.TryParseToEnum(out type))
            {
                return false;
            }

            // Numeric means either of two enum spans, BYTE through LREAL or the sized integers SINT
            // through ULINT, so this depends on the declaration order of VariableTypes; a new
            // member placed inside either span becomes numeric too.
            return (type >= VariableTypes.BYTE && type <= VariableTypes.LREAL)
                || (type >= VariableTypes.SINT && type <= VariableTypes.ULINT);
        }
    }
}
