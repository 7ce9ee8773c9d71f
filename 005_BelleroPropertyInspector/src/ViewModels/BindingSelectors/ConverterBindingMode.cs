/*
 * Pairs a BindingMode value with a display label, looked up in the localized resources under the
 * property inspector prefix plus the enum's description attribute. The label is computed once, in
 * the constructor.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using System.Windows.Data;
using WPFLocalizeExtension.Extensions;
using BindingMode = Bellero.DomainLayer.Interface.BindingMode;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    public class ConverterBindingMode
    {
        public ConverterBindingMode(BindingMode binding)
        {
            Value = binding;
            DisplayName = GetDisplayName();
        }

        public BindingMode Value { get; set; }
        public string DisplayName { get; set; }

        private string GetDisplayName()
        {
            string key = EnumHelper.GetEnumDescriptionAttributeValue(Value);
            string result = LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + key, null, null);
            // A null lookup means no resource exists for that key, so the enum member name is
            // shown instead.
            if (result == null)
            {
                result = Value.ToString();
            }
            return result;
        }
    }
}
