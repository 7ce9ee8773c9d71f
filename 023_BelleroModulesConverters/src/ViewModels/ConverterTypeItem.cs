/*
 * Represents one ConverterTypes member as a selectable item that pairs its Name with a localized
 * DisplayName. The text is looked up from the member's description attribute, with Name as the
 * fallback. Equality follows the enum value, except that Custom items compare by Name.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Converters;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using System.ComponentModel;

namespace Bellero.Modules.Converters.ViewModels
{
    public class ConverterTypeItem : IConvertTypeValue, INotifyPropertyChanged
    {
        /// <summary>
        /// Resolved from the IocContainer resource when each item is created; it is null if that
        /// resource is not a Unity container.
        /// </summary>
        ILocalizationFactory localizationFactory = ResourceHelper.GetResource("IocContainer") is IUnityContainer container ? container.Resolve<ILocalizationFactory>() : null;

        public ConverterTypeItem(ConverterTypes type, string name)
        {
            this.ConverterType = type;
            this.Name = name;
            this.DisplayName = GetEnumDisplayText(EnumHelper.GetEnumDescriptionAttributeValue(type));
        }

        public ConverterTypes ConverterType { get; }

        public string DisplayName { get; private set; }

        public string Name { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Re-reads the localized text; PropertyChanged is not raised here.
        /// </summary>
        public void UpdateDisplayText() { DisplayName = GetEnumDisplayText(EnumHelper.GetEnumDescriptionAttributeValue(ConverterType)); }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            var item = obj as ConverterTypeItem;
            if (item == null)
                return false;

            // The test is on the other item's type: when that item is Custom the names decide, so
            // Custom items with different names are unequal. Otherwise equal enum values are
            // enough.
            if (item.ConverterType == ConverterTypes.Custom)
                return Name == item.Name;
            else
                return ConverterType == item.ConverterType;
        }

        /// <summary>
        /// Equal enum values give equal hashes, so it agrees with Equals.
        /// </summary>
        public override int GetHashCode() { return (int)ConverterType; }
        public override string ToString() { return Name; }

        private string GetEnumDisplayText(string key)
        {
            // When the lookup returns null, the item shows its Name, for example "Scale".
            return GetLocalizedDisplayText(key) ??
                    Name;
        }
        private string GetLocalizedDisplayText(string localizationKey)
        {
            return localizationFactory.GetLocalizedValue<string>("Bellero.PropertyInspector.Localization:LocalizedStrings:" + localizationKey);
        }
        public void OnPropertyChanged(PropertyChangedEventArgs e) { PropertyChanged?.Invoke(this, e); }
    }
}
