using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
	public partial class DataTypeNode
	{
		/// <summary>
		/// The node of a dimension that leaves the array is detached and taken out of the tree.
		/// </summary>
		private void OnDimensionRemoving(ArrayDimensionList TheList, ArrayDimension TheDimension)
		{
			foreach (System.Windows.Forms.TreeNode Node in Nodes)
			{
				DimensionNode TheNode = Node as DimensionNode;
				if (TheNode != null && TheNode.Tag == TheDimension)
				{
					TheNode.Detach();
					TheNode.Remove();
					break;
				}
			}
		}
	}
}
