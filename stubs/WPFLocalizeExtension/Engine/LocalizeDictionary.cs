// Stand-in for WPFLocalizeExtension's Engine.LocalizeDictionary (outside library, not served by NuGet):
// the process-wide current culture of the localized texts, and the provider that looks them up.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using WPFLocalizeExtension.Providers;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        private static readonly LocalizeDictionary instance = new LocalizeDictionary();
        private CultureInfo culture = CultureInfo.CurrentUICulture;

        private LocalizeDictionary()
        {
            SetCultureCommand = new CultureCommand(this);
        }

        public static LocalizeDictionary Instance => instance;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The culture that localized values are looked up in.</summary>
        public CultureInfo Culture
        {
            get => culture;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (Equals(culture, value))
                {
                    return;
                }

                culture = value;
                OnPropertyChanged(nameof(Culture));
            }
        }

        /// <summary>Whether the invariant culture is offered among the merged available cultures.</summary>
        public bool IncludeInvariantCulture { get; set; } = true;

        public ILocalizationProvider DefaultProvider { get; set; } = ResxLocalizationProvider.Instance;

        /// <summary>Sets <see cref="Culture"/> from a culture name (string) or a CultureInfo.</summary>
        public ICommand SetCultureCommand { get; }

        /// <summary>Looks <paramref name="key"/> ("Assembly:Dictionary:Key") up with the default provider.</summary>
        public object GetLocalizedObject(string key, CultureInfo cultureInfo)
        {
            return (DefaultProvider ?? ResxLocalizationProvider.Instance).GetLocalizedObject(key, null, cultureInfo ?? Culture);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private sealed class CultureCommand : ICommand
        {
            private readonly LocalizeDictionary owner;

            public CultureCommand(LocalizeDictionary owner)
            {
                this.owner = owner;
            }

            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter)
            {
                owner.Culture = parameter as CultureInfo ?? CultureInfo.GetCultureInfo(Convert.ToString(parameter, CultureInfo.InvariantCulture));
            }
        }
    }
}
