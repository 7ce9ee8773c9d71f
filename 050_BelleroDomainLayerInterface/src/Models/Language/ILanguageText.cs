using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Language
{
    /// <summary>
    ///     Represents a simple text in the language strings table.
    /// </summary>
    public interface ILanguageText: INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        int Id { get; }

        /// <summary>
        ///     Gets or sets the value with the specified <paramref name="regionId" />.
        /// </summary>
        /// <value>The value with the specified <paramref name="regionId" />.</value>
        /// <example>[1] = "Testing"</example>
        /// <param name="regionId">The region identifier.</param>
        /// <returns>Specified value of <paramref name="regionId" />.</returns>
        string this[int regionId] { get; set; }

        /// <summary>
        ///     Gets the texts.
        /// </summary>
        /// <value>The texts.</value>
        IReadOnlyCollection<ITextDefine> Texts { get; }
    }
}
