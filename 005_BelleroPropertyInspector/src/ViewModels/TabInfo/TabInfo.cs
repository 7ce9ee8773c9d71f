/*
 * Holds a property inspector tab's general data and raises change notifications for it.
 * DisplayName parses LocalizationKey into a PropertyInspectorTabs value, looks up a localized
 * string under the assembly prefix plus the key, and falls back to the enum's Description
 * attribute or its name. RaiseLocaleChanged re-raises DisplayName so bindings reread it after a
 * language switch.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Constants;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.TabInfo
{
    /// <summary>
    /// Responsible in holding properties tab general info
    /// </summary>
    public class TabInfo : ITabInfo, INotifyPropertyChanged
    {
        #region Template Properties

        public string LocalizationKey { get; set; }

        public string DisplayName
        {
            get
            {
                // Enum.Parse is case-sensitive here and throws when the key is null or no member
                // name, before any lookup is tried.
                PropertyInspectorTabs enm = (PropertyInspectorTabs)Enum.Parse( typeof( PropertyInspectorTabs ) , LocalizationKey );
                var localizedValue = Localization.PropertyInspectorLocalizationAssembly + LocalizationKey;
                // The enum fallback is used only when the localized lookup returns null.
                return LocExtension.GetLocalizedValue<string>( localizedValue ) ?? GetEnumDescription( enm );
            }
        }

        public string ImageSource { get; set; }

        public ObservableCollection<AbstractPropertyViewModel> UIProperties { get; set; }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Derived tab classes raise their own notifications through this method.
        /// </summary>
        protected virtual void OnPropertyChanged( string propertyName )
        {
            PropertyChanged?.Invoke( this , new PropertyChangedEventArgs( propertyName ) );
        }
        #endregion INotifyPropertyChanged Members

        #region Private Methods
        private string GetEnumDescription( Enum value )
        {
            // Reads attributes from the enum field of that name; the first Description found wins,
            // otherwise the member name is returned.
            var fi = value.GetType().GetField( value.ToString() );
            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof( DescriptionAttribute ) , false );
            if( attributes != null && attributes.Length > 0 )
                return attributes[0].Description;
            else
                return value.ToString();
        }
        #endregion Private Methods

        public void RaiseLocaleChanged()
        {
            OnPropertyChanged( "DisplayName" );
        }
    }

}
