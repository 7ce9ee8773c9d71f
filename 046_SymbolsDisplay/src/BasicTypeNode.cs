using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    /// <summary>
    /// A basic type at the top of a types-only tree (DisplayBasicDataTypes): a leaf that adds
    /// itself to the tree and follows nothing.
    /// </summary>
    public class BasicTypeNode : TreeNode, ISymbolsTreeNode
    {
        private readonly DataTypeKind _Kind;

        public BasicTypeNode(TreeView Owner, DataTypeKind TheKind)
        {
            _Kind = TheKind;
            Text = TheKind.ToString();
            Tag = TheKind;
            // The symbol icons begin at 11, one per basic kind.
            ImageIndex = (int)TheKind + 11;
            SelectedImageIndex = ImageIndex;
            Owner.Nodes.Add(this);
        }

        public DataTypeKind Kind
        {
            get { return _Kind; }
        }

        public bool AutoSelectOnAddElement
        {
            set { }
        }

        public void Detach()
        {
        }

        public void DoExpend()
        {
        }

        public void DoCollapse()
        {
        }

        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
        {
        }
    }
}
