using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    /// <summary>
    /// A node of the symbols tree: it follows one item of the link, builds its children, and lets
    /// go of the item's events when it leaves the tree.
    /// </summary>
    public interface ISymbolsTreeNode
    {
        /// <summary>Select the node of an element added below it.</summary>
        bool AutoSelectOnAddElement { set; }

        /// <summary>Stops following the item's events.</summary>
        void Detach();

        void DoExpend();

        void DoCollapse();

        /// <summary>Replaces the child node TheNode by a node of the item ByTheItem.</summary>
        void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem);
    }
}
