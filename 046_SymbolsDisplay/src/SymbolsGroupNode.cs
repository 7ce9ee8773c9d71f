using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using System.Drawing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay
{
    /// <summary>
    /// Symbols groups tree node , root and childs
    /// </summary>
	public class SymbolsGroupNode : TreeNode, ISymbolsTreeNode
	{
        /// <summary>
        /// Tree node for a SymbolsGroup. It holds symbol and sub-group nodes and follows the
        /// group's add, remove, rename and modify events.
        /// </summary>
        DelayedContextualMenuStrip	        _ContextualMenu = null;
        SymbolsGroup                        _AttachedGroup = null;
        Boolean                             _ModifiedFlagImage = false;
        Boolean                             _AutoSelectOnAddElement = false;
        Boolean                             _InitialBuild = true;
        /// <summary>
        /// Symbols group node constructor
        /// </summary>
        /// <param name="Parent">parent treenode</param>
        /// <param name="TheGroup">symbols group to attach</param>
        /// <param name="AutoVisible">make node visible in the tree</param>
        public SymbolsGroupNode(TreeNode Parent , SymbolsGroup TheGroup , Boolean AutoVisible)
		{
            // Image 4 is used when the node is not selected and image 5 when it is selected.
            ImageIndex                                              = 4;
            SelectedImageIndex                                      = 5;
            _AttachedGroup                                          = TheGroup;
            _AttachedGroup.ReferenceTag                             = this;
            Tag                                                     = _AttachedGroup;
            AttachToGroupEvents();
            // Adding to the parent before BuildNode means child nodes are built under a node that
            // is already in the tree.
            Parent.Nodes.Add(this);

            BuildNode();
            BuildContextualMenu();
            if(AutoVisible)
                EnsureVisible();
            _InitialBuild = false;
        }
        /// <summary>
        /// Set to True to automatically select the node if element is added, the element add mechanism
        /// used is the user interface since it is called by local events.
        /// </summary>
        public Boolean AutoSelectOnAddElement
        {
            set 
            {
                _AutoSelectOnAddElement = value;
                // Pushes the setting down to every existing child node, so the whole subtree
                // follows it.
                foreach(var Child in Nodes)
                    (Child as ISymbolsTreeNode).AutoSelectOnAddElement = value;
            }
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
        /// Attach to the symbols group events 
		/// </summary>
		public void AttachToGroupEvents()
		{
            _AttachedGroup.OnNameChanged                            += AttachedGroup_OnNameChanged;
            _AttachedGroup.OnItemModified                           += AttachedGroup_OnItemModified;
            _AttachedGroup.OnGroupRemoving                          += AttachedGroup_OnGroupRemoving;
            _AttachedGroup.Symbols.OnElementAdded                   += AttachedGroup_OnElementAdded;
            _AttachedGroup.Symbols.OnElementRemoving                += AttachedGroup_OnElementRemoving;
		}
        /// <summary>
        /// Detach from the symbols group events 
        /// </summary>
        public void Detach()
        {
            if(_AttachedGroup != null)
            {
                _AttachedGroup.OnNameChanged                        -= AttachedGroup_OnNameChanged;
                _AttachedGroup.OnItemModified                       -= AttachedGroup_OnItemModified;
                _AttachedGroup.OnGroupRemoving                      -= AttachedGroup_OnGroupRemoving;
                _AttachedGroup.Symbols.OnElementAdded               -= AttachedGroup_OnElementAdded;
                _AttachedGroup.Symbols.OnElementRemoving            -= AttachedGroup_OnElementRemoving;
                _AttachedGroup.ReferenceTag                         = null;
                Tag                                                 = null;
                _AttachedGroup                                      = null;
            }
        }
        /// <summary>
        /// Rename node when attached symbols group has been renamed
        /// </summary>
        /// <param name="TheItem"><see cref="IItemCommonProperties">Item</see> renamed</param>
        /// <remarks>Do not use the parameter </remarks>
        void AttachedGroup_OnNameChanged(IItemCommonProperties TheItem)
        {
            if(_AttachedGroup.ModifiedFlag)
                ForeColor = Color.Blue;
            else
                ForeColor = Color.Black;
            Text = _AttachedGroup.Name;
            _ModifiedFlagImage = _AttachedGroup.ModifiedFlag;
        }
        /// <summary>
        /// Build the node and the childs
        /// </summary>
        public void BuildNode()
        {
            AttachedGroup_OnNameChanged(null);
            // Passes null as the list, because the handler does not use it.
            foreach(SymbolsListItem TheSymbol in _AttachedGroup.Symbols)
                AttachedGroup_OnElementAdded(null , TheSymbol);
        }
        /// <summary>
        /// Expand the node
        /// </summary>
        public void DoExpend()
        {
            Expand();
            foreach(var Child in Nodes)
                (Child as ISymbolsTreeNode).DoExpend();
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
        /// Build the contextual menu of the node.
        /// </summary>
        void BuildContextualMenu()
        {
            _ContextualMenu             = new DelayedContextualMenuStrip();
            _ContextualMenu.Name        = "contextMenuStrip1";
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
			// Creating the Contextual menu
			_ContextualMenu.SuspendLayout();
			_ContextualMenu.Size				= new System.Drawing.Size(153 , 142);
			// Each entry's 1-based position becomes its Tag: 1 new symbol, 2 separator, 3 new
			// group, 4 move up, 5 delete. ContextuateMenu and ContextualMenu_Click depend on these
			// positions.
			String[] names						= {Properties.Resources.NewSymbolMenuItem , "-" , Properties.Resources.NewGroupMenuItem , Properties.Resources.MoveGroupUpMenuItem , Properties.Resources.DeleteGroupMenuItem};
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
            _ContextualMenu.Enabled = !_AttachedGroup.AttachedToLink.ReadOnly;
            // Items[3] is the "move group up" entry, which is enabled only for groups that have a
            // parent.
            _ContextualMenu.Items[3].Enabled = _AttachedGroup.ParentGroup != null;
        }
        /// <summary>
        /// Handle contextual menu
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs">arguments</see>.</param>
        void ContextualMenu_Click(Object sender , EventArgs e)
        {
            Int32 _val = (Int32)((ToolStripMenuItem)sender).Tag;
            try 
            {
                switch( _val )
                {
                    case 1: 
                        {
                            var _newSymbol          = new Symbol(_AttachedGroup.AttachedToLink , _AttachedGroup , DataTypeKind.McSymbol);
                            // The new ID is used for a unique default name, made IEC-compatible;
                            // the group's add event creates the node.
                            _newSymbol.Name         = Utilities.MakeItemNameIECCompatibleName("Symbol_" + _newSymbol.ID);
                            break;
                        }
                    case 3: 
                        {
                            var _newGroup           = new SymbolsGroup(_AttachedGroup.AttachedToLink , _AttachedGroup);
                            _newGroup.Name          = Utilities.MakeItemNameIECCompatibleName("Group_" + _newGroup.ID); 
                            // Expands so the newly created child group can be seen.
                            DoExpend();
                            break;
                        }
                    case 4: 
                        {   
                            var _isExpanded = IsExpanded;
                            if(_AttachedGroup.ParentGroup != null)
                                _AttachedGroup.ParentGroup = _AttachedGroup.ParentGroup.ParentGroup;
                            if(_isExpanded)
                                DoExpend();
                            break;
                        }
                    case 5: _AttachedGroup.Remove(); break;
                }
            } 
            catch(Exception _ex) 
            {
                // Any failure from the model is shown to the user instead of escaping the click
                // handler.
                MessageBox.Show(TreeView.TopLevelControl ,  "Action not completed: \r\n" +  _ex.Message , "Error" , MessageBoxButtons.OK);
            }
		}

        /// <summary>
        /// Symbol or symbol group added to the group
        /// </summary>
        /// <param name="TheList">List the element was added to</param>
        /// <param name="Element">The <see cref="SymbolsListItem">element</see> added</param>
        void AttachedGroup_OnElementAdded(SymbolList TheList, IItemCommonProperties Element)
        {
            var _makeVisible = !_InitialBuild && _AutoSelectOnAddElement;
            TreeNode _node;
            if(Element is SymbolsGroup)
                _node = new SymbolsGroupNode(this , Element as SymbolsGroup , _makeVisible);
            else 
                _node = new SymbolNode(this , Element as Symbol , _makeVisible);
            // Selection after the initial build happens only when AutoSelectOnAddElement is on.
            if(_makeVisible)
                TreeView.SelectedNode = _node;
        }

        void AttachedGroup_OnElementRemoving(SymbolList TheList, IItemCommonProperties TheItem)
        {
            // Acts only when the item is changing owner; deletion is handled by the item's own
            // node through its removing event.
            if(TheItem.OwnerIsChanging)
            {   
                TreeNode _node            = null;
                for(Int32 _i = 0 ; _i < Nodes.Count ; ++_i)
                {
                    var _subnode          = Nodes[_i];
                    if(_subnode.Tag == TheItem)
                    {
                        _node             = _subnode;
                        break;
                    }
                }
                if(_node != null)
                {
                    (_node as ISymbolsTreeNode).Detach();
                    Nodes.Remove(_node);
                }
            }
        }
        /// <summary>
        /// Remove node
        /// </summary>
        /// <param name="TheItem"><see cref="IItemCommonProperties">Item</see> to remove</param>
        /// <remarks>Do not use the parameter </remarks>
        void AttachedGroup_OnGroupRemoving(IItemCommonProperties TheItem)
        {
            Detach();
            // Parent is used directly, so a group node must always be added under a parent.
            Parent.Nodes.Remove(this);
        }
        /// <summary>
        /// Change node font given modifiedflag
        /// </summary>
        /// <param name="TheItem"><see cref="IItemCommonProperties">Item</see> that changed</param>
        /// <remarks>Do not use the parameter </remarks>
        void AttachedGroup_OnItemModified(IItemCommonProperties TheItem)
        {
            if(_ModifiedFlagImage != TheItem.ModifiedFlag)
                AttachedGroup_OnNameChanged(null);
        }

    }
}
