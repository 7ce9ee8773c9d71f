using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using System.Drawing;

namespace SymbolsDisplay
{
	/// <summary>
	/// Tree node that mirrors one Symbol and its structure or array sub-symbols, and keeps itself
	/// in step by listening to the symbol's events until Detach is called.
	/// </summary>
	public class SymbolNode : TreeNode, ISymbolsTreeNode
	{
		DelayedContextualMenuStrip	        _ContextualMenu = null;
        SubSymbolList                       _AttachedSubSymbolList = null;
        Symbol                              _AttachedSymbol = null;
        bool                                _ModifiedFlagImage = false;
        bool                                _AutoSelectOnAddElement = false;
        /// <summary>
        /// True only while the constructor runs, so sub-nodes created during the first build are
        /// never auto-selected or made visible.
        /// </summary>
        bool                                _InitialBuild = true;
        /// <summary>
        /// Symbol node constructor
        /// </summary>
        /// <param name="Parent">parent treenode</param>
        /// <param name="TheSymbol">Symbol to attach</param>
        /// <param name="AutoVisible">Make node visible in the tree</param>
        public SymbolNode(TreeNode Parent , Symbol TheSymbol , Boolean AutoVisible)
		{
            _AttachedSymbol                             = TheSymbol;
            // Back-reference from the symbol to its node; Detach clears it so the symbol does not
            // keep a removed node alive.
            _AttachedSymbol.ReferenceTag                = this;
            Tag                                         = _AttachedSymbol;

            // Subscribes before the node is added and built, so a change raised during the build
            // is still seen.
            AttachToSymbolEvents();
            // The node must be in the tree before BuildNode, because the name handler reads
            // TreeView.Font and would fail on a detached node.
            Parent.Nodes.Add(this);

            BuildNode();
            BuildContextualMenu();
            if(AutoVisible)
            {
                EnsureVisible();
                // TreeView is only non-null here because the node was added to its parent above.
                TreeView.SelectedNode = this;
            }
            _InitialBuild = false;
        }
        /// <summary>
        /// Set to True to automatically select the node if element is added, the element add mechanism
        /// used is the user interface since it is called by local events.
        /// </summary>
        public Boolean AutoSelectOnAddElement
        {
            // Only takes effect for sub-symbols added after construction, because _InitialBuild
            // blocks it during the first build.
            set {_AutoSelectOnAddElement = value;}
        }
        /// <summary>
        /// Expand the node
        /// </summary>
        public void DoExpend()
        {
        }
        /// <summary>
        /// Collapse the node
        /// </summary>
        public void DoCollapse()
        {
            Collapse();
            foreach(var Child in Nodes)
                (Child as ISymbolsTreeNode).DoCollapse();
        }
        /// <summary>
        /// Event fired by sub nodes when a subelement is going to be changed,
        /// this event allows to replace the element that change into the new subsymbol
        /// </summary>
        /// <param name="TheNode">Node querying the change</param>
        /// <param name="ByTheItem">New subsymbol</param>
        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
        {
        }
        /// <summary>
        /// Build the contextual menu of the node.
        /// </summary>
        void BuildContextualMenu()
        {
            _ContextualMenu             = new DelayedContextualMenuStrip();
            _ContextualMenu.Name        = "contextMenuStrip1";
            // Items are created on first display only, so building many nodes does not create many
            // unused menu items.
            _ContextualMenu.OnFirstDisplay += FillContextualMenu;
            ContextMenuStrip            = _ContextualMenu;
        }
        /// <summary>
        /// Fills the contextual menu.
        /// </summary>
        /// <param name="Sender">The <see cref="ContextMenuStrip">context menu</see>.</param>
        /// <param name="Args">The <see cref="EventArgs">arguments</see>.</param>
        private void FillContextualMenu(Object Sender , EventArgs Args)
        {
            // Unsubscribes at once so the items are added only once, even if the menu is shown
            // again.
            _ContextualMenu.OnFirstDisplay      -= FillContextualMenu;
            _ContextualMenu.SuspendLayout();
            _ContextualMenu.Size				= new System.Drawing.Size(153 , 142);
            String[] names						= {Properties.Resources.DeleteSymbolMenuItem};
            Int32 _index						= 0;
            foreach(String name in names)
            {
                if(name == "-")
                    _ContextualMenu.Items.Add(new ToolStripSeparator());
                else
                {
                    ToolStripMenuItem _nItem	= new ToolStripMenuItem();
                    _nItem.Name					= "cm" + _index.ToString();
                    _nItem.Size					= new System.Drawing.Size(152 , 22);
                    // Tag is the 1-based position in names, and ContextualMenu_Click switches on
                    // it; separators also take a position, so adding an entry shifts every later
                    // tag.
                    _nItem.Tag					= _index+1;
                    _nItem.Text					= name;
                    _nItem.Click				+= ContextualMenu_Click;
                    _ContextualMenu.Items.Add(_nItem);
                }
                ++_index;
            }
            ContextuateMenu();
            _ContextualMenu.ResumeLayout();
        }
        /// <summary>
        /// Contextuate the contextual menu, that is asking for the contextual menu status
        /// </summary>
        void ContextuateMenu()
        {
            // Read once when the menu is first filled, so a later change to ReadOnly is not
            // reflected.
            _ContextualMenu.Enabled = !_AttachedSymbol.AttachedToLink.ReadOnly;
        }
        /// <summary>
        /// Handle contextual menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs">arguments</see>.</param>
        void ContextualMenu_Click(Object sender , EventArgs e)
        {
            Int32 _val = (Int32)((ToolStripMenuItem)sender).Tag;
            switch( _val )
            {
                // Removal raises OnSymbolRemoving, and that handler takes the node out of the
                // tree.
                case 1: _AttachedSymbol.Remove(); break;
            }
        }
        /// <summary>
        /// Attache to the symbol events
        /// </summary>
        public void AttachToSymbolEvents()
        {
            _AttachedSymbol.OnNameChanged                           += AttachedSymbol_OnNameChanged;
            _AttachedSymbol.OnDataTypeKindChanged                   += AttachedSymbol_OnDataTypeKindOrDataTypeChanged;
            _AttachedSymbol.OnSymbolDataTypeChanged                 += AttachedSymbol_OnDataTypeKindOrDataTypeChanged;
            _AttachedSymbol.OnManageSubElementsChanged              += AttachedSymbol_OnManageSubElementsChanged;
            _AttachedSymbol.OnItemModified                          += AttachedSymbol_OnItemModified;
            _AttachedSymbol.OnSymbolRemoving                        += AttachedSymbol_OnSymbolRemoving;
        }
        /// <summary>
        /// Detach from the symbol events
        /// </summary>
        public void Detach()
        {
            // Guard makes Detach safe to call more than once, as both the removing handler and the
            // parent group can call it.
            if(_AttachedSymbol != null)
            {
                _AttachedSymbol.OnNameChanged                       -= AttachedSymbol_OnNameChanged;
                _AttachedSymbol.OnDataTypeKindChanged               -= AttachedSymbol_OnDataTypeKindOrDataTypeChanged;
                _AttachedSymbol.OnSymbolDataTypeChanged             -= AttachedSymbol_OnDataTypeKindOrDataTypeChanged;
                _AttachedSymbol.OnManageSubElementsChanged          -= AttachedSymbol_OnManageSubElementsChanged;
                _AttachedSymbol.OnItemModified                      -= AttachedSymbol_OnItemModified;
                _AttachedSymbol.OnSymbolRemoving                    -= AttachedSymbol_OnSymbolRemoving;
                _AttachedSymbol.ReferenceTag                        = null;
                // Must run before _AttachedSymbol is cleared; it works from its own list
                // reference.
                DetachFromSubSymbols();
                Tag                                                 = null;
                _AttachedSymbol                                     = null;
            }
        }
        /// <summary>
        /// Attach to the subsymbol list events
        /// </summary>
        void AttachToSubSymbolsList()
        {
            if(_AttachedSymbol.SubSymbols != null)
            {
                _AttachedSubSymbolList                              = _AttachedSymbol.SubSymbols;
                _AttachedSymbol.SubSymbols.OnSubSymbolAdded         += SubSymbols_OnSubSymbolAdded;
                _AttachedSymbol.SubSymbols.OnSubSymbolMoved         += SubSymbols_OnSubSymbolMoved;
                _AttachedSymbol.SubSymbols.OnSubSymbolRemoving      += SubSymbols_OnSubSymbolRemoving;
            }
        }
        /// <summary>
        /// Detach from the subsymbol events
        /// </summary>
        void DetachFromSubSymbols()
        {
            if(_AttachedSubSymbolList != null)
            {
                _AttachedSubSymbolList.OnSubSymbolAdded             -= SubSymbols_OnSubSymbolAdded;
                _AttachedSubSymbolList.OnSubSymbolMoved             -= SubSymbols_OnSubSymbolMoved;
                _AttachedSubSymbolList.OnSubSymbolRemoving          -= SubSymbols_OnSubSymbolRemoving;
                _AttachedSubSymbolList                              = null;
            }

        }
        /// <summary>
        /// Rename node when attached symbol has been renamed
        /// </summary>
        /// <param name="TheItem">Item renamed</param>
        /// <remarks>Do not use the parameter </remarks>
        void AttachedSymbol_OnNameChanged(IItemCommonProperties TheItem)
        {
            // Modified symbols are drawn bold and blue. Each call creates a new Font because the
            // style depends on the flag.
            if(_AttachedSymbol.ModifiedFlag)
            {
                ForeColor = Color.Blue;
                NodeFont = new System.Drawing.Font(TreeView.Font , System.Drawing.FontStyle.Bold);
            }
            else
            {
                ForeColor = Color.Black;
                NodeFont = new System.Drawing.Font(TreeView.Font , System.Drawing.FontStyle.Regular);
            }
            Text = _AttachedSymbol.Name;
            // The suffix marks the origin: none for local, " *" for imported, " **" for shared.
            // Any other origin keeps the bare name set just above.
            switch(_AttachedSymbol.Origin)
            {
                case OriginType.Local:               Text = _AttachedSymbol.Name;                                break;
                case OriginType.Imported:            Text = _AttachedSymbol.Name + " *";     break;
                case OriginType.Shared:              Text = _AttachedSymbol.Name + " **";   break;                
            }
            // Remembers the drawn state so OnItemModified repaints only when the flag really
            // changes.
            _ModifiedFlagImage = _AttachedSymbol.ModifiedFlag;
        }
        /// <summary> 
        /// Change the node image .
        /// </summary>
        /// <param name="TheItem">Item changed</param>
        /// <remarks>Do not use the parameter </remarks>
        void AttachedSymbol_OnDataTypeKindOrDataTypeChanged(IItemCommonProperties TheItem)
        {
            SetNodeIcon();
        }
        /// <summary>
        /// Change the node childs.
        /// </summary>
        /// <param name="TheItem">Item changed</param>
        void AttachedSymbol_OnManageSubElementsChanged(IItemCommonProperties TheItem)
        {
            // Turning sub-elements off only unsubscribes; nodes that were already built stay in
            // place.
            if(_AttachedSymbol.ManageSubElements)
            {
                // Rebuilds from scratch so nodes left from an earlier build are not duplicated.
                DetachFromSubSymbols();
                foreach(TreeNode _child in Nodes)
                {
                    if(_child is StructureSubSymbolNode)
                        (_child as StructureSubSymbolNode).Detach();
                    else if(_child is ArraySubSymbolNode)
                        (_child as ArraySubSymbolNode).Detach();
                }
                Nodes.Clear();
                BuildSubNodes();
            }
            else
                DetachFromSubSymbols();
        }
        /// <summary>
        /// Build node and cihld nodes
        /// </summary>
        public void BuildNode()
        {
            SetNodeIcon();
            // Passes null because the handler reads the attached symbol and ignores its parameter.
            AttachedSymbol_OnNameChanged(null);
            BuildSubNodes();
        }
        /// <summary>
        /// Build sub nodes, attach to the subsymbols events
        /// </summary>
        public void BuildSubNodes()
        {
            if(_AttachedSymbol.SubSymbols != null)
            {
                // Existing sub-symbols are added through the same handler that serves live
                // additions, so both paths build identical nodes.
                foreach(SubSymbol _subSymbol in _AttachedSymbol.SubSymbols)    
                    SubSymbols_OnSubSymbolAdded(_subSymbol);
                // Subscribes after the loop, so existing elements are not added twice.
                AttachToSubSymbolsList();
            }
        }
        /// <summary>
        /// Depends on the symbol data type kind,
        /// change the node image index
        /// (McSymbol always have a data type kind if local , but do not if not)
        /// </summary>
        void SetNodeIcon()
        {
            // DataTypeKind.None is mapped to 22; with the +11 offset below, a None symbol uses
            // image 33, and any other kind uses its enum value plus 11.
            var _icon = (_AttachedSymbol.DataTypeKind == DataTypeKind.None)?22:(Int32)_AttachedSymbol.DataTypeKind;
            ImageIndex = _icon+11;           
            SelectedImageIndex = _icon+11;           
        }
        /// <summary>
        /// sub symbols added
        /// </summary>
        /// <param name="Element">The <see cref="SubSymbol">element</see> added</param>
        void SubSymbols_OnSubSymbolAdded(SubSymbol Element)
        {
            // Auto-selection applies only to additions after construction and only when the caller
            // asked for it.
            var _makeVisible = (!_InitialBuild) && _AutoSelectOnAddElement;
            // Every sub-symbol that is not a FieldSubSymbol is treated as an ArraySubSymbol.
            if(Element is FieldSubSymbol)
                new StructureSubSymbolNode(this , (Element as FieldSubSymbol) , _makeVisible);
            else 
                new ArraySubSymbolNode(this , (Element as ArraySubSymbol) , _makeVisible);
        }
        /// <summary>
        /// Element has been moved, move the node
        /// </summary>
        /// <param name="Element">The <see cref="SubSymbol">element</see> moved</param>
        void SubSymbols_OnSubSymbolMoved(SubSymbol Element)
        {
            TreeNode _node = null;
            if(Element is FieldSubSymbol)
            {
                // The typed foreach casts every child, so it assumes all children share one
                // sub-node type.
                foreach(StructureSubSymbolNode _subnode in Nodes)
                    if( _subnode.AttachedSubSymbol == Element)
                    {
                        _node = _subnode;
                        break;
                    }
            }
            else 
            {
                foreach(ArraySubSymbolNode _subnode in Nodes)
                    if( _subnode.AttachedSubSymbol == Element)
                    {
                        _node = _subnode;
                        break;
                    }
            }
            // Re-inserts only when the position differs, so a move to the same Order does not
            // cause a needless remove and insert.
            if(_node != null && _node.Index != Element.Order)
            {
                _node.Remove();
                Nodes.Insert((Int32)Element.Order , _node);
            }
        }
        /// <summary>
        /// Remove the node
        /// </summary>
        /// <param name="Element">Element wich will be removed</param>
        void SubSymbols_OnSubSymbolRemoving(SubSymbol Element)
        {
            // Removal may arrive after Detach or after the type was cleared; without this guard
            // the type lookup below would throw.
            if(_AttachedSymbol == null || _AttachedSymbol.AttachedType == null)
                return;
            // Both structure kinds have field sub-nodes; every other kind is treated as an array.
            if(_AttachedSymbol.SubSymbols.AttachedType.Kind == ComplexDataTypeKind.Structure || _AttachedSymbol.SubSymbols.AttachedType.Kind == ComplexDataTypeKind.Structure32)
            {
                foreach(StructureSubSymbolNode _node in Nodes)
                    if(_node.AttachedSubSymbol == Element)
                    {
                        // The node leaves the tree before its events are dropped, so no event can
                        // reach a node that is still shown but detached.
                        _node.Remove();
                        _node.Detach();
                        break;
                    }
            }
            else 
            {
                foreach(ArraySubSymbolNode _node in Nodes)
                    if(_node.AttachedSubSymbol == Element)
                    {
                        _node.Remove();
                        _node.Detach();
                        break;
                    }
            }
        }
        /// <summary>
        /// Change node font whenever symbol attribute modifiedflag is true
        /// </summary>
        /// <param name="TheItem">Item changed</param>
        /// <remarks>Do not use the parameter </remarks>
        void AttachedSymbol_OnItemModified(IItemCommonProperties TheItem)
        {
            // Repaints only when the modified state differs from the one last drawn.
            if(_ModifiedFlagImage != TheItem.ModifiedFlag)
                AttachedSymbol_OnNameChanged(null);
        }
        /// <summary>
        /// Symbol is removing , remove the node from the tree
        /// </summary>
        /// <param name="TheItem">Item which will be removed</param>
        /// <remarks>Do not use the parameter </remarks>
        void AttachedSymbol_OnSymbolRemoving(IItemCommonProperties TheItem)
        {
            // Detaches before removal, because Parent is still needed and the symbol must not call
            // back into a removed node.
            Detach();
            Parent.Nodes.Remove(this);   
        }

    }
}
