using Domain.Core.Common;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// An editor of a list whose length is the property's number value: the user sets <see cref="Count"/>
    /// between <see cref="Min"/> and <see cref="Max"/>, and the list takes as many elements.
    /// </summary>
    public class NumericListPropertyEditorItem : ListPropertyEditorItem
    {
        public NumericListPropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }

        public virtual int Min => 0;

        public virtual int Max => int.MaxValue;

        /// <summary>The number of elements; null when the selected objects differ.</summary>
        public virtual int? Count
        {
            get => PrimitiveValueConverter.TryConvertToNumber<int>(Value);
            set
            {
                if (value.HasValue && value != Count && IsValidCount(value.Value))
                {
                    Value = value.Value;
                }

                OnPropertyChanged(nameof(Count));
            }
        }

        /// <summary>Whether the list can take <paramref name="newCount"/> elements.</summary>
        protected virtual bool IsValidCount(int newCount) => newCount >= Min && newCount <= Max;
    }
}
