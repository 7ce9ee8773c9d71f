/*
 * Control pairing a symbols tree with an info panel for one ISymbolsLink. Setting Link moves the
 * event subscriptions from the old link to the new one and hands the link to the tree. Selecting a
 * tree node shows that node's Tag in the panel, and the control is disabled while the link is
 * closed. The selected-group properties read the group back from whichever node is selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
	public partial class LinkContentViewerCtrl : UserControl
	{
		ISymbolsLink _Link;

		string	_TargetInfoDisplayLanguage;

		public LinkContentViewerCtrl()
		{
			InitializeComponent();
		}

		public ISymbolsLink Link
		{
			get
			{
				return _Link;
			}
			set
			{
				// Unsubscribe from the old link first so it stops calling into this control once
				// it is replaced.
				if (_Link != null)
				{
					DetachEventsToLink();
				}
				_Link = value;
				UILinkView.TheLink = value;
				if (_Link != null)
				{
					// Tree nodes are auto-selected as they are added only when the link is
					// writable.
					UILinkView.AutoSelectOnAddElement = !_Link.ReadOnly;
					AttachEventsToLink();
					Link_OnNameChanged(null, null);
				}
			}
		}

		public DataTypesGroup SelectedDataTypesGroup
		{
			get
			{
				TreeNode selected = UILinkView.SelectedNode;
				if (selected == null)
					return null;
				// A main node yields null, a group node its own group, a data type node the group
				// owning its type, and anything else null.
				if (selected is MainDataTypesNode)
					return null;
				if (selected is DataTypesGroupNode)
					return selected.Tag as DataTypesGroup;
				if (selected is DataTypeNode)
					return (selected.Tag as DataTypeBase).GroupOwner;
				return null;
			}
		}

		public SymbolsGroup SelectedSymbolsGroup
		{
			get
			{
				TreeNode selected = UILinkView.SelectedNode;
				if (selected == null)
					return null;
				if (selected is MainSymbolsNode)
					return null;
				if (selected is SymbolsGroupNode)
					return selected.Tag as SymbolsGroup;
				if (selected is SymbolNode)
					return (selected.Tag as Symbol).GroupOwner;
				return null;
			}
		}

		public string TargetInfoDisplayLanguage
		{
			get
			{
				return _TargetInfoDisplayLanguage;
			}
			set
			{
				_TargetInfoDisplayLanguage = value;
				UIInfoPanel.TargetInfoDisplayLanguage = value;
			}
		}

		private void AttachEventsToLink()
		{
			_Link.OnLinkClosing += new LinkEventHandler(OnLinkClosing);
			_Link.OnNameChanged += new LinkEventHandler(Link_OnNameChanged);
			_Link.OnStateChanged += new LinkEventHandler(Link_OnStateChanged);
		}

		private void DetachEventsToLink()
		{
			_Link.OnNameChanged -= Link_OnNameChanged;
			// Removing a newly created delegate works because delegates compare equal by target
			// and method.
			_Link.OnStateChanged -= new LinkEventHandler(Link_OnStateChanged);
			_Link.OnLinkClosing -= new LinkEventHandler(OnLinkClosing);
		}

		void OnLinkClosing(object Obj, ISymbolsLink LinkInfo)
		{
		}

		private void Link_OnStateChanged(object Obj, ISymbolsLink LinkInfo)
		{
			if (_Link.State == SymbolsLinkState.slsClosed)
			{
				this.Enabled = false;
			}
			else
			{
				this.Enabled = true;
			}
		}

		private void Link_OnNameChanged(object Obj, ISymbolsLink LinkInfo)
		{
		}

		private void LinkContent_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (_Link.State == SymbolsLinkState.slsClosed)
				return;
			// Expand and collapse actions leave the panel unchanged. SuspendLayout and
			// ResumeLayout bracket the panel update so it is laid out only once.
			if ((e.Action == TreeViewAction.Expand) || (e.Action == TreeViewAction.Collapse))
				return;
			this.SuspendLayout();
			if (e.Node != null)
				UIInfoPanel.InformationToView = UILinkView.SelectedNode.Tag;
			else
				UIInfoPanel.InformationToView = null;
			this.ResumeLayout();
		}

	}
}
