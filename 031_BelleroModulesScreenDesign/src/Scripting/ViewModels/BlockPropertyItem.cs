/*
 * Base view model for one script-block property. Value is read lazily through a cache filled from
 * the underlying IProperty; a write is filtered by ShouldSetValue, cached at once, then sent as a
 * patch on the owning ScriptBlock through the current app context without being awaited. When the
 * patch ends, whether or not it failed, the cache is compared with the property's stored value and
 * dropped with a change notice if they differ, so a rejected or altered write shows what was
 * actually stored. Subclasses hook in through IsValidValue and OnSetValueCompletedOverride.
 */
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    using PrimitiveValueConverter = Domain.Core.Common.PrimitiveValueConverter;

    public class BlockPropertyItem : BindableBase
    {
        /// <summary>
        /// The wrapper lets a null value be cached: a null _value means not yet read, while a
        /// wrapper holding null is a valid cached result.
        /// </summary>
        protected sealed class CachedValue<T>
        {
            public T Value { get; }

            public CachedValue(T value)
            {
                Value = value;
            }
        }

        private bool _isEditable = true;
        private bool _isVisible = true;
        private CachedValue<object> _value;

        public virtual object Value
        {
            get
            {
                if (_value == null)
                {
                    _value = CreateCache(Property.GetValue());
                }

                return _value.Value;
            }
            set
            {
                if (!ShouldSetValue(value))
                {
                    return;
                }

                try
                {
                    // The cache takes the new value before the patch runs, so the UI shows the
                    // edit at once; the notice in finally is raised even if this block throws.
                    _value = CreateCache(value);
                    #pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                    // Not awaited; the completion handling in SetValueAsync later reconciles the
                    // cache with the stored value.
                    SetValueAsync(value);
                    #pragma warning restore CS4014
                }
                finally
                {
                    OnPropertyChanged();
                }
            }
        }

        public bool ShowPropertyName => Metadata?.ShowPropertyName ?? false;
        public double Margin => Metadata?.Margin ?? 0;
        public string Unit => Metadata?.Unit;
        /// <summary>
        /// With no metadata the width is effectively unlimited.
        /// </summary>
        public double MaxWidth => Metadata?.MaxWidth ?? int.MaxValue;
        public double MinWidth => Metadata?.MinWidth ?? 0;
        public bool Wrap => Metadata?.Wrap ?? false;

        public PropertyDefinition PropertyDefinition { get; }
        public IProperty Property { get; }
        public ScriptPropertyMetadata Metadata { get; }
        public BindingTypeCollection SupportedBindingTypes => PropertyDefinition.SupportedBindingSources;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the property's parent object is not a
        /// ScriptBlock.
        /// </summary>
        public ScriptBlock ScriptBlock => (ScriptBlock) Property.ParentPropertyObject;

        public BlockPropertyItem(PropertyDefinition propertyDefinition, IProperty property, ScriptPropertyMetadata metadata)
        {
            PropertyDefinition = propertyDefinition ?? throw new System.ArgumentNullException(nameof(propertyDefinition));
            Property = property ?? throw new System.ArgumentNullException(nameof(property));
            Metadata = metadata;
        }

        private bool ShouldSetValue(object value)
        {
            // Writes are ignored while the block is not added to a section.
            if (!ScriptBlock.IsAddedToSection())
            {
                return false;
            }

            // Compares against the virtual Value getter, so subclasses compare with their
            // converted value; equal or both-empty values issue no patch.
            var shouldSet = !EqualsOrEmpty(value, Value) && IsValidValue(value);
            return shouldSet;
        }

        private async Task SetValueAsync(object value)
        {
            var p = ApplyPatchParams.Create(new PropertyObject[] { ScriptBlock }, Property.FullName, value);

            try
            {
                await AppContextProvider.CurrentContext.ApplyPatchAsync(p);
            }
            finally
            {
                OnSetValueCompletedOverride();
            }
        }

        protected virtual void OnSetValueCompletedOverride()
        {
            var value = Property.GetValue();

            // If the store kept the cached value, nothing is raised; otherwise the cache is
            // dropped so the next read fetches the stored value.
            if (_value != null && Equals(_value.Value, value))
            {
                return;
            }

            _value = null;
            OnPropertyChanged(nameof(Value));
        }

        protected virtual bool IsValidValue(object value)
        {
            return value != null;
        }

        protected static bool EqualsOrEmpty(object value, object currentValue)
        {
            if (Equals(value, currentValue))
            {
                return true;
            }

            // Treats two values as the same when both count as empty to the converter, even though
            // Equals says they differ.
            return PrimitiveValueConverter.IsEmpty(value) && PrimitiveValueConverter.IsEmpty(currentValue);
        }

        public virtual void Refresh()
        {
            _value = null;
            OnPropertyChanged(nameof(Value));
        }

        protected static CachedValue<T> CreateCache<T>(T value) => new CachedValue<T>(value);
    }
}
