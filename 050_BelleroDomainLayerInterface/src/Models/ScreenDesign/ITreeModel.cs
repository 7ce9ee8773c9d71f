namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    using Bellero.SharedInterfaces.Interfaces;

    using System.Collections.Generic;

    /// <summary>Represents an interface for tree model.</summary>
    public interface ITreeModel : IDescription
    {
        /// <summary>Gets the display label.</summary>
        /// <value>The display label of the item.</value>
        string DisplayLabel { get; }

        /// <summary>Gets or sets the root item.</summary>
        /// <value>Root item of the tree.</value>
        ITreeModel RootItem { get; set; }

        /// <summary>Gets or sets the type of the item.</summary>
        /// <value>Type of the item.</value>
        string Type { get; set; }

        /// <summary>Gets the tree dictionary.</summary>
        /// <returns>A dictionary having strings are keys and objects as key values.</returns>
        IDictionary<string, object> GetTreeDictionary();

        /// <summary>Labels the update.</summary>
        void LabelUpdate();

        /// <summary>Sets the tree dictionary by Using the given dictionary.</summary>
        /// <param name="data">Tree Node data.</param>
        void SetTreeDictionary(IDictionary<string, object> data);

        /// <summary>Updates the comment.</summary>
        /// <param name="list">list of screens.</param>
        void UpdateComment(IDictionary<int, IScreenModel> list);
    }
}
