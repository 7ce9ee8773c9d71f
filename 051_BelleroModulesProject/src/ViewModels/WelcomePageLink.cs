namespace Bellero.Modules.Project.ViewModels
{
    using System.ComponentModel;
    using System.Windows;

    using WPFLocalizeExtension.Extensions;

    using Bellero.Infrastructure.Constants;
    using Localization = Bellero.Infrastructure.Constants.Localization;

    /// <summary>
    /// A Class to hold all the link propertie to be used bu Welcome page view. 
    /// </summary>
    public class WelcomePageLink : INotifyPropertyChanged
    {
        /// <summary>
        /// The property to hold the link description.
        /// </summary>
        public string LinkDescription
        {
            get
            {
                // The text is looked up on every read, so raising PropertyChanged for it is enough
                // to pick up a new language.
                return LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + this.LinkDescriptionKey);

            }
        }

        /// <summary>
        /// The property to hold the localization key of the link description.
        /// </summary>
        public string LinkDescriptionKey { get; set; }

        /// <summary>
        /// The property to hold the link image.
        /// </summary>
        public string LinkImagePath { get; set; }

        /// <summary>
        /// The property to hold the link properties. 
        /// </summary>
        public string LinkUrl { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Refreshes the description when language is changed
        /// </summary>
        public void RefreshDescription()
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LinkDescription"));
        }
    }
}
