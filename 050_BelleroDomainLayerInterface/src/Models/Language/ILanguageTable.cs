using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Language
{
    /// <summary>
    ///     Represents content in the language strings table.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public interface ILanguageTable: INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        string Font { get; set; }

        /// <summary>
        ///     Gets or sets the string table.
        /// </summary>
        /// <value>The string table.</value>
        List<string> StringTable { get; set; }

        /// <summary>
        ///     Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; set; }
    }
}
