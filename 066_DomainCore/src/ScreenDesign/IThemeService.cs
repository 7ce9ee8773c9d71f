using System.Collections.Generic;

namespace Domain.Core.ScreenDesign
{
    /// <summary>The themes the screens' objects can be drawn in, and the one they are drawn in now.</summary>
    public interface IThemeService
    {
        IList<string> AvailableThemes { get; }

        /// <summary>The theme the objects are drawn in; a change publishes <see cref="ThemeChangedEventArgs"/>.</summary>
        string CurrentTheme { get; set; }
    }

    /// <summary>Published when the theme the screens' objects are drawn in changed.</summary>
    public class ThemeChangedEventArgs
    {
    }
}
