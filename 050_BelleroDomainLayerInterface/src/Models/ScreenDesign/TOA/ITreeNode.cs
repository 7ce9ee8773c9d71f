namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    using System.Collections.Generic;

    /// <summary>IContentObject - Interface TreeNode.</summary>
    /// <typeparam name="T">Type of Tree node.</typeparam>
    public interface ITreeNode<T>
    {
        /// <summary>Gets or sets the children.</summary>
        /// <value>The children.</value>
        IList<T> Children { get; set; }

        /// <summary>Gets or sets the parent.</summary>
        /// <value>The parent.</value>
        T Parent { get; set; }

        /// <summary>Adds the child.</summary>
        /// <param name="child">Child Node.</param>
        /// <returns>Token</returns>
        T AddChild(T child);

        /// <summary>Clears the children.</summary>
        /// <returns>Token</returns>
        T ClearChildren();

        /// <summary>Inserts the child.</summary>
        /// <param name="index">Insert location.</param>
        /// <param name="child">Child Node.</param>
        /// <returns>Token</returns>
        T InsertChild(int index, T child);

        /// <summary>Removes the child.</summary>
        /// <param name="child">Child Node.</param>
        /// <returns>Token</returns>
        T RemoveChild(T child);

        /// <summary>Removes the own.</summary>
        /// <returns>Token</returns>
        T RemoveOwn();

        /// <summary>Tries the remove child and return result.</summary>
        /// <param name="child">Child Node.</param>
        /// <returns>Bool result.</returns>
        bool TryRemoveChild(T child);

        /// <summary>Tries to remove the own node and return result.</summary>
        /// <returns>Bool result.</returns>
        bool TryRemoveOwn();
    }
}
