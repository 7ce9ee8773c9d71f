using System.Drawing;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    /// <summary>
    /// The node managing structure subsymbol
    /// </summary>
    public class StructureSubSymbolNode : TreeNode, ISymbolsTreeNode
    {
        #region Fields

        /// <summary>
        /// The subsymbols collection to display
        /// </summary>
        private SubSymbolList _AttachedSubSymbolList;

        /// <summary>
        /// The SubSymbol to display
        /// </summary>
        private FieldSubSymbol _AttachedSubSymbol;

        private bool _ModifiedFlagImage;

        private bool _AutoSelectOnAddElement;

        /// <summary>
        /// True only while the constructor runs; subfields built then are not auto-selected.
        /// </summary>
        private bool _InitialBuild = true;
        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Contructor
        /// </summary>
        public StructureSubSymbolNode(TreeNode Parent, FieldSubSymbol TheSubSymbol, bool AutoVisible)
        {
            // Setup the symbol to watch
            _AttachedSubSymbol = TheSubSymbol;
            // ReferenceTag and Tag both point between node and subsymbol so either side can be
            // found from the other; Detach clears both.
            _AttachedSubSymbol.ReferenceTag = this;
            Tag = _AttachedSubSymbol;
            _AttachedSubSymbol.OnNameChanged += AttachedSymbol_OnNameChanged;
            _AttachedSubSymbol.OnDataTypeKindChanged += AttachedSymbol_OnSymbolTypeKindOrDataTypeChanged;
            _AttachedSubSymbol.OnSymbolDataTypeChanged += AttachedSymbol_OnSymbolTypeKindOrDataTypeChanged;
            _AttachedSubSymbol.OnManageSubElementsChanged += AttachedSymbol_OnManageSubElementsChanged;
            _AttachedSubSymbol.OnItemModified += AttachedSubSymbol_OnItemModified;
            _AttachedSubSymbol.OnSymbolRemoving += _AttachedSubSymbol_OnSymbolRemoving;

            // Must be added to the parent before building and before EnsureVisible, which both
            // need the node to be in a tree.
            Parent.Nodes.Add(this);

            BuildNode();
            BuildContextualMenu();

            if (AutoVisible)
            {
                EnsureVisible();
                TreeView.SelectedNode = this;
            }

            // Cleared after BuildNode so that subfields created during construction are not
            // auto-selected.
            _InitialBuild = false;
        }

        /// <summary>
        /// Only stored here; unlike the root node, the value is not pushed down to existing child
        /// nodes.
        /// </summary>
        public bool AutoSelectOnAddElement
        {
            set
            {
                _AutoSelectOnAddElement = value;
            }
        }

        public FieldSubSymbol AttachedSubSymbol { get { return _AttachedSubSymbol; } }

        /// <summary>
        /// Expends the tree (No way to expend only this node downtree)
        /// </summary>
        public void DoExpend()
        {
        }

        /// <summary>
        /// Collapses the tree
        /// (collapse only this node and its children as it does not make any sense to collapse more by a user action on node)
        /// </summary>
        public void DoCollapse()
        {
            Collapse();
            foreach (ISymbolsTreeNode node in Nodes)
                node.DoCollapse();
        }

        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
        {
        }

        /// <summary>
        /// Builds a contextual menu (we don't want that yet)
        /// </summary>
        private void BuildContextualMenu()
        {
        }

        /// <summary>
        /// Contextuates the menu to match and application behavior (readonly / read-write)
        /// </summary>
        private void ContextuateMenu()
        {
        }

        /// <summary>
        /// Reacts to an action on the ContextuatMenu
        /// </summary>
        private void ContextualMenu_Click(object sender, System.EventArgs e)
        {
        }

        public void Detach()
        {
            if (_AttachedSubSymbol != null)
            {
                _AttachedSubSymbol.OnNameChanged -= AttachedSymbol_OnNameChanged;
                _AttachedSubSymbol.OnDataTypeKindChanged -= AttachedSymbol_OnSymbolTypeKindOrDataTypeChanged;
                _AttachedSubSymbol.OnSymbolDataTypeChanged -= AttachedSymbol_OnSymbolTypeKindOrDataTypeChanged;
                _AttachedSubSymbol.OnManageSubElementsChanged -= AttachedSymbol_OnManageSubElementsChanged;
                _AttachedSubSymbol.OnItemModified -= AttachedSubSymbol_OnItemModified;
                _AttachedSubSymbol.OnSymbolRemoving -= _AttachedSubSymbol_OnSymbolRemoving;

                _AttachedSubSymbol.ReferenceTag = null;
                // Must run before _AttachedSubSymbol is nulled, since DetachFromSubSymbols returns
                // early when it is null.
                DetachFromSubSymbols();
                Tag = null;
                _AttachedSubSymbol = null;
            }
        }

        #endregion

        #region private members


        /// <summary>
        /// Attaches to the subelements of the symbol
        /// </summary>
        private void AttachToSubSymbols()
        {
            if (_AttachedSubSymbol == null)
                return;

            if (_AttachedSubSymbol.SubSymbols != null)
            {
                _AttachedSubSymbolList = _AttachedSubSymbol.SubSymbols;
                _AttachedSubSymbolList.OnSubSymbolAdded += SubSymbols_OnSubSymbolAdded;
                _AttachedSubSymbolList.OnSubSymbolRemoving += SubSymbols_OnSubSymbolRemoved;
            }
        }

        /// <summary>
        /// Detaches to the subelements of the symbol
        /// </summary>
        private void DetachFromSubSymbols()
        {
            if (_AttachedSubSymbol == null)
                return;

            if (_AttachedSubSymbol.SubSymbols != null)
            {
                // Unsubscribes from the current SubSymbols list, not from the saved list, so it
                // assumes the list has not been replaced since attaching.
                _AttachedSubSymbol.SubSymbols.OnSubSymbolAdded -= SubSymbols_OnSubSymbolAdded;
                _AttachedSubSymbol.SubSymbols.OnSubSymbolRemoving -= SubSymbols_OnSubSymbolRemoved;
                _AttachedSubSymbolList = null;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Reacts on the Name change dispatch an event to rename tree node item
        /// </summary>
        private void AttachedSymbol_OnNameChanged(IItemCommonProperties TheItem)
        {
            if (_AttachedSubSymbol.ModifiedFlag)
                ForeColor = Color.Blue;
            else
                ForeColor = Color.Black;
            this.Text = _AttachedSubSymbol.Name;
            // Remembers the displayed flag so OnItemModified only refreshes when the flag actually
            // changes.
            _ModifiedFlagImage = _AttachedSubSymbol.ModifiedFlag;
        }

        /// <summary>
        /// Reacts on the Type change of the data to refresh the link to the subelements
        /// </summary>
        private void AttachedSymbol_OnSymbolTypeKindOrDataTypeChanged(IItemCommonProperties TheItem)
        {
            SetNodeIcon();
        }

        /// <summary>
        /// Reacts on the Type change of the data to refresh the link to the subelements
        /// </summary>
        private void AttachedSymbol_OnManageSubElementsChanged(IItemCommonProperties TheItem)
        {
            this.DetachFromSubSymbols();

            // The child collection is copied first because removing nodes while enumerating Nodes
            // would break the loop.
            foreach (ISymbolsTreeNode node in new System.Collections.ArrayList(Nodes))
            {
                node.Detach();
                (node as TreeNode).Remove();
            }

            // Rebuilding reattaches to whatever SubSymbols list the subsymbol now has, or to none
            // if it is null.
            BuildNode();
        }

        /// <summary>
        /// Builds the node
        /// </summary>
        public void BuildNode()
        {
            SetNodeIcon();
            AttachedSymbol_OnNameChanged(null);
            if (_AttachedSubSymbol.SubSymbols != null)
            {
                // Existing subfields are replayed before subscribing, so none is added twice by an
                // event during the build.
                foreach (SubSymbol child in _AttachedSubSymbol.SubSymbols)
                    SubSymbols_OnSubSymbolAdded(child);
                AttachToSubSymbols();
            }
        }

        /// <summary>
        /// Based on symbol kind, data type kind chooses the image
        /// </summary>
        private void SetNodeIcon()
        {
            if (_AttachedSubSymbol != null)
            {
                // Undefined is shown with the ArrayOfByte icon; the image index is the kind value
                // plus 11.
                int ImageIndexFound = (_AttachedSubSymbol.DataTypeKind == DataTypeKind.Undefined ?
                        (int)DataTypeKind.ArrayOfByte : (int)_AttachedSubSymbol.DataTypeKind) + 11;
                ImageIndex = SelectedImageIndex = ImageIndexFound;
            }
        }

        /// <summary>
        /// Reacts on adding element to the subsymbols (add a new node for the subelements)
        /// </summary>
        private void SubSymbols_OnSubSymbolAdded(SubSymbol Element)
        {
            bool AutoSelect = !_InitialBuild && _AutoSelectOnAddElement;

            // Anything that is not a FieldSubSymbol is treated as an ArraySubSymbol.
            if (Element is FieldSubSymbol)
                new StructureSubSymbolNode(this, Element as FieldSubSymbol, AutoSelect);
            else
                new ArraySubSymbolNode(this, Element as ArraySubSymbol, AutoSelect);
        }

        /// <summary>
        /// Reacts on removing the symbol to dispatch an event to remove tree node item
        /// </summary>
        private void _AttachedSubSymbol_OnSymbolRemoving(IItemCommonProperties TheItem)
        {
            // Detach runs first while Parent is still set, then the node takes itself out of its
            // parent.
            Detach();
            Parent.Nodes.Remove(this);
        }

        /// <summary>
        /// Reacts on rremoving element to the subsymbols (nothing to do)
        /// </summary>
        private void SubSymbols_OnSubSymbolRemoved(SubSymbol Element)
        {
        }

        /// <summary>
        /// Reacts on item modified -> need refreshing of symbol display
        /// </summary>
        private void AttachedSubSymbol_OnItemModified(IItemCommonProperties TheItem)
        {
            if (_ModifiedFlagImage != TheItem.ModifiedFlag)
                AttachedSymbol_OnNameChanged(null);
        }

        /// <summary>
        /// Reacts on removing the symbol to dispatch an event to remove tree node item
        /// </summary>
        private void AttachedSymbol_OnSymbolRemoving(IItemCommonProperties TheItem)
        {
            Detach();
        }
        #endregion
    }
}
