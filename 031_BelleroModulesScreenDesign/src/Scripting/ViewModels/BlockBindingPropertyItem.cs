/*
 * Edits a property whose value can be either a plain string or a binding, and shows both as one
 * text. Reading BindingText builds a cached display string from Value, with DefaultKeyword removed
 * from binding text. Writing it stores the text in the cache and wraps it in a BindingInfo unless
 * the text is empty or listed in NonBindingValues. The cache is dropped whenever a value set
 * completes or Refresh runs, so the next read rebuilds it from the current Value.
 */
using System;
using System.Collections.Generic;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.Intellisense;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockBindingPropertyItem : BlockPropertyItem
    {
        /// <summary>
        /// Null means stale; the BindingText getter rebuilds it lazily from Value.
        /// </summary>
        private CachedValue<string> _bindingTextCache;

        public string BindingText
        { 
            get
            {
                if (_bindingTextCache == null)
                {
                    _bindingTextCache = CreateCache(GetBindingTextToDisplay());
                }
                
                return _bindingTextCache.Value;
            }
            set
            {
                // Null or rejected text is ignored silently and raises no change notification.
                if (value == null || !IsValidValue(value))
                {
                    return;
                }
                
                // Comparing against BindingText may itself fill the cache; unchanged text leaves
                // Value alone.
                if (EqualsOrEmpty(value, BindingText))
                {
                    return;
                }

                try
                {
                    _bindingTextCache = CreateCache(value);
                    // Example with DefaultKeyword "#": "Tag1" becomes a OneWay BindingInfo with
                    // text "#Tag1", while "" stays a plain empty string. A null NonBindingValues
                    // makes the check null != true, so every non-empty text becomes a binding.
                    Value = value.Length != 0 &&  NonBindingValues?.Contains(value) != true ? CreateBindingInfo(value) : value;
                }
                finally
                {
                    // Raised in finally so listeners are told even when assigning Value throws.
                    OnPropertyChanged(nameof(BindingText));
                }
                
            }
        }

        
        /// <summary>
        /// Fixed at construction and copied into every BindingInfo this item creates.
        /// </summary>
        public BindingType BindingType { get;  }

        public string AdditionalProviderName { get; set; }

        public Func<AutoCompletionItem, bool> CustomFilter { get; set; }

        public IList<string> IncludedKeywords { get; set; }

        /// <summary>
        /// Prefixed on write and stripped on display, so the user never types or sees it.
        /// </summary>
        public string DefaultKeyword { get; set; }

        public bool ExcludeProperties { get; }

        /// <summary>
        /// Texts listed here are stored as plain strings instead of bindings.
        /// </summary>
        public IList<string> NonBindingValues { get; set; }


        public BlockBindingPropertyItem(
            PropertyDefinition propertyDefinition, 
            IProperty property, 
            ScriptPropertyMetadata metadata,
            BindingType bindingType,
            bool excludeProperties = false)
            : base(propertyDefinition, property,metadata)
        {
            BindingType = bindingType;
            ExcludeProperties = excludeProperties;
        }

        /// <summary>
        /// Returns null for anything that is not a string; the mode is always OneWay.
        /// </summary>
        private BindingInfo CreateBindingInfo(object value)
        {
            var valueAsString = value as string;
            if (valueAsString == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(DefaultKeyword))
            {
                valueAsString = $"{DefaultKeyword}{valueAsString}";
            }
            
            return new BindingInfo()
            {
                BindingText = valueAsString,
                Mode = BindingMode.OneWay,
                Type = BindingType,
            };
        }

        protected override void OnSetValueCompletedOverride()
        {
            base.OnSetValueCompletedOverride();

            // The stored value may differ from the cached text, so the cache is reset and the view
            // told to read it again.
            _bindingTextCache = null;
            OnPropertyChanged(nameof(BindingText));
        }

        public override void Refresh()
        {
            // Cleared before base.Refresh, so any read during or after it rebuilds from the
            // current Value.
            _bindingTextCache = null;

            base.Refresh();
            OnPropertyChanged(nameof(BindingText));
        }

        private  string GetBindingTextToDisplay()
        {
            var val = Value;
            // BindingValue is tried first, then BindingInfo; a value of neither type falls back to
            // primitive conversion.
            var bindingText = (val as BindingValue)?.BindingText ?? (val as BindingInfo)?.BindingText;
            if (bindingText == null)
            {
                bindingText = PrimitiveValueConverter.ConvertToString(val);
            }
            else if (DefaultKeyword?.Length > 0 && bindingText.StartsWith(DefaultKeyword, StringComparison.Ordinal))
            {
                bindingText = bindingText.Substring(DefaultKeyword.Length);
            }

            return bindingText;
        }
    }
}
