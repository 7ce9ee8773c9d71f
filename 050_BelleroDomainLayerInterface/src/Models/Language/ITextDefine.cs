using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Language
{
    /// <summary>
    ///     Represents a text.
    /// </summary>
    public interface ITextDefine: INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the region identifier.
        /// </summary>
        int RegionId { get; set; }

        /// <summary>
        ///     Gets or sets the text.
        /// </summary>
        /// <value>The text value.</value>
        string Text { get; set; }

        /// <summary>
        ///     Gets or sets the text identifier.
        /// </summary>
        /// <value>The text identifier.</value>
        int TextId { get; set; }
    }
}
