/*
 * A tree view that mirrors a symbols link. Setting TheLink subscribes to the link's state and
 * closing events and builds the tree; replacing or clearing it unsubscribes and tears the nodes
 * down first. BuildTree can add one node for each basic data type kind, then adds a main data
 * types node and, unless DataTypesOnly is set, a main symbols node, expanding each. Teardown
 * visits every node depth-first with the sharing manager's events suspended. Changing the display
 * flags rebuilds the tree while a link is set, and layout is held suspended while the link reports
 * the Loading state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SymbolSharing = JaldeMex.SymbolSharing;
using JaldeMex;

namespace SymbolsDisplay
{
	public class SymbolsTreeView : SETreeView
	{
		/// <summary>
		/// Null while no link is set; every event attachment and tree build depends on it being
		/// non-null.
		/// </summary>
		private SymbolSharing.ISymbolsLink _TheLink;
		private MainDataTypesNode _MainTypesNode;
		private MainSymbolsNode _MainSymbolsNode;
		private bool _AutoSelectOnAddElement;
		private bool _DataTypesOnly;
		private bool _DisplayBasicDataTypes;
		/// <summary>
		/// Records whether SuspendLayout was called for a Loading state, so ResumeLayout is only
		/// called to match it.
		/// </summary>
		private bool _LayoutSuspended;

		#region Initialization

        public SymbolsTreeView()
        {
			ImageList = GraphicalResources.TreeIcons;
		}

		#endregion

		#region Properties
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataTypesOnly
		{
			get
			{
				return _DataTypesOnly;
			}
			set
			{
				// The tree is rebuilt only on an actual change and only while a link is set.
				if (_DataTypesOnly != value)
				{
					_DataTypesOnly = value;
					if (_TheLink != null)
					{
						DetachNodes();
						BuildTree();
					}
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DisplayBasicDataTypes
		{
			get
			{
				return _DisplayBasicDataTypes;
			}
			set
			{
				// Ignored unless DataTypesOnly is true, so set DataTypesOnly first. Like
				// DataTypesOnly, this rebuilds only once a link is set.
				if (_DataTypesOnly && _DisplayBasicDataTypes != value)
				{
					_DisplayBasicDataTypes = value;
					if (_TheLink != null)
					{
						DetachNodes();
						BuildTree();
					}
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoSelectOnAddElement
		{
			get
			{
				return _AutoSelectOnAddElement;
			}
			// The value is forwarded only to main nodes that exist at the moment it is set.
			set
			{
				_AutoSelectOnAddElement = value;
				if (_MainTypesNode != null)
					_MainTypesNode.AutoSelectOnAddElement = value;
				if (_MainSymbolsNode != null)
					_MainSymbolsNode.AutoSelectOnAddElement = value;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SymbolSharing.ISymbolsLink TheLink
		{
			get
			{
				return _TheLink;
			}
			// The old link is always detached first, so assigning the same link again
			// unsubscribes, re-subscribes and rebuilds. Assigning null leaves an empty tree.
			set
			{
				if (_TheLink != null)
				{
					DetachFromLinkEvents();
					DetachNodes();
				}
				_TheLink = value;
				if (_TheLink != null)
				{
					AttachToLinkEvents();
					BuildTree();
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Relies on each list item's ReferenceTag holding its tree node. Other element types are
		/// ignored, and a tag that is not a TreeNode clears the selection.
		/// </summary>
		public void SelectElement(object Element)
		{
			if (Element is SymbolSharing.DataTypeListItem)
				SelectedNode = (Element as SymbolSharing.DataTypeListItem).ReferenceTag as TreeNode;
			else if (Element is SymbolSharing.SymbolsListItem)
				SelectedNode = (Element as SymbolSharing.SymbolsListItem).ReferenceTag as TreeNode;
		}
		/**
		In Case of complex, WithKind indicate the corresponding Complex Type but WithComplexDataType
		is used to precisely specify the ComplexDataType to select
		**/
		public void SelectNodeFromDataType(SymbolSharing.DataTypeKind WithKind, SymbolSharing.DataTypeBase WithComplexDataType)
		{
			if (!_DataTypesOnly)
				return;

			// Kinds up to LastBasicType are basic and are looked up among top-level nodes by name
			// against the kind's ToString() text. None maps to LastBasicType because BuildTree
			// creates no node for None. Complex kinds are delegated to the main data types node.
			if (WithKind <= SymbolSharing.DataTypeKind.LastBasicType)
			{
				if (_DisplayBasicDataTypes)
				{
					SymbolSharing.DataTypeKind DataTypeKind = WithKind;
					if (WithKind == SymbolSharing.DataTypeKind.None)
						DataTypeKind = SymbolSharing.DataTypeKind.LastBasicType;

					string Key = DataTypeKind.ToString();
					foreach (TreeNode Node in Nodes)
						if (Node.Name == Key)
						{
							SelectedNode = Node;
							break;
						}
				}
			}
			else
				_MainTypesNode.SelectNodeFromDataType(WithComplexDataType);
		}
		#endregion

		#region Protected Overrides
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_TheLink != null)
				{
					DetachFromLinkEvents();
					DetachNodes();
				}
				_TheLink = null;
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Private methods
		private void AttachToLinkEvents()
		{
			_TheLink.OnStateChanged += new SymbolSharing.LinkEventHandler(_TheLink_OnStateChanged);
			_TheLink.OnLinkClosing += new SymbolSharing.LinkEventHandler(_TheLink_OnLinkClosing);
		}
		private void DetachFromLinkEvents()
		{
			_TheLink.OnStateChanged -= new SymbolSharing.LinkEventHandler(_TheLink_OnStateChanged);
			_TheLink.OnLinkClosing -= new SymbolSharing.LinkEventHandler(_TheLink_OnLinkClosing);
		}
		private void _TheLink_OnStateChanged(object Obj, SymbolSharing.ISymbolsLink LinkInfo)
		{
			// Every state other than Loading ends a suspension started here.
			if (_TheLink.State == SymbolSharing.SymbolsLinkState.Loading)
			{
				_LayoutSuspended = true;
				SuspendLayout();
			}
			else
			{
				if (_LayoutSuspended)
					ResumeLayout();
				_LayoutSuspended = false;
			}

		}
		private void _TheLink_OnLinkClosing(object Obj, SymbolSharing.ISymbolsLink LinkInfo)
		{
			DetachNodes();
		}
		/// <summary>
		/// Each node is detached before Nodes.Clear, and the sharing manager's events are suspended
		/// for the whole teardown and resumed afterward.
		/// </summary>
		private void DetachNodes()
		{
			SymbolSharing.SymbolsSharingManager.SuspendEvents();
			foreach (TreeNode Node in Nodes)
				DetachNode(Node);
			Nodes.Clear();
			SymbolSharing.SymbolsSharingManager.ResumeEvents();
		}
		/// <summary>
		/// Children are detached before their parent, so each subtree is released from the leaves
		/// upward.
		/// </summary>
		private void DetachNode(TreeNode TheNode)
		{
			if (TheNode == null)
				return;
			foreach (TreeNode Node in TheNode.Nodes)
				DetachNode(Node);
			(TheNode as ISymbolsTreeNode).Detach();
			TheNode.Nodes.Clear();
		}
		/// <summary>
		/// Basic type nodes are created first so they sit above the main nodes. The filter excludes
		/// None and every kind past LastBasicType. _DisplayBasicDataTypes can only have become true
		/// while DataTypesOnly was set.
		/// </summary>
		private void BuildTree()
		{
			SuspendLayout();
			if (_DisplayBasicDataTypes)
			{
				foreach (SymbolSharing.DataTypeKind DataTypeKind in Enum.GetValues(typeof(SymbolSharing.DataTypeKind)))
				{
					if (DataTypeKind > SymbolSharing.DataTypeKind.None && DataTypeKind <= SymbolSharing.DataTypeKind.LastBasicType)
					{
						new BasicTypeNode(this, DataTypeKind);
					}
				}
			}
			_MainTypesNode = new MainDataTypesNode(this, _TheLink, _DataTypesOnly);
			_MainTypesNode.DoExpend();
			if (!_DataTypesOnly)
			{
				_MainSymbolsNode = new MainSymbolsNode(this, _TheLink);
				_MainSymbolsNode.DoExpend();
			}
			ResumeLayout();
		}
		#endregion
	}

}
