/*
 * Keeps a tree root node in step with the symbol list of a link. Existing elements become child
 * nodes, and later additions and removals are mirrored through the list's events. The constructor
 * subscribes to the list and link events, calls the status handler once to set the icon, and
 * replays the current elements while _InitialBuild is true, so none of them is auto-selected.
 * Detach undoes those subscriptions and clears the two-way reference between list and node. The
 * context menu is filled only on its first display, and each item's Tag carries the number that
 * the click handler switches on.
 */
using System.Windows.Forms;
using SymbolsDisplay.Properties;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay
{
    /// <summary>
    /// the component managing the root node for the symbols
    /// </summary>
    public class MainSymbolsNode : TreeNode, ISymbolsTreeNode
    {
        #region Fields

        /// <summary>
        /// Created empty by BuildContextualMenu; its items are added only when OnFirstDisplay
        /// fires.
        /// </summary>
        private DelayedContextualMenuStrip _ContextualMenu;

        /// <summary>
        /// The symbols list to be displayed by the node
        /// </summary>
        private SymbolList _AttachedSymbolList;

        /// <summary>
        /// The tree view containing the node
        /// </summary>
        private SymbolsTreeView _TreeView;

        /// <summary>
        /// Only consulted for elements added after construction; see
        /// AttachedSymbolList_OnElementAdded.
        /// </summary>
        private bool _AutoSelectOnAddElement;

        /// <summary>
        /// True only while the constructor runs, so BuildNode's replay of existing elements never
        /// selects a node.
        /// </summary>
        private bool _InitialBuild = true;
        #endregion

        #region constructor / destructor

        /// <summary>
        /// Contructor/destructor
        /// </summary>
        public MainSymbolsNode(SymbolsTreeView TheTreeView, ISymbolsLink TheLink)
        {
            _TreeView = TheTreeView;
            Text = "Symbols";
            _AttachedSymbolList = TheLink.Symbols;
            // The list's ReferenceTag points to this node and the node's Tag points to the list;
            // Detach clears both.
            _AttachedSymbolList.ReferenceTag = this;
            Tag = _AttachedSymbolList;

            _TreeView.Nodes.Add(this);

            _AttachedSymbolList.OnElementAdded += AttachedSymbolList_OnElementAdded;
            _AttachedSymbolList.OnElementRemoving += _AttachedSymbolList_OnElementRemoving;
            TheLink.OnSymbolsLinkSourceApplicativeStatusChanged += WhenSymbolsLinkSourceApplicativeStatusChanged;
            // Called directly with null arguments to set the initial icon; the handler ignores its
            // arguments and reads the status from _TreeView.TheLink.
            WhenSymbolsLinkSourceApplicativeStatusChanged(null, null);

            // Subscriptions are made before the replay, so elements added from here on also reach
            // the added handler.
            BuildNode();
            BuildContextualMenu();

            _InitialBuild = false;
        }

        /// <summary>
        /// Write-only; the value is also pushed to every current child node.
        /// </summary>
        public bool AutoSelectOnAddElement
        {
            set
            {
                _AutoSelectOnAddElement = value;
                foreach (ISymbolsTreeNode node in Nodes)
                    node.AutoSelectOnAddElement = value;
            }
        }

        /// <summary>
        /// Detaches the node from the symbol being managed
        /// </summary>
        public void Detach()
        {
            _AttachedSymbolList.ReferenceTag = null;
            _AttachedSymbolList.OnElementAdded -= AttachedSymbolList_OnElementAdded;
            _AttachedSymbolList.OnElementRemoving -= _AttachedSymbolList_OnElementRemoving;
            // Unsubscribes through _TreeView.TheLink, the same link object the status handler
            // reads.
            _TreeView.TheLink.OnSymbolsLinkSourceApplicativeStatusChanged -= WhenSymbolsLinkSourceApplicativeStatusChanged;
            Tag = null;
            _AttachedSymbolList = null;
        }

        #endregion

        #region action

        /// <summary>
        /// Builds the node (when old node replace a new one without struture change)
        /// </summary>
        public void BuildNode()
        {
            // Each existing element goes through the added handler; the null list argument is not
            // used there.
            foreach (SymbolsListItem child in _AttachedSymbolList)
                AttachedSymbolList_OnElementAdded(null, child);
        }

        /// <summary>
        /// Expends the tree
        /// </summary>
        public void DoExpend()
        {
            // Expands this node first, then asks each child to expand its own subtree.
            Expand();
            foreach (ISymbolsTreeNode node in Nodes)
                node.DoExpend();
        }

        /// <summary>
        /// Collapses the tree
        /// </summary>
        public void DoCollapse()
        {
            // Only the children are collapsed; the root itself stays expanded.
            foreach (ISymbolsTreeNode node in Nodes)
                node.DoCollapse();
        }

        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
        {
        }

        /// <summary>
        /// Builds a contextual menu
        /// </summary>
        private void BuildContextualMenu()
        {
            _ContextualMenu = new DelayedContextualMenuStrip();
            _ContextualMenu.Name = "contextMenuStrip1";
            _ContextualMenu.OnFirstDisplay += FillContextualMenu;
            ContextMenuStrip = _ContextualMenu;
        }

        /// <summary>
        /// Fills the first time the contextual menu to provide performances improvement (contextu menu is created only on demand)
        /// </summary>
        private void FillContextualMenu(object Sender, System.EventArgs Args)
        {
            // Unsubscribing first means the menu is filled only once.
            _ContextualMenu.OnFirstDisplay -= FillContextualMenu;

            _ContextualMenu.SuspendLayout();
            _ContextualMenu.Size = new System.Drawing.Size(153, 142);
            // The counter i also advances on separators, so the Tags are 1 (new symbol), 3 (new
            // group), 5 (collapse) and 6 (expand). In Items, the two creation entries sit at
            // positions 0 and 2.
            string[] items = { Resources.NewSymbolMenuItem, "-", Resources.NewGroupMenuItem, "-", Resources.CollapseTree, Resources.ExpendTree };
            ToolStripMenuItem tsmi;
            int i = 0;
            foreach (string s in items)
            {
                if (s == "-")
                    _ContextualMenu.Items.Add(new ToolStripSeparator());
                else
                {
                    tsmi = new ToolStripMenuItem();
                    tsmi.Name = "cm" + i.ToString();
                    tsmi.Size = new System.Drawing.Size(152, 22);
                    // Tag is the item's position plus one; ContextualMenu_Click switches on this
                    // value.
                    tsmi.Tag = i + 1;
                    tsmi.Text = s;
                    tsmi.Click += ContextualMenu_Click;
                    _ContextualMenu.Items.Add(tsmi);
                }
                i = i + 1;
            }
            // Within this class the enabled state is set only here, at first fill.
            ContextuateMenu();

            _ContextualMenu.ResumeLayout();
        }

        /// <summary>
        /// Contextuates the menu to match and application behavior (readonly / read-write)
        /// </summary>
        private void ContextuateMenu()
        {
            // Items 0 and 2 are the new-symbol and new-group entries; both are disabled when the
            // link is read-only.
            _ContextualMenu.Items[0].Enabled = !_AttachedSymbolList.AttachedToLink.ReadOnly;
            _ContextualMenu.Items[2].Enabled = !_AttachedSymbolList.AttachedToLink.ReadOnly;
        }

        /// <summary>
        /// Reacts to an action on the ContextuatMenu
        /// </summary>
        private void ContextualMenu_Click(object sender, System.EventArgs e)
        {
            // Only the ToolStripMenuItems built in FillContextualMenu subscribe to this handler,
            // so Tag always holds an int.
            int cmIndex = (int)(sender as ToolStripMenuItem).Tag;
            try
            {
                switch (cmIndex)
                {
                    case 1:
                        {
                            Symbol NewSymbol = new Symbol(_AttachedSymbolList.AttachedToLink, null, DataTypeKind.ArrayOfByte);
                            // The name is built from the new ID: for ID 7, "Symbol 7" is passed
                            // through MakeItemNameIECCompatibleName.
                            NewSymbol.Name = Utilities.MakeItemNameIECCompatibleName("Symbol " + NewSymbol.ID);
                            break;
                        }
                    case 3:
                        {
                            SymbolsGroup NewGroup = new SymbolsGroup(_AttachedSymbolList.AttachedToLink, null);
                            NewGroup.Name = Utilities.MakeItemNameIECCompatibleName("Group " + NewGroup.ID);
                            // After a group is created, the whole tree is expanded.
                            DoExpend();
                            break;
                        }
                    case 5: DoCollapse(); break;
                    case 6: DoExpend(); break;
                }
            }
            catch (System.Exception exc)
            {
                // Any exception from the selected action is shown with its message, and the tree
                // is left as it is.
                MessageBox.Show(TreeView.TopLevelControl, "Action not completed: \r\n" + exc.Message, "Error", MessageBoxButtons.OK);
            }
        }
        #endregion

        #region events

        /// <summary>
        /// Reacts on an added element to the tree to create the corresponding node
        /// </summary>
        private void AttachedSymbolList_OnElementAdded(SymbolList TheList, IItemCommonProperties Element)
        {
            // False during the constructor's replay, so auto-selection is limited to later
            // additions with the setting on.
            bool AutoSelect = !_InitialBuild && _AutoSelectOnAddElement;

            TreeNode ChildNode;
            // Anything that is not a SymbolsGroup is treated as a Symbol through an as-cast.
            if (Element is SymbolsGroup)
                ChildNode = new SymbolsGroupNode(this, Element as SymbolsGroup, AutoSelect);
            else
                ChildNode = new SymbolNode(this, Element as Symbol, AutoSelect);

            // Selection happens for later additions only when the AutoSelectOnAddElement setting is on.
            if (AutoSelect)
                TreeView.SelectedNode = ChildNode;
        }

        /// <summary>
        /// Reacts on a removed element
        /// </summary>
        private void _AttachedSymbolList_OnElementRemoving(SymbolList TheList, IItemCommonProperties TheItem)
        {
            // The node is removed only when the item's OwnerIsChanging is set; otherwise this
            // handler leaves the tree unchanged.
            if (TheItem.OwnerIsChanging)
            {
                TreeNode ChildNode = null;

                // Matches a child by reference equality of its Tag with the item, stopping at the
                // first match.
                foreach (TreeNode ThisNode in Nodes)
                    if (ThisNode.Tag == TheItem)
                    {
                        ChildNode = ThisNode;
                        break;
                    }

                if (ChildNode != null)
                {
                    (ChildNode as ISymbolsTreeNode).Detach();
                    // The child's Detach runs before removal, so the removed node stops listening
                    // to its item.
                    Nodes.Remove(ChildNode);
                }
            }
        }

        /// <summary>
        /// Reacts on a Symbol Write enable / disable change
        /// </summary>
        private void WhenSymbolsLinkSourceApplicativeStatusChanged(object Obj, ISymbolsLink LinkInfo)
        {
            // The three write-available statuses give image 1; every other status gives image 41.
            // The normal and selected images are kept equal.
            switch (_TreeView.TheLink.SymbolsLinkSourceApplicativeStatus)
            {
                case SymbolsLinkSourceApplicativeStatus.WriteAvailableWhenDesignerApplicationAbsent:
                case SymbolsLinkSourceApplicativeStatus.WriteAvailableWhenDesignerApplicationOff:
                case SymbolsLinkSourceApplicativeStatus.WriteAvailableWhenDesignerApplicationReadyToSend:
                    ImageIndex = SelectedImageIndex = 1;
                    break;
                default:
                    ImageIndex = SelectedImageIndex = 41;
                    break;
            }
        }

        #endregion
    }
}
