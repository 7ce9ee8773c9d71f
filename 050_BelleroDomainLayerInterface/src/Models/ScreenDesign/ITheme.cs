namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    using System.Collections.ObjectModel;

    /// <summary>Interface for Theme.</summary>
    public interface ITheme
    {
        /// <summary>Gets the theme display name.</summary>
        /// <value>The theme display name.</value>
        string Name { get; }

        /// <summary>Gets the theme.</summary>
        /// <value>The theme.</value>
        string ThemeDisplayName { get; set; }

        /// <summary>Gets the type of the theme.</summary>
        /// <value>Type of theme.</value>
        ObservableCollection<string> Types { get; }

        /// <summary>Adds the type.</summary>
        /// <param name="type">Type of screen type.</param>
        void AddType(string type);
    }
}
