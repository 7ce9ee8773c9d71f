using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.ScreenDesign.ViewModels.CrossReference
{
    /// <summary>
    ///     SearchProgressViewModel Class.
    /// </summary>
    /// <seealso cref="Microsoft.Practices.Prism.Mvvm.BindableBase" />
    public class SearchProgressViewModel : BindableBase
    {
        private int _value;
        private bool isSearching;
        private int maximum;
        private int minimum;
        private string status;

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is searching.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is searching; otherwise, <c>false</c>.
        /// </value>
        public bool IsSearching
        {
            get { return isSearching; }
            set { SetProperty(ref isSearching, value); }
        }

        /// <summary>
        ///     Gets or sets the maximum.
        /// </summary>
        /// <value>
        ///     The maximum.
        /// </value>
        public int Maximum
        {
            get { return maximum; }
            set { SetProperty(ref maximum, value); }
        }

        /// <summary>
        ///     Gets or sets the minimum.
        /// </summary>
        /// <value>
        ///     The minimum.
        /// </value>
        public int Minimum
        {
            get { return minimum; }
            set { SetProperty(ref minimum, value); }
        }

        /// <summary>
        ///     Gets or sets the status.
        /// </summary>
        /// <value>
        ///     The status.
        /// </value>
        public string Status
        {
            get { return status; }
            set { SetProperty(ref status, value); }
        }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>
        ///     The value.
        /// </value>
        public int Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        ///     Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Reset restores a 0 to 100 range with the bar at 0, so a new search starts empty even
            // if the last one set a different maximum.
            Minimum = 0;
            Maximum = 100;
            Value = 0;
            // Each setter raises change notification only when the value actually differs, so
            // calling Reset on an already reset instance updates no bindings.
            IsSearching = false;
            Status = string.Empty;
        }
    }
}
