using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Language
{
    /// <summary>
    ///     Represents a font in the language font table.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public interface ILanguageFont: INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the font ID.
        ///     <para></para>
        ///     <para>Range: 0 - 100</para>
        /// </summary>
        /// <value>The font ID.</value>
        int FontID { get; set; }

        /// <summary>
        ///     Gets or sets the name of the font.
        /// </summary>
        /// <value>The name of the font.</value>
        string FontName { get; set; }
    }
}
