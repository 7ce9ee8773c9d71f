/*
 * Tree node that shows one array sub-symbol and stays in step with it. The constructor links node
 * and sub-symbol both ways, subscribes to the sub-symbol's name, modification and removal events,
 * and builds the icon and label. Later events repaint the label or, on removal, unsubscribe and
 * take the node out of its parent. Detach leaves _AttachedSubSymbol null, so BuildNode and the
 * handlers would then meet a null field.
 */
using JaldeMex.SymbolSharing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SymbolsDisplay
{
	public class ArraySubSymbolNode : TreeNode, ISymbolsTreeNode
	{
		ArraySubSymbol _AttachedSubSymbol;
		/// <summary>
		/// Modified state last shown in the label. OnItemModified compares against it so that it
		/// only repaints when the flag has actually changed.
		/// </summary>
		bool _ModifiedFlagImage;

		public ArraySubSymbolNode(TreeNode Parent, ArraySubSymbol TheSubSymbol, bool AutoVisible)
		{
			ImageIndex = 7;
			SelectedImageIndex = 7;
			_AttachedSubSymbol = TheSubSymbol;
			_AttachedSubSymbol.ReferenceTag = this;
			Tag = _AttachedSubSymbol;
			_AttachedSubSymbol.OnNameChanged += new ItemCommonPropertiesEventHandler(AttachedSymbol_OnNameChanged);
			_AttachedSubSymbol.OnItemModified += new ItemCommonPropertiesEventHandler(AttachedSubSymbol_OnItemModified);
			_AttachedSubSymbol.OnSymbolRemoving += new SymbolsListItemEventHandler(_AttachedSubSymbol_OnSymbolRemoving);
			// The node has to be in a tree before EnsureVisible and TreeView are used, since
			// TreeView is null until then. The ImageIndex of 7 set above is replaced by
			// SetNodeIcon inside BuildNode.
			Parent.Nodes.Add(this);
			BuildNode();
			if (AutoVisible)
			{
				EnsureVisible();
				TreeView.SelectedNode = this;
			}
		}

		public bool AutoSelectOnAddElement
		{
			set
			{ 
			}
		}

		public ArraySubSymbol AttachedSubSymbol
		{
			get
			{
				return _AttachedSubSymbol;
			}
		}

		public void Detach()
		{
			if (_AttachedSubSymbol != null)
			{
				_AttachedSubSymbol.OnNameChanged -= AttachedSymbol_OnNameChanged;
				_AttachedSubSymbol.OnItemModified -= AttachedSubSymbol_OnItemModified;
				_AttachedSubSymbol.OnSymbolRemoving -= _AttachedSubSymbol_OnSymbolRemoving;
				_AttachedSubSymbol.ReferenceTag = null;
				Tag = null;
				_AttachedSubSymbol = null;
			}
		}

		public void DoExpend()
		{
		}

		public void DoCollapse()
		{
			Collapse();
			// Each child is cast to ISymbolsTreeNode, so a child of any other type would throw
			// InvalidCastException.
			foreach (ISymbolsTreeNode aSubNode in Nodes)
			{
				aSubNode.DoCollapse();
			}
		}

		public void BuildNode()
		{
			SetNodeIcon();
			AttachedSymbol_OnNameChanged(null);
		}

		private void SetNodeIcon()
		{
			int newindex = 0;
			// Named types use 22 and other kinds use their enum value, then 11 is added to either.
			// For example, a named type ends on image 33, and a kind with value 3 ends on 14.
			if (_AttachedSubSymbol.AttachedToDimension.BelongsTo.DataTypeKind == DataTypeKind.dtkNamedType)
				newindex = 22;
			else
				newindex = (int)_AttachedSubSymbol.AttachedToDimension.BelongsTo.DataTypeKind;
			newindex += 11;
			ImageIndex = newindex;
			SelectedImageIndex = newindex;
		}

		public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
		{
		}

		private void AttachedSymbol_OnNameChanged(IItemCommonProperties TheItem)
		{
			// Modified sub-symbols are drawn in blue and others in black. The flag shown is cached
			// for OnItemModified.
			if (_AttachedSubSymbol.ModifiedFlag)
			{
				ForeColor = System.Drawing.Color.Blue;
			}
			else
			{
				ForeColor = System.Drawing.Color.Black;
			}
			Text = _AttachedSubSymbol.Name;
			_ModifiedFlagImage = _AttachedSubSymbol.ModifiedFlag;
		}

		private void _AttachedSubSymbol_OnSymbolRemoving(IItemCommonProperties TheItem)
		{
			// Detach runs first so the sub-symbol drops its back reference and its event handlers
			// before the node leaves the tree.
			Detach();
			Parent.Nodes.Remove(this);
		}

		private void AttachedSubSymbol_OnItemModified(IItemCommonProperties TheItem)
		{
			if (_ModifiedFlagImage != TheItem.ModifiedFlag)
				AttachedSymbol_OnNameChanged(null);
		}

	}

}
