namespace Bellero.DomainLayer.Interface.Models.Universe
{
    using System.Collections.ObjectModel;

    /// <summary>Inteface for Universe item.</summary>
    public interface IUniverseItem
    {
        /// <summary>Gets the children.</summary>
        /// <value>The children.</value>
        ObservableCollection<IUniverseItem> Children { get; }

        /// <summary>Gets or sets the display label.</summary>
        /// <value>The display label.</value>
        string DisplayLabel { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is search match.</summary>
        /// <value><c>true</c> if this instance is search match; otherwise, <c>false</c>.</value>
        bool IsSearchMatch { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is selected.</summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        bool IsSelected { get; set; }

        /// <summary>Gets the item image source.</summary>
        /// <value>The item image source.</value>
        string ItemImageSource { get; }

        /// <summary>Gets or sets the universe parent.</summary>
        /// <value>The universe parent.</value>
        IUniverseItem UniverseParent { get; set; }

        /// <summary>Updates the display label.</summary>
        void UpdateDisplayLabel();
    }
}
