namespace Bellero.Infrastructure.GlobalView
{
    using System.ComponentModel;
    using System.Windows.Input;
    using Bellero.Infrastructure.Interfaces.GlobalView;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Defines the <see cref="GlobalView" />.
    /// </summary>
    public class GlobalView : IGlobalView, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Defines the invokeViewCommand.
        /// </summary>
        private ICommand invokeViewCommand;

        /// <summary>
        /// Defines the localizationKey.
        /// </summary>
        private string localizationKey;

        /// <summary>
        /// Defines the viewKey.
        /// </summary>
        private string viewKey;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the InvokeViewCommand.
        /// </summary>
        public ICommand InvokeViewCommand
        {
            get
            {
                // The setters below raise no PropertyChanged, so bindings only pick up values
                // assigned before they first read them.
                return this.invokeViewCommand;
            }

            set
            {
                this.invokeViewCommand = value;
            }
        }

        /// <summary>
        /// Gets the ViewDisplayName.
        /// </summary>
        public string ViewDisplayName => LocExtension.GetLocalizedValue<string>(this.LocalizationKey, null, null);

        /// <summary>
        /// Gets or sets the ViewKey.
        /// </summary>
        public string ViewKey
        {
            get
            {
                return this.viewKey;
            }

            set
            {
                this.viewKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the LocalizationKey.
        /// </summary>
        public string LocalizationKey
        {
            get
            {
                return this.localizationKey;
            }

            set
            {
                this.localizationKey = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Do when language is changed.
        /// Cause language transfermation functions notify to UI.
        /// </summary>
        public void OnLanguageChanged()
        {
            // ViewDisplayName is computed on every read and has no backing field, so nothing
            // refreshes it by itself; this event is the only signal that makes bindings re-read it
            // after the language switches.
            this.OnPropertyChanged(nameof(this.ViewDisplayName));
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="name"> The name of the changed property. </param>
        protected virtual void OnPropertyChanged(string name)
        {
            // Copying the handler via the null-conditional call means a view with no subscribers
            // raises nothing and does not throw.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
