/*
 * Top "Data Types" node of a SymbolsTreeView; it mirrors the link's DataTypeList and shows the
 * link's status in its icon. The constructor subscribes to the list's add and remove events and to
 * the link-status event. It then builds one child per existing element through the same handler
 * used for later additions. The element type decides the kind of child: a group node, or an array,
 * named, function block or structure node. The context menu creates new types or groups against
 * the link rather than creating nodes. SelectNodeFromDataType and QueryReplaceElement let other
 * code select or rebuild one child.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;
using System.Drawing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay
{
    public class MainDataTypesNode :
      TreeNode,
      ISymbolsTreeNode
    {
        private DelayedContextualMenuStrip _ContextualMenu;
        private DataTypeList _AttachedDataTypeList;
        private SymbolsTreeView _TreeView;
        private bool _AutoSelectOnAddElement;
        private bool _HideSubElements;
        /// <summary>
        /// Stays true until the end of the constructor, so children built from existing elements
        /// are never auto-selected.
        /// </summary>
        private bool _InitialBuild = true;

        public MainDataTypesNode(
            SymbolsTreeView TheTreeView,
            ISymbolsLink TheLink,
            bool HideSubElements)
            :
            base()
        {
            // Stored first because BuildContextualMenu reads it and every child constructor
            // receives it.
            _HideSubElements = HideSubElements;

            ImageIndex = SelectedImageIndex = 0;
            _TreeView = TheTreeView;
            Text = "Data Types";
            _AttachedDataTypeList = TheLink.DataTypes;
            _AttachedDataTypeList.ReferenceTag = this;
            Tag = _AttachedDataTypeList;
            // Added as a top-level node of the tree. _TreeView is also kept so that Detach and the
            // status handler can reach TheLink.
            _TreeView.Nodes.Add(this);

            // The subscriptions are made before BuildNode; the add handler serves both live
            // additions and the initial replay.
            _AttachedDataTypeList.OnElementAdded += new DataTypesListEventHandler(AttachedDataTypeList_OnElementAdded);
            _AttachedDataTypeList.OnElementRemoving += new DataTypesListEventHandler(_AttachedDataTypeList_OnElementRemoving);
            TheLink.OnSymbolsLinkSourceApplicativeStatusChanged += new LinkEventHandler(WhenSymbolsLinkSourceApplicativeStatusChanged);
            // Called directly with nulls to set the first icon; the handler reads the status from
            // _TreeView.TheLink and ignores its arguments.
            WhenSymbolsLinkSourceApplicativeStatusChanged(null, null);
            BuildNode();
            BuildContextualMenu();
            _InitialBuild = false;
		}

        // IMPLEMENTATION == ISymbolsNode
        public bool AutoSelectOnAddElement
        {
            set
            {
                // The value is kept for future additions and pushed to every current child; the
                // cast assumes each child implements ISymbolsTreeNode.
                _AutoSelectOnAddElement = value;
                foreach (TreeNode SubNode in Nodes)
                {
                    (SubNode as ISymbolsTreeNode).AutoSelectOnAddElement = value;
                }
            }
        }
        public void Detach()
        {
            // Unsubscribes the same three handlers the constructor added. The child nodes are not
            // detached here.
            _AttachedDataTypeList.ReferenceTag = null;
            _AttachedDataTypeList.OnElementAdded -= new DataTypesListEventHandler(AttachedDataTypeList_OnElementAdded);
            _AttachedDataTypeList.OnElementRemoving -= new DataTypesListEventHandler(_AttachedDataTypeList_OnElementRemoving);
            _TreeView.TheLink.OnSymbolsLinkSourceApplicativeStatusChanged -= new LinkEventHandler(WhenSymbolsLinkSourceApplicativeStatusChanged);
            Tag = null;
            _AttachedDataTypeList = null;
        }

        public void BuildNode()
        {
            // Replays each existing element through the add handler with a null list;
            // _InitialBuild is still true, so nothing is selected.
            foreach( DataTypeListItem SubDataType in _AttachedDataTypeList )
            {
                this.AttachedDataTypeList_OnElementAdded( null, SubDataType );
            }
        }

        public void DoExpend()
        {
            // Expands this node as well as its descendants, while DoCollapse collapses only the
            // children and leaves this top node open.
            Expand(); // Expend itself

            foreach (TreeNode SubNode in Nodes)
            {
                (SubNode as ISymbolsTreeNode).DoExpend(); // Expend its sub nodes
            }
        }
        public void DoCollapse()
        {
            foreach (TreeNode SubNode in Nodes)
            {
                (SubNode as ISymbolsTreeNode).DoCollapse(); // Collapse its sub nodes
            }
        }

        /// <summary>
        /// The path is collected from the innermost group outward. A type in group B inside group A
        /// gives [B, A], so A, the last entry, is a direct child of this node.
        /// </summary>
        public void SelectNodeFromDataType( DataTypeBase WithComplexDataType )
        {
            List<DataTypesGroup> DataTypePath = new List<DataTypesGroup>();
            for( DataTypesGroup Group = WithComplexDataType.GroupOwner;
                    Group != null; 
                        Group = Group.ParentGroup )
            {
                DataTypePath.Add( Group );
            }
            // With no group, the type sits directly under this node and is matched by ID; the `as`
            // cast also accepts types derived from DataTypeNode.
            if( DataTypePath.Count == 0 )
            {
                foreach( TreeNode MyNode in Nodes )
                {
                    DataTypeNode MyNodeD = MyNode as DataTypeNode;
                    if( (MyNodeD != null) &&
                        (MyNodeD.AttachedDataType.ID == WithComplexDataType.ID ))
                    {
                        TreeView.SelectedNode = MyNodeD;
                        return;
                    }
                }
            }
            else
            {
                DataTypesGroup ToFind = DataTypePath[DataTypePath.Count-1];
                foreach( TreeNode MyNode in Nodes )
                {
                    DataTypesGroupNode MyNodeG = MyNode as DataTypesGroupNode;
                    if( (MyNodeG != null) && (MyNodeG.AttachedGroup.ID == ToFind.ID ))
                    {
                        // The matched top-level group is removed from the path before delegating,
                        // so in the example the group node receives [B].
                        DataTypePath.RemoveAt( DataTypePath.Count-1 );
                        MyNodeG.SelectNodeFromDataType( WithComplexDataType, DataTypePath );
                        return;
                    }

                }
            }
            // Reached only when no child matched, in which case the selection is left unchanged.
            DataTypePath.Clear();
            DataTypePath = null;
        }

        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
        {
            // Layout is suspended around the remove-and-insert, so the tree is not redrawn in
            // between.
            TreeView.SuspendLayout();
			TreeNode oldNode = TheNode as TreeNode;
            DataTypeBase dtb = ByTheItem as DataTypeBase;

			// The index is taken before removal so the replacement can be created at the same
			// position through the constructors that take an index.
			int NodeIndex =	Nodes.IndexOf( oldNode );
			oldNode.Remove();

            // For any Kind without a case, the old node is removed and no replacement is created.
            switch (dtb.Kind)
            {
                case ComplexDataTypeKind.Array:
                    new ArrayDataTypeNode(this, (ByTheItem as ArrayDataType), false, _HideSubElements, NodeIndex);
                    break;
                case ComplexDataTypeKind.UserNamedBasicType:
                case ComplexDataTypeKind.SystemNamedBasicType:
                    new DataTypeNode(this, (ByTheItem as DataTypeBase), false, _HideSubElements, NodeIndex);
                    break;
                case ComplexDataTypeKind.FunctionBlock:
                    new FunctionBlockDataTypeNode(this, (ByTheItem as FunctionBlockDataType), false, _HideSubElements, NodeIndex);
                    break;
                case ComplexDataTypeKind.Structure:
                    new StructureDataTypeNode(this, (ByTheItem as StructureDataType), false, _HideSubElements, NodeIndex);
                    break;
            }

            TreeView.ResumeLayout();
        }

        // PRIVATE FIELD LIST
        private void BuildContextualMenu()
        {
            // When sub-elements are hidden, no menu is attached at all.
            if (_HideSubElements)
            {
                return;
            }

            _ContextualMenu = new DelayedContextualMenuStrip();
            _ContextualMenu.Name = "contextMenuStrip1";
            _ContextualMenu.OnFirstDisplay += new EventHandler(FillContextualMenu);
            this.ContextMenuStrip = _ContextualMenu;
        }
        private void FillContextualMenu(object Sender, EventArgs Args)
        {
            // Unsubscribing here ensures the items are added only once, even if OnFirstDisplay
            // fires again.
            _ContextualMenu.OnFirstDisplay -= new EventHandler(FillContextualMenu);

            // The creators get Tags 1 to 5. The separator uses up index 5, so New Group gets Tag
            // 7, which matches the switch in ContextualMenu_Click.
            string[] ContextualMenus ={ Properties.Resources.NewArrayMenuItem,
                Properties.Resources.NewStructureMenuItem, 
                Properties.Resources.NewFunctionBlockMenuItem,
                Properties.Resources.NewEnumerationMenuItem,
                Properties.Resources.NewNamedTypeMenuItem,
                "-", 
                Properties.Resources.NewGroupMenuItem};

            ToolStripMenuItem TheMenu;
            int I = 0;

            _ContextualMenu.SuspendLayout();
            _ContextualMenu.Size = new System.Drawing.Size(153, 142);
            foreach (string CM in ContextualMenus)
            {
                if (CM == "-" )
                {
                    _ContextualMenu.Items.Add(new ToolStripSeparator());
                }
                else
                {
                    TheMenu = new ToolStripMenuItem();
                    // 
                    // cm'
                    // 
                    TheMenu.Name = "cm" + I.ToString();
                    TheMenu.Size = new System.Drawing.Size(152, 22);
                    TheMenu.Tag = I + 1;
                    TheMenu.Text = CM;
                    TheMenu.Click += new EventHandler(ContextualMenu_Click);
                    _ContextualMenu.Items.Add(TheMenu);
                }
                I++;
            }
            ContextuateMenu();
            _ContextualMenu.ResumeLayout();
        }
        private void ContextuateMenu()
        {
            // The whole menu is disabled on a read-only link. This menu is only built when
            // _HideSubElements is false, so in practice that term here is always true.
            _ContextualMenu.Enabled = !_AttachedDataTypeList.AttachedToLink.ReadOnly && !_HideSubElements;
        }
        private void ContextualMenu_Click(object sender, EventArgs e)
        {
            int TheMenu = (int)(sender as ToolStripMenuItem).Tag;
            try
            {
                switch (TheMenu)
                {
                    case 1: // New Array
                        ArrayDataType NewArray = new ArrayDataType(_AttachedDataTypeList.AttachedToLink,
                            null,
                            DataTypeKind.Boolean,
                            null);
                        // The name is set after construction because it uses the generated ID: an
                        // ID of 12 gives "Array_12", which is then passed through
                        // MakeItemNameIECCompatibleName.
                        NewArray.Name = Utilities.MakeItemNameIECCompatibleName("Array_" + NewArray.ID);
                        break;
                    case 2: // New Structure
                        StructureDataType NewStructure = DataTypeBase.Creates(ComplexDataTypeKind.Structure,
                            _AttachedDataTypeList.AttachedToLink,
                            null);
                        NewStructure.Name = Utilities.MakeItemNameIECCompatibleName("Structure_" + NewStructure.ID);
                        break;
                    case 3: // New FunctionBlock
                        FunctionBlockDataType NewFunctionBlock = DataTypeBase.Creates(ComplexDataTypeKind.FunctionBlock,
                            _AttachedDataTypeList.AttachedToLink,
                            null);
                        NewFunctionBlock.Name = Utilities.MakeItemNameIECCompatibleName("FunctionBlock_" + NewFunctionBlock.ID);
                        break;
                    case 4: // New Enumeration
                        EnumerationDataType NewEnumeration = new EnumerationDataType(this._AttachedDataTypeList.AttachedToLink,
                            null,
                            DataTypeKind.Boolean);
                        NewEnumeration.Name = Utilities.MakeItemNameIECCompatibleName("Enumeration_" + NewEnumeration.ID);
                        // A new enumeration starts with one value, "Val1" = 0.
                        ValueOfEnumerationDataType NewValue = new ValueOfEnumerationDataType("Val1", 0);
                        NewEnumeration.Values.Add(NewValue);
                        break;
                    case 5: // New Named
                        NamedBasicDataType NewNamed = new NamedBasicDataType(_AttachedDataTypeList.AttachedToLink,
                            null,
                            DataTypeKind.Boolean);
                        NewNamed.Name = Utilities.MakeItemNameIECCompatibleName("NamedBasicType_" + NewNamed.ID);
                        break;
                    case 7: // New Group
                        DataTypesGroup NewGroup = new DataTypesGroup(_AttachedDataTypeList.AttachedToLink, null);
                        NewGroup.Name = Utilities.MakeItemNameIECCompatibleName("Group_" + NewGroup.ID);
                        // Expands this node and all its descendants after the group is created.
                        DoExpend();
                        break;
                }
            }
            catch (Exception Err)
            {
                // Any exception from creation is reported in a message box owned by the top-level
                // control instead of being propagated.
                MessageBox.Show(TreeView.TopLevelControl, "Action not completed: \r\n" + Err.Message, "Error", MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// Also used by BuildNode with a null list for existing elements. Enumerations have no case
        /// in the switch, so NewlyCreated stays null for them and, when a later addition is auto-selected, the
        /// selection is cleared.
        /// </summary>
        private void AttachedDataTypeList_OnElementAdded(DataTypeList TheList, IItemCommonProperties Element)
        {
            // Auto-selection needs both the end of construction and AutoSelectOnAddElement set to
            // true.
            bool AutoSelect = ( !_InitialBuild && _AutoSelectOnAddElement );
            TreeNode NewlyCreated = null;
            // Groups are identified by type. Every other element is cast to DataTypeBase and
            // dispatched on its Kind.
            if( Element is DataTypesGroup )
            {
                NewlyCreated = new DataTypesGroupNode( this, Element as DataTypesGroup, AutoSelect, _HideSubElements);
            }
            else
            {
                switch (((Element as DataTypeBase).Kind))
                {
                    case ComplexDataTypeKind.Array:
                        NewlyCreated = new ArrayDataTypeNode(this, (Element as ArrayDataType), AutoSelect, _HideSubElements);
                        break;
                    case ComplexDataTypeKind.UserNamedBasicType:
                    case ComplexDataTypeKind.SystemNamedBasicType:
                        NewlyCreated = new DataTypeNode(this, (Element as DataTypeBase), AutoSelect, _HideSubElements);
                        break;
                    case ComplexDataTypeKind.FunctionBlock:
                        NewlyCreated = new FunctionBlockDataTypeNode(this, (Element as FunctionBlockDataType), AutoSelect, _HideSubElements);
                        break;
                    case ComplexDataTypeKind.Structure:
                        NewlyCreated = new StructureDataTypeNode(this, (Element as StructureDataType), AutoSelect, _HideSubElements);
                        break;
                }
            }
            if (AutoSelect)
            {
                // After the initial build the new node is selected when AutoSelectOnAddElement is on.
                TreeView.SelectedNode = NewlyCreated;
            }
        }
        private void _AttachedDataTypeList_OnElementRemoving(DataTypeList TheList, IItemCommonProperties TheItem)
        {
            // Only direct children are searched, by reference equality of Tag against the item. If
            // no child matches, nothing is removed.
            TreeNode TheNodeToRemove = null;
            foreach (TreeNode TheNode in Nodes)
            {
                if (TheNode.Tag == TheItem)
                {
                    TheNodeToRemove = TheNode;
                    break;
                }
            }
            if (TheNodeToRemove != null)
            {
                (TheNodeToRemove as ISymbolsTreeNode).Detach();
                Nodes.Remove(TheNodeToRemove);
            }
        }

        private void WhenSymbolsLinkSourceApplicativeStatusChanged( Object Obj, ISymbolsLink LinkInfo)
        {
            // The status is read from the tree's link, not from LinkInfo. NotSetted, NotFound and
            // Uninitialized show image 0; any other status shows image 40.
            switch( _TreeView.TheLink.SymbolsLinkSourceApplicativeStatus )
            {
            case SymbolsLinkSourceApplicativeStatus.NotSetted:
            case SymbolsLinkSourceApplicativeStatus.NotFound:
            case SymbolsLinkSourceApplicativeStatus.Uninitialized:
                ImageIndex = SelectedImageIndex = 0;
                break;
            default:
                ImageIndex = SelectedImageIndex = 40;
                break;
            }
        }

    }
}
