using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>An editor of a property with one number: it commits only a number (or, where it allows one, an empty value) or a binding.</summary>
    public class NumericSingleValuePropertyEditorItem : SingleValuePropertyEditorItem
    {
        public NumericSingleValuePropertyEditorItem(PropertyEditorItemContext editorContext, bool allowEmptyValue = false)
            : base(editorContext)
        {
            AllowEmptyValue = allowEmptyValue;
        }

        /// <summary>Whether an empty entry is a value the property takes.</summary>
        public bool AllowEmptyValue { get; }

        protected override bool IsValidValue(object value)
        {
            if (value == null || (value is string text && text.Length == 0))
            {
                return AllowEmptyValue;
            }

            return value is BindingValue || PrimitiveValueConverter.TryConvert(value, out double _);
        }
    }
}
