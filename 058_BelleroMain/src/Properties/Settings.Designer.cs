using System.Configuration;
using Bellero.UI.Shared.CustomSettingsProvider;

namespace Bellero.Main.Properties {
    [SettingsProvider(typeof(CustomSettingsProvider))]
    public sealed class Settings {
        public Settings() {
        }
    }
}
