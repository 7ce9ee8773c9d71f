using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    /// <summary>The node of an array type: a data type node, which shows the array's dimensions below it.</summary>
    public class ArrayDataTypeNode : DataTypeNode
    {
        public ArrayDataTypeNode(TreeNode Parent, ArrayDataType TheDataType, bool AutoVisible, bool HideSubElements)
            : base(Parent, TheDataType, AutoVisible, HideSubElements)
        {
        }

        public ArrayDataTypeNode(TreeNode Parent, ArrayDataType TheDataType, bool AutoVisible, bool HideSubElements, int Position)
            : base(Parent, TheDataType, AutoVisible, HideSubElements, Position)
        {
        }
    }
}
