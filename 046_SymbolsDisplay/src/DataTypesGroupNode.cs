/*
 * Mirrors one DataTypesGroup as a tree node. The constructor subscribes to the group's events,
 * adds the node to its parent and then creates one child node per element, nesting further group
 * nodes recursively. After that the tree follows the model through event handlers: elements added
 * to or removed from the group's DataTypes list create or drop child nodes, name and modified-flag
 * changes restyle the text, and removing the group detaches and drops this node. The context menu
 * is filled on first display, and its commands act on the model objects rather than on tree nodes
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay
    {
    public class DataTypesGroupNode : TreeNode, ISymbolsTreeNode
        {
        private DelayedContextualMenuStrip _ContextualMenu;
        private DataTypesGroup _AttachedGroup;
        /// <summary>
        /// Last ModifiedFlag value drawn into the node's colour; OnItemModified compares against it
        /// so it restyles only on a real change.
        /// </summary>
        private Boolean _ModifiedFlagImage;
        /// <summary>
        /// Stored and pushed down to children; when true, elements added after construction are
        /// passed as AutoVisible to their new nodes.
        /// </summary>
        private Boolean _AutoSelectOnAddElement;
        /// <summary>
        /// Passed unchanged to every child node this node creates, including the replacements made
        /// in QueryReplaceElement.
        /// </summary>
        private Boolean _HideSubElements;
        /// <summary>
        /// True only while the constructor runs, so the OnElementAdded calls made by BuildNode
        /// neither make new nodes visible nor move the TreeView selection.
        /// </summary>
        private Boolean _InitialBuild = true;

        public DataTypesGroupNode(TreeNode Parent, DataTypesGroup TheGroup, Boolean AutoVisible, Boolean HideSubElements)
            {
            _HideSubElements = HideSubElements;
            ImageIndex = 2;
            SelectedImageIndex = 3;
            _AttachedGroup = TheGroup;
            Attach();
            // Must come before BuildNode so the child nodes built next sit under a node that
            // already belongs to the tree; TreeView is null for a node outside any tree, and
            // EnsureVisible needs it too.
            Parent.Nodes.Add(this);          // FIRST ADD
            BuildNode();            // ... THEN BUILD NODE
            BuildContextualMenu();
            if (AutoVisible)
                { EnsureVisible(); }
            // From here on, OnElementAdded treats new elements as later additions and selects
            // their nodes.
            _InitialBuild = false;
            }
        public DataTypesGroup AttachedGroup 
            { get { return _AttachedGroup; } }

        #region ISymbolsTreeNode Members

        /// <summary>
        /// Setter only; it recurses through every child, so all children must implement
        /// ISymbolsTreeNode or the typed foreach throws InvalidCastException.
        /// </summary>
        public Boolean AutoSelectOnAddElement 
            { set 
                {
                _AutoSelectOnAddElement = value;
                foreach(ISymbolsTreeNode Child in Nodes)
                    { Child.AutoSelectOnAddElement = value; }
                } 
            } 

        /// <summary>
        /// Links both ways: the group's ReferenceTag points at this node and the node's Tag at the
        /// group, which the parent's OnElementRemoving uses to find this node by reference.
        /// </summary>
        public void Attach()
            {
            if (_AttachedGroup != null)
                {
                _AttachedGroup.OnNameChanged += new ItemCommonPropertiesEventHandler(DataTypesGroupNode_AttachedGroup_OnNameChanged);
                _AttachedGroup.DataTypes.OnElementAdded += new DataTypesListEventHandler(DataTypesGroupNode_AttachedGroup_OnElementAdded);
                _AttachedGroup.DataTypes.OnElementRemoving += new DataTypesListEventHandler(DataTypesGroupNode_AttachedGroup_OnElementRemoving);
                _AttachedGroup.OnItemModified += new ItemCommonPropertiesEventHandler(DataTypesGroupNode_AttachedGroup_OnItemModified);
                _AttachedGroup.OnGroupRemoving += new DataTypesGroupEventHandler(AttachedGroup_OnGroupRemoving);
                _AttachedGroup.ReferenceTag = this;
 
                Tag = _AttachedGroup;
                }
            }
        /// <summary>
        /// Undoes Attach; the new delegates remove the earlier subscriptions because delegate
        /// equality compares target and method. Afterwards _AttachedGroup is null, so members that
        /// dereference it, such as BuildNode or the menu code, would throw NullReferenceException.
        /// </summary>
        public void Detach()
            {
            if (_AttachedGroup != null)
                {
                _AttachedGroup.OnNameChanged -= new ItemCommonPropertiesEventHandler(DataTypesGroupNode_AttachedGroup_OnNameChanged);
                _AttachedGroup.DataTypes.OnElementAdded -= new DataTypesListEventHandler(DataTypesGroupNode_AttachedGroup_OnElementAdded);
                _AttachedGroup.DataTypes.OnElementRemoving -= new DataTypesListEventHandler(DataTypesGroupNode_AttachedGroup_OnElementRemoving);
                _AttachedGroup.OnItemModified -= new ItemCommonPropertiesEventHandler(DataTypesGroupNode_AttachedGroup_OnItemModified);
                _AttachedGroup.OnGroupRemoving -= new DataTypesGroupEventHandler(AttachedGroup_OnGroupRemoving);
                _AttachedGroup.ReferenceTag = null;
                Tag = null;
                _AttachedGroup = null;
                }
            }
        public void BuildNode() 
            {
            // Reuses the event handlers to set text and colour and to create one child node per
            // existing element, passing null because those handlers do not read that argument.
            DataTypesGroupNode_AttachedGroup_OnNameChanged(null);
            foreach(DataTypeListItem Element in _AttachedGroup.DataTypes)
                { DataTypesGroupNode_AttachedGroup_OnElementAdded(null, Element); }
            }
        /// <summary>
        /// Expands this node and then, recursively, every descendant.
        /// </summary>
        public void DoExpend()
            {
            Expand();
            foreach(ISymbolsTreeNode Element in Nodes)
                { Element.DoExpend(); }
            }
        public void DoCollapse()
            {
            Collapse();
            foreach(ISymbolsTreeNode Element in Nodes)
                { Element.DoCollapse(); }
            }
        /// <summary>
        /// Swaps the node of a data type for a fresh node built for ByTheItem. The new node's class
        /// is picked by the new item's Kind, as in OnElementAdded, but with AutoVisible false.
        /// </summary>
        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem) 
            {
            TreeView.SuspendLayout();
            DataTypeNode CurrentNode = TheNode as DataTypeNode;
            DataTypeBase NewElement = ByTheItem as DataTypeBase;
            // Read before Remove, since IndexOf returns -1 once the node has left the collection;
            // the index is then passed to the new node's constructor.
            int NodeIdx = Nodes.IndexOf(CurrentNode);
            CurrentNode.Remove();
            switch(NewElement.Kind)
                { 
                case ComplexDataTypeKind.Array :
                    new ArrayDataTypeNode(this, ByTheItem as ArrayDataType, false, _HideSubElements, NodeIdx);
                    break;

                case ComplexDataTypeKind.Enumeration :
                case ComplexDataTypeKind.NamedType :
                    new DataTypeNode(this, ByTheItem as DataTypeBase, false, _HideSubElements, NodeIdx);
                    break;

                case ComplexDataTypeKind.FunctionBlock :
                    new FunctionBlockDataTypeNode(this, ByTheItem as FunctionBlockDataType, false, _HideSubElements, NodeIdx);
                    break;

                case ComplexDataTypeKind.Structure :
                    new StructureDataTypeNode(this, ByTheItem as StructureDataType, false, _HideSubElements, NodeIdx);
                    break;
                }

            TreeView.ResumeLayout();
            }
        /// <summary>
        /// Walks down nested groups to select a data type's node. Depth lists the path's groups
        /// with the outermost last: with Depth = [Inner, Outer], this node finds its child group
        /// Outer, trims Depth to [Inner] and recurses; Inner's node then sees an empty list and
        /// selects the direct child whose data type has the same ID. The caller's list is emptied
        /// on the way, and nothing is selected if a step finds no match.
        /// </summary>
        public void SelectNodeFromDataType(DataTypeBase WithComplexDataType, List<DataTypesGroup> Depth)
            {
            if (Depth.Count == 0)
                {
                foreach(TreeNode MyDataTypeNode in Nodes)
                    {
                    DataTypeNode Child = MyDataTypeNode as DataTypeNode;
                    if (Child != null && Child.AttachedDataType.ID == WithComplexDataType.ID)
                        {
                        TreeView.SelectedNode = Child;
                        return;
                        }
                    }
                }
            else
                {
                DataTypesGroup DataTypesGroup = Depth[Depth.Count - 1];
                foreach(TreeNode MyDataTypesGroupNode in Nodes)
                    {
                    DataTypesGroupNode Child = MyDataTypesGroupNode as DataTypesGroupNode;
                    if (Child != null && Child.AttachedGroup.ID == DataTypesGroup.ID)
                        {
                        Depth.RemoveAt(Depth.Count - 1);
                        Child.SelectNodeFromDataType(WithComplexDataType, Depth);
                        return;
                        }
                    }
                }
            }
        #endregion

        #region Contextual Menu MANAGEMENT
        /// <summary>
        /// Only creates the strip; FillContextualMenu adds the items when OnFirstDisplay fires.
        /// </summary>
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

            // Order matters: ContextuateMenu and ContextualMenu_Click address entries by their
            // position in this array, and "-" becomes a separator.
            String[] ContextualMenuContent = { SymbolsDisplay.Properties.Resources.NewArrayMenuItem, 
                                               SymbolsDisplay.Properties.Resources.NewStructureMenuItem,
                                               SymbolsDisplay.Properties.Resources.NewFunctionBlockMenuItem,
                                               SymbolsDisplay.Properties.Resources.NewEnumerationMenuItem,
                                               SymbolsDisplay.Properties.Resources.NewNamedTypeMenuItem,
                                               "-", 
                                               SymbolsDisplay.Properties.Resources.NewGroupMenuItem,
                                               SymbolsDisplay.Properties.Resources.MoveGroupUpMenuItem,
                                               SymbolsDisplay.Properties.Resources.DeleteGroupMenuItem };
            
            for(Int32 Idx = 0; Idx < ContextualMenuContent.Length; Idx++)
                {
                if (ContextualMenuContent[Idx] == "-")
                    { _ContextualMenu.Items.Add(new ToolStripSeparator()); }
                else
                    {
                    ToolStripMenuItem MenuItem = new ToolStripMenuItem();
                    MenuItem.Name = "cm" + Idx.ToString();
                    MenuItem.Size = new System.Drawing.Size(152, 22);
                    // Stores the position plus one; ContextualMenu_Click subtracts one to get back
                    // the array index used by its switch.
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
            // A read-only link disables the whole menu. Move Up is enabled only when the group has
            // a parent, since the command reparents it to that parent's parent.
            _ContextualMenu.Enabled = ! _AttachedGroup.AttachedToLink.ReadOnly;
            // Items[0] is [New Array]
            // Items[1] is [New Structure]
            // Items[2] is [New Function Block]
            // Items[3] is [New Enumeration]
            // Items[4] is [New Named Type]
            // Items[5] is [-]
            // Items[6] is [New group]
            // Items[7] is [Move Up]
            // Items[8] is [Remove]
            _ContextualMenu.Items[7].Enabled = _AttachedGroup.ParentGroup != null;
            }

        private void ContextualMenu_Click(object sender, EventArgs e)
            {
            // Recovers the array position from Tag; there is no case 5 because position 5 is the
            // separator, which has no click handler.
            Int32 MenuIdx = (Int32)(sender as ToolStripMenuItem).Tag - 1;
            try
                {
                switch(MenuIdx)
                    {
                    case 0 :        // New Array
                        {
                        // Each new item is given this group as owner and a name made of a kind
                        // prefix plus its ID, passed through MakeItemNameIECCompatibleName. No
                        // tree node is made here; a node for the element is created by
                        // OnElementAdded when the group's DataTypes list reports it.
                        ArrayDataType Dummy = new ArrayDataType(_AttachedGroup.AttachedToLink, _AttachedGroup, DataTypeKind.Int, null);
                        Dummy.Name = Utilities.MakeItemNameIECCompatibleName("Array_" + Dummy.ID);
                        break;
                        }

                    case 1 :        // New Structure
                        {
                        StructureDataType Dummy = DataTypeBase.Creates(ComplexDataTypeKind.Structure, _AttachedGroup.AttachedToLink, _AttachedGroup);
                        Dummy.Name = Utilities.MakeItemNameIECCompatibleName("Structure_" + Dummy.ID);
                        break;
                        }

                    case 2 :        // New Function Block
                        {
                        FunctionBlockDataType Dummy = DataTypeBase.Creates(ComplexDataTypeKind.FunctionBlock, _AttachedGroup.AttachedToLink, _AttachedGroup);
                        Dummy.Name = Utilities.MakeItemNameIECCompatibleName("FunctionBlock_" + Dummy.ID);
                        break;
                        }

                    case 3 :        // New Enumeration
                        {
                        EnumerationDataType Dummy = new EnumerationDataType(_AttachedGroup.AttachedToLink, _AttachedGroup, DataTypeKind.Int);
                        Dummy.Name = Utilities.MakeItemNameIECCompatibleName("Enumeration_" + Dummy.ID);
                        // A new enumeration starts with a single value, Val1, equal to 0.
                        ValueOfEnumerationDataType Val = new ValueOfEnumerationDataType("Val1", 0);
                        Dummy.Values.Add(Val);
                        break;
                        }

                    case 4 :        // New Named Type
                        {
                        NamedBasicDataType Dummy = new NamedBasicDataType(_AttachedGroup.AttachedToLink, _AttachedGroup, DataTypeKind.Int);
                        Dummy.Name = Utilities.MakeItemNameIECCompatibleName("NamedBasicType_" + Dummy.ID);
                        break;
                        }

                    case 6 :        // New group
                        {
                        DataTypesGroup Dummy = new DataTypesGroup(_AttachedGroup.AttachedToLink, _AttachedGroup);
                        Dummy.Name = Utilities.MakeItemNameIECCompatibleName("Group_" + Dummy.ID);
                        // Expands this group and all descendants so the new subgroup is shown.
                        DoExpend();
                        break;
                        }

                    case 7 :        // Move Up
                        {
                        // Checked again even though the menu entry is disabled without a parent;
                        // the group becomes a sibling of its current parent, under the
                        // grandparent.
                        if (_AttachedGroup.ParentGroup != null)
                            { _AttachedGroup.ParentGroup = _AttachedGroup.ParentGroup.ParentGroup; }
                        break;
                        }

                    case 8 :        // Remove
                        // The tree node is not removed here; AttachedGroup_OnGroupRemoving
                        // detaches it and drops it when the group raises OnGroupRemoving.
                        _AttachedGroup.Remove();
                        break;
                    }
                }
            catch(Exception Ex)
                {
                // Any exception from the model calls above is shown in a dialog owned by the
                // tree's top-level window instead of escaping the click handler.
                MessageBox.Show(TreeView.TopLevelControl, "Action not completed: \r\n" + Ex.Message, "Error", MessageBoxButtons.OK);
                }
            }
        #endregion
        
        #region EVENTS MANAGEMENT

        /// <summary>
        /// Blue text marks a modified group and black an unmodified one, and the flag that was
        /// drawn is remembered for OnItemModified. TheItem is not read, so BuildNode can pass null.
        /// </summary>
        private void DataTypesGroupNode_AttachedGroup_OnNameChanged(IItemCommonProperties TheItem) 
            { 
            if (_AttachedGroup.ModifiedFlag)
                { this.ForeColor = System.Drawing.Color.Blue; }
            else 
                { this.ForeColor = System.Drawing.Color.Black; }
            Text = _AttachedGroup.Name;
            _ModifiedFlagImage = _AttachedGroup.ModifiedFlag;
            }
        /// <summary>
        /// Creates the child node that matches the element's type: a nested DataTypesGroupNode for
        /// a group, otherwise a node class chosen by Kind, with Enumeration and NamedType sharing
        /// DataTypeNode. During the initial build new nodes are neither made visible nor selected.
        /// Later they become visible when AutoSelectOnAddElement is set, and the selection moves to
        /// the new node.
        /// </summary>
        private void DataTypesGroupNode_AttachedGroup_OnElementAdded(DataTypeList TheList, IItemCommonProperties Element)
            {
            Boolean SelectNode = (! _InitialBuild && _AutoSelectOnAddElement);
            TreeNode CreatedNode = null;
            if (Element is DataTypesGroup)
                { CreatedNode = new DataTypesGroupNode(this, Element as DataTypesGroup, SelectNode, _HideSubElements); }

            else 
                {
                // Every element that is not a group must be a DataTypeBase; otherwise the cast
                // yields null and reading Kind throws.
                switch((Element as DataTypeBase).Kind)
                    {
                    case ComplexDataTypeKind.Array :
                            CreatedNode = new ArrayDataTypeNode(this, Element as ArrayDataType, SelectNode, _HideSubElements);
                            break;
                    case ComplexDataTypeKind.Enumeration :
                    case ComplexDataTypeKind.NamedType :
                            CreatedNode = new DataTypeNode(this, Element as DataTypeBase, SelectNode, _HideSubElements);
                            break;
                    case ComplexDataTypeKind.FunctionBlock :
                            CreatedNode = new FunctionBlockDataTypeNode(this, Element as FunctionBlockDataType, SelectNode, _HideSubElements);
                            break;
                    case ComplexDataTypeKind.Structure :
                            CreatedNode = new StructureDataTypeNode(this, Element as StructureDataType, SelectNode, _HideSubElements);
                            break;
                    }
                }
            if (! _InitialBuild)
                { TreeView.SelectedNode = CreatedNode; }
            }

        private void DataTypesGroupNode_AttachedGroup_OnElementRemoving(DataTypeList TheList, IItemCommonProperties TheItem)
            {
            // Finds the child whose Tag is the removed item by reference, as
            // DataTypesGroupNode.Attach sets it. Only the first match is taken, and an unknown
            // item leaves the tree unchanged.
            TreeNode CandidateToRemove = null; 
            foreach(TreeNode Child in Nodes)
                {
                if (Child.Tag == TheItem)
                    { 
                    CandidateToRemove = Child; 
                    break;
                    }
                }

            // Detach runs before removal so the dropped node stops listening to its model object
            // before it leaves the tree.
            if (CandidateToRemove != null)
                {
                (CandidateToRemove as ISymbolsTreeNode).Detach();
                Nodes.Remove(CandidateToRemove);
                }
            }

        private void DataTypesGroupNode_AttachedGroup_OnItemModified(IItemCommonProperties TheItem) 
            {
            // Restyles only when the flag differs from the one last drawn, so further changes to
            // an already modified group leave the node untouched.
            if (_ModifiedFlagImage != TheItem.ModifiedFlag)
                {
                DataTypesGroupNode_AttachedGroup_OnNameChanged(null);
                }
            }

        private void AttachedGroup_OnGroupRemoving(DataTypesGroup TheItem)
            {
            // Unsubscribes first; Parent is read while this node is still in the tree, because it
            // becomes null once the node is removed.
            Detach();
            Parent.Nodes.Remove(this);
            }

        #endregion
        }
    }
