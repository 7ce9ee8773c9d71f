/*
 * Holds one process-wide culture for the brand's windows. It starts at the UI culture of the
 * thread that first touches the class and raises CultureChanged after each real change.
 */
using System;
using System.Globalization;

namespace JaldeMex.BrandIdentity.Common.Localization
{
    /// <summary>The culture the brand's own windows (about box, splash screen) show their texts in.</summary>
    public sealed class LocalizationManager
    {
        private CultureInfo _currentCulture = CultureInfo.CurrentUICulture;

        public static LocalizationManager Instance { get; } = new LocalizationManager();

        public event EventHandler CultureChanged;

        public CultureInfo CurrentCulture
        {
            get => _currentCulture;
            set
            {
                // Equals compares by value, so assigning an equal culture, even as another
                // instance, returns early without raising the event. A null value reaches the
                // throw below.
                if (Equals(_currentCulture, value))
                {
                    return;
                }

                _currentCulture = value ?? throw new ArgumentNullException(nameof(value));
                // Raised after the field is updated, so handlers read the new culture.
                // MessageDialog reads the culture only while building itself, so a dialog already
                // open keeps its captions.
                CultureChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
