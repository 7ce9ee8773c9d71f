/*
 * Shows one dimension of an array data type as a leaf tree node, placed at the dimension's Order
 * among its parent's children. The constructor subscribes to the dimension's events, inserts the
 * node and sets its icon, text and colour. Later changes to start index, size, order or the
 * modified flag update the node through those handlers. A context menu, built only when the link
 * is writable and filled on first display, edits the owning array's dimension list, and the order
 * handler moves the node and re-evaluates which move commands are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay
    {
    public class DimensionNode : TreeNode, ISymbolsTreeNode
        {
        private DelayedContextualMenuStrip _ContextualMenu;
        private ArrayDimension _AttachedDimension;
        /// <summary>
        /// Last ModifiedFlag drawn; the modified handler restyles only when the dimension's flag
        /// differs from it.
        /// </summary>
        private Boolean _ModifiedFlagImage;
        /// <summary>
        /// When true, the constructor leaves the dimension's ReferenceTag unset.
        /// </summary>
        protected Boolean _HideSubElements;

        public DimensionNode(TreeNode Parent, ArrayDimension TheDimension, Boolean AutoVisible, Boolean HideSubElements)
            {
            _HideSubElements = HideSubElements;
            _AttachedDimension = TheDimension;
            // ReferenceTag points back at this node only when sub-elements are shown.
            if (! _HideSubElements)
                { TheDimension.ReferenceTag = this; }
            Tag = _AttachedDimension;

            Attach();            
            // Inserted at the dimension's Order so siblings appear in dimension order; this must
            // precede BuildNode and the TreeView use below, since a node outside a tree has no
            // TreeView.
            Parent.Nodes.Insert(TheDimension.Order, this);            // FIRST ADD
            BuildNode();            // ... THEN BUILD NODE
            if (AutoVisible)
                {
                EnsureVisible();
                TreeView.SelectedNode = this;
                }
            // A read-only link gets no menu, which leaves _ContextualMenu null; OnOrderChanged
            // checks for that.
            if (! TheDimension.BelongsTo.AttachedToLink.ReadOnly)
                { BuildContextualMenu(); }
            }
        #region ISymbolsTreeNode Members
        public ArrayDimension AttachedDimension 
            { get { return _AttachedDimension; } }

        /// <summary>
        /// Dimension nodes create no children, so this setting is ignored and DoExpend does
        /// nothing.
        /// </summary>
        public Boolean AutoSelectOnAddElement 
            { set { } } 

        /// <summary>
        /// Undoes Attach; new delegates with the same target and method remove the earlier
        /// subscriptions.
        /// </summary>
        public void Detach()
            {
            if (_AttachedDimension != null)
                {
                _AttachedDimension.OnItemModified -= new ItemCommonPropertiesEventHandler(DimensionNode_AttachedDimension_OnItemModified);
                _AttachedDimension.OnOrderChanged -= new ArrayDimentionEventHandler(DimensionNode_AttachedDimension_OnOrderChanged);
                _AttachedDimension.OnStartIndexChanged -= new ArrayDimentionEventHandler(DimensionNode_AttachedDimension_OnStartIndexOrSizeChanged);
                _AttachedDimension.OnSizeChanged -= new ArrayDimentionEventHandler(DimensionNode_AttachedDimension_OnStartIndexOrSizeChanged);
                Tag = null;
                _AttachedDimension = null;
                }
            }
        public void DoExpend()
            {
            }
        public void DoCollapse()
            {
            Collapse();
            foreach(ISymbolsTreeNode Child in Nodes)
                { Child.DoCollapse(); }
            }

        /// <summary>
        /// Runs the same refresh the handlers use, passing null because they read
        /// _AttachedDimension rather than their argument.
        /// </summary>
        public void BuildNode() 
            {
            SetNodeIcon();
            DimensionNode_AttachedDimension_OnStartIndexOrSizeChanged(null);
            DimensionNode_AttachedDimension_OnItemModified(null);            
            }

        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
            { }
        #endregion

        #region Contextual Menu MANAGEMENT
        private void BuildContextualMenu()
            {
            _ContextualMenu = new DelayedContextualMenuStrip();
            _ContextualMenu.Name = "contextMenuStrip1";
            _ContextualMenu.OnFirstDisplay += new EventHandler(FillContextualMenu);
            ContextMenuStrip = _ContextualMenu;
            }

        private void FillContextualMenu(Object Sender, EventArgs Args)
            {
            _ContextualMenu.SuspendLayout();
            _ContextualMenu.Size = new System.Drawing.Size(153, 142);

            // Positions matter: ContextuateMenu enables items 0 and 1, and ContextualMenu_Click
            // switches on the position recovered from Tag minus one, with the separators at 3 and
            // 6 having no case.
            String[] ContextualMenuContent = { "Move Up", "Move Down", "Remove", 
                                               "-",
                                               "Insert Before", "Add New",
                                               "-",
                                               "Delete" };
            
            for(Int32 Idx = 0; Idx < ContextualMenuContent.Length; Idx++)
                {
                if (ContextualMenuContent[Idx] == "-")
                    { _ContextualMenu.Items.Add(new ToolStripSeparator()); }
                else
                    {
                    ToolStripMenuItem MenuItem = new ToolStripMenuItem();
                    MenuItem.Name = "cm" + Idx.ToString();
                    MenuItem.Size = new System.Drawing.Size(152, 22);
                    MenuItem.Tag = Idx + 1;
                    MenuItem.Text = ContextualMenuContent[Idx];
                    MenuItem.Click += new EventHandler(ContextualMenu_Click);
                    _ContextualMenu.Items.Add(MenuItem);
                    }
                }
          
            ContextuateMenu();
        
            _ContextualMenu.ResumeLayout();
            }
        private void ContextuateMenu() 
            {
            // Move Up needs a dimension before this one and Move Down one after it: for an array
            // of 3 dimensions, Order 0 disables Move Up and Order 2 disables Move Down.
            _ContextualMenu.Items[0].Enabled = _AttachedDimension.Order > 0;
            _ContextualMenu.Items[1].Enabled = _AttachedDimension.Order < _AttachedDimension.BelongsTo.NumberOfDimensions - 1;
            }

        private void ContextualMenu_Click(object sender, EventArgs e)
            {
            Int32 MenuIdx = (Int32)(sender as ToolStripMenuItem).Tag - 1;
            ArrayDataType ArrayTypeOwner = _AttachedDimension.BelongsTo;
            switch(MenuIdx)
                {
                case 0 :        // Move Up
                    // Reordering acts only on the array's Dimensions list; this node changes
                    // position through OnOrderChanged.
                    _AttachedDimension.BelongsTo.Dimensions.ChangeDimensionOrderTo(_AttachedDimension.Order - 1, _AttachedDimension);
                    break;
                case 1 :        // Move Down
                    _AttachedDimension.BelongsTo.Dimensions.ChangeDimensionOrderTo(_AttachedDimension.Order + 1, _AttachedDimension);
                    break;
                case 2 :        // Remove
                    // Remove and Delete both take this dimension out of the owning array's
                    // Dimensions list.
                    _AttachedDimension.BelongsTo.Dimensions.Remove(_AttachedDimension);
                    break;
                case 4 :        // Insert before
                    // Creates a dimension at this one's Order, that is, just before it; Add New
                    // passes no position.
                    new ArrayDimension(ArrayTypeOwner, _AttachedDimension.Order);
                    break;
                case 5 :        // Add new
                    new ArrayDimension(ArrayTypeOwner);
                    break;
                case 7 :        // Delete
                    ArrayTypeOwner.Dimensions.Remove(_AttachedDimension);
                    break;
                }
            }
        #endregion
        
        #region EVENTS MANAGEMENT
        
        private void Attach()
            {
            if (_AttachedDimension != null)
                {
                Tag = _AttachedDimension;
                _AttachedDimension.OnItemModified += new ItemCommonPropertiesEventHandler(DimensionNode_AttachedDimension_OnItemModified);
                _AttachedDimension.OnOrderChanged += new ArrayDimentionEventHandler(DimensionNode_AttachedDimension_OnOrderChanged);
                _AttachedDimension.OnStartIndexChanged += new ArrayDimentionEventHandler(DimensionNode_AttachedDimension_OnStartIndexOrSizeChanged);
                _AttachedDimension.OnSizeChanged += new ArrayDimentionEventHandler(DimensionNode_AttachedDimension_OnStartIndexOrSizeChanged);
                }
            }

        private void SetNodeIcon()
            {
            // The icon follows the array's element kind: the index is the kind's integer value
            // plus 11, and an array whose kind is None uses DInt's icon.
            Int32 BaseIconIndx = (_AttachedDimension.BelongsTo.DataTypeKind == DataTypeKind.None) ? ((Int32)DataTypeKind.DInt) : ((Int32)_AttachedDimension.BelongsTo.DataTypeKind);
            Int32 Idx = BaseIconIndx + 11;
            ImageIndex = Idx;
            SelectedImageIndex = Idx;
            }

        private void DimensionNode_AttachedDimension_OnItemModified(IItemCommonProperties TheItem) 
            {
            // Blue marks a modified dimension and black an unmodified one; nothing changes while
            // the flag matches the one last drawn.
            if (_ModifiedFlagImage != _AttachedDimension.ModifiedFlag)
                {
                if (_AttachedDimension.ModifiedFlag)
                    { this.ForeColor = System.Drawing.Color.Blue; }
                else 
                    { this.ForeColor = System.Drawing.Color.Black; }
                _ModifiedFlagImage = _AttachedDimension.ModifiedFlag;
                }
            }
        private void DimensionNode_AttachedDimension_OnStartIndexOrSizeChanged(ArrayDimension TheDimension)
            {
            SetNodeIcon();
            // Text comes from the dimension's ToString and is refreshed together with the icon and
            // colour.
            Text = _AttachedDimension.ToString();
            DimensionNode_AttachedDimension_OnItemModified(null);            
            }
        private void DimensionNode_AttachedDimension_OnOrderChanged(ArrayDimension TheDimension)
            {
            // Moves the node to match the new Order. For example, a dimension moved from Order 0
            // to 1 is found at index 0, removed, and reinserted at index 1 among the remaining
            // children. A lone child, or a node already at its Order, is left where it is.
            TreeNode ParentNode = Parent;
            Int32 PreviousOrderInParent = ParentNode.Nodes.IndexOf(this);
            if (ParentNode.Nodes.Count > 1 && PreviousOrderInParent != _AttachedDimension.Order)
                {
                ParentNode.Nodes.Remove(this);
                ParentNode.Nodes.Insert(TheDimension.Order, this);
                // Items.Count > 0 means the menu has already been filled, so only then are Move Up
                // and Move Down re-evaluated for the new position.
                if (_ContextualMenu != null && _ContextualMenu.Items.Count > 0)
                    { ContextuateMenu(); }
                }
            }

        #endregion
        }
    }
