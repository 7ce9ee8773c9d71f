/*
 * Binding to a language-table entry, built from a saved dictionary: "Source" becomes a
 * LanguageTableBindingSource, and "Mode" and "FallbackValue" are read as well. Synchronize takes
 * the integer "Expression" from the source value. When the language service has default text for
 * that key, it runs the bindability check as one-way with no source property, then the converter
 * check, then the type check with String as the source type.
 */
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.ComponentModel;

namespace Bellero.DomainLayer.Models.Binding.LanguageTable
{
    sealed class LanguageTableBinding : Binding, IBinding
    {
        /// <summary>
        /// Static, so every instance shares one empty list.
        /// </summary>
        private static readonly IList<IProperty> children = new List<IProperty>();

        /// <summary>
        /// Kept so Clone can rebuild from the same saved data.
        /// </summary>
        private IDictionary<string, object> dataSource;
        
        /// <summary>
        /// Composite Bindings don't have Inner Properties.
        /// </summary>
        public IEnumerable<IProperty> Children { get; } = children;

        public sealed override string Type { get; } = "LanguageTable";

        public LanguageTableBinding(IDictionary<string, object> data)
        {
            dataSource = data;
            
            data.TryGetValue("Source", out IDictionary<string, object> sourceData);
            Source = new LanguageTableBindingSource(sourceData);
            data.TryGetValue("Mode", out string mode);
            // Only the exact text "TwoWay" gives TwoWay; any other or missing value gives OneWay.
            Mode = Enum.GetName(typeof(BindingMode), BindingMode.TwoWay) == mode ? BindingMode.TwoWay : BindingMode.OneWay;
            data.TryGetValue("FallbackValue", out IPropertyValue fallbackValue);
            FallbackValue = fallbackValue;
        }

        #region Overrides
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public string ElementName => Source?.ElementName;

        /// <summary>
        /// The setter ignores the value; Data always comes from the source.
        /// </summary>
        public object Data { get => Source?.Data; set { return; } }

        public override void Synchronize()
        {
            // Without a live target there is nothing to check.
            if (TargetProperty == null)
            {
                return;
            }

            var source = Source;
            Source?.Synchronize();

            if (source != null && source.SourceValue != null)
            {
                // Example: an "Expression" of "12" gives key 12; text that is not a number makes
                // Convert.ToInt32 throw FormatException.
                var languageKey = Convert.ToInt32(source.SourceValue["Expression"], CultureInfo.InvariantCulture);
                if (TargetService?.LanguageService?.GetLanguageTextFromDefault(languageKey) != null
                    && !ValidatePropertyBindableProperty(TargetProperty, null, BindingMode.OneWay))
                {
                    var sourceType = "String";
                    var targetType = BindingMapper.GetPropertyType(TargetProperty, TargetService);
                    var converterMismatch = CheckConverterMismatch(sourceType, targetType, out var containsErrors);
                    if (!containsErrors)
                    {
                        if (converterMismatch != null)
                        {
                            // When a converter is present, its ToType replaces String as the type
                            // compared with the target.
                            sourceType = converterMismatch;
                        }
                        ValidatePropertyMismatch(sourceType, targetType);
                    }
                }
            }
        }

        public IPropertyValue Clone()
        {
            // The clone starts from the saved data, then CloneProperties overwrites its Source,
            // FallbackValue and ConverterSource with clones of this instance's current ones.
            IBinding Clone = new LanguageTableBinding(dataSource);
            base.CloneProperties(ref Clone);
            return Clone;
        }
        #endregion Overrides
    }
}
