namespace Bellero.DomainLayer.Interface.Models.Language
{
    /// <summary>
    ///     Represents a region in the language settings table.
    /// </summary>
    public interface ILanguageRegion
    {
        /// <summary>
        ///     Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        string Font { get; set; }

        /// <summary>
        ///     Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        int FontSize { get; set; }

        /// <summary>
        ///     Gets or sets the type of the font.
        /// </summary>
        /// <value>The type of the font.</value>
        int FontType { get; set; }

        /// <summary>
        ///     Gets or sets the unique identifier of this region.
        /// </summary>
        /// <value>The identifier.</value>
        int ID { get; set; }

        /// <summary>
        ///     Gets or sets the name of the region.
        /// </summary>
        /// <value>The name of the region.</value>
        string Name { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="ILanguageRegion" /> is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        bool IsSelected { get; set; }
    }
}
