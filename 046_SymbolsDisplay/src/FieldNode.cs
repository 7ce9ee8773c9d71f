/*
 * Shows one Field as a leaf tree node whose text, colour and icon follow the field's events. When
 * the field's link is writable, it also offers a menu to reorder, insert or remove fields. The
 * constructor subscribes to four field events, puts the node under its parent, and draws it
 * through BuildNode. Detach removes those same handlers and clears the two-way references. Menu
 * clicks only act on the Field and its owner list; this class never adds or removes tree nodes
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    public class FieldNode : 
        TreeNode, 
        ISymbolsTreeNode
    {
        private DelayedContextualMenuStrip _ContextualMenu;
        private Field _AttachedField;
        private bool _ModifiedFlagImage;

        public FieldNode( 
            TreeNode Parent, 
            Field TheField,
            bool AutoVisible )
            :
            base()
        {
            _AttachedField = TheField;
            // The field and the node now point to each other, through ReferenceTag and Tag; Detach
            // clears both.
            _AttachedField.ReferenceTag = this;
            Tag = _AttachedField;
            _AttachedField.OnNameChanged += new ItemCommonPropertiesEventHandler(AttachedField_OnNameChanged);
            _AttachedField.OnDataTypeKindChanged +=new FieldEventHandler(AttachedField_OnDataTypeKindChanged);
            _AttachedField.OnDataTypeChanged += new FieldEventHandler(AttachedField_OnDataTypeChanged);
            _AttachedField.OnItemModified += new ItemCommonPropertiesEventHandler(AttachedField_OnItemModified);
            // The node is added to its parent before EnsureVisible and TreeView are used, because
            // a TreeNode's TreeView is null until the node belongs to a tree.
            Parent.Nodes.Add(this);

            BuildNode();

            if(AutoVisible)
            {
                EnsureVisible();
                TreeView.SelectedNode = this;
            }

            // On a read-only link no ContextMenuStrip is assigned, so a right-click on this node
            // shows no menu.
            if(!_AttachedField.AttachedToLink.ReadOnly )
            {
                BuildContextualMenu();
            }
        }

        // IMPLEMENTATION == ISymbolsNode
        public bool AutoSelectOnAddElement
        {
            // The value is ignored: a field node creates no children, so there is nothing to
            // auto-select.
            set
            {
                // This tree can't contains nodes
            }
        }
        public Field AttachedToField
        {
            get
            {
                return _AttachedField;
            }
        }

        public void Detach()
        {
            // The null check makes a second call to Detach do nothing.
            if(_AttachedField != null)
            {
                // Removing a freshly created delegate works because delegates compare equal when
                // their target and method match.
                _AttachedField.OnNameChanged -= new ItemCommonPropertiesEventHandler(AttachedField_OnNameChanged);
                _AttachedField.OnDataTypeKindChanged -= new FieldEventHandler(AttachedField_OnDataTypeKindChanged);
                _AttachedField.OnDataTypeChanged -= new FieldEventHandler(AttachedField_OnDataTypeChanged);
                _AttachedField.OnItemModified -= new ItemCommonPropertiesEventHandler(AttachedField_OnItemModified);
                _AttachedField.ReferenceTag = null;
                Tag = null;
                _AttachedField = null;
            }
        }
        public void DoExpend()
        {
            // There is nothing to Expand in this node
        }
        public void DoCollapse()
        {
            Collapse(); // Collapse itself

            // This class adds no children, so the loop normally runs zero times; the cast assumes
            // that any child implements ISymbolsTreeNode.
            foreach (TreeNode SubNode in Nodes)
            {
                (SubNode as ISymbolsTreeNode).DoCollapse(); // Collapse its sub nodes
            }
        }
        public void QueryReplaceElement( ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem )
        {
            // I don't have sub node !
        }

        // PRIVATE FIELD LIST
        private void BuildContextualMenu()
        {
            _ContextualMenu = new DelayedContextualMenuStrip();
            // 
            // contextMenuStrip1
            // 
            _ContextualMenu.Name = "contextMenuStrip1";
            // The items are built only when the menu is first shown, not when the node is created.
            _ContextualMenu.OnFirstDisplay += new EventHandler( FillContextualMenu );
            this.ContextMenuStrip = _ContextualMenu;
        }
        private void FillContextualMenu( object Sender, EventArgs Args )
        {
            // Each entry uses its array index plus one as its Tag, and the separator also uses up
            // an index. So "-" takes 4, Insert Before gets 5 and Add New gets 6, which matches the
            // cases in ContextualMenu_Click.
            string[] ContextualMenus ={
                "Move Up", 
                "Move Down", 
                "Remove",
                "-",
                "Insert Before", 
                "Add New"};
            ToolStripMenuItem TheMenu;
            int I = 0;
            
            _ContextualMenu.SuspendLayout();
            _ContextualMenu.Size = new System.Drawing.Size( 153, 142 );
            foreach( string CM in ContextualMenus )
            {
                if( CM == "-" )
                {
                    _ContextualMenu.Items.Add( new ToolStripSeparator() );
                }
                else
                {
                    TheMenu = new ToolStripMenuItem();
                    // 
                    // cm'
                    // 
                    TheMenu.Name = "cm" + I.ToString();
                    TheMenu.Size = new System.Drawing.Size( 152, 22 );
                    TheMenu.Tag = I + 1;
                    TheMenu.Text = CM;
                    TheMenu.Click += new EventHandler( ContextualMenu_Click );
                    _ContextualMenu.Items.Add( TheMenu );
                }
                I++;
            }
            // The enabled state of the Move items is computed here, when the menu is filled.
            ContextuateMenu();
            _ContextualMenu.ResumeLayout();
        }
        private void ContextuateMenu()
        {
            // Items 0 and 1 are Move Up and Move Down. In a list of 4 fields, order 0 disables Up,
            // and order 3 disables Down because 3 is not less than 3.
            _ContextualMenu.Items[0].Enabled =
                (_AttachedField.FieldOrder !=0 );
            _ContextualMenu.Items[1].Enabled =
                (_AttachedField.FieldOrder < (_AttachedField.OwnerList.Count - 1));
        }
        private void ContextualMenu_Click( object sender, EventArgs e )
        {
            // The Tag holds a boxed int, which is unboxed here. The separator never raises Click,
            // so no case 4 is needed.
            switch( (int)(sender as ToolStripMenuItem).Tag )
            {
            case 1 : // Move Up
                _AttachedField.FieldOrder--;
                break;
            case 2 : // Move Down
                _AttachedField.FieldOrder++;
                break;
            case 3 : // Remove
                    _AttachedField.OwnerList.Remove( _AttachedField );
                break;
            case 5: // Insert Before
                    // The Field constructor is given the owner list, so creating the field is
                    // enough to add it; the new node comes from the list's own events. The name
                    // uses the current order, e.g. "NewField2" for the field at order 2.
                    // It is then moved from the end to the current order, so it sits before this
                    // field, and the orders from there on are numbered again to match the list.
                    FieldList Fields = _AttachedField.OwnerList;
                    uint Order = _AttachedField.FieldOrder;
                    new Field(Fields, null, "NewField" + Order);
                    Fields.MoveField((uint)(Fields.Count - 1), Order);
                    for (int i = (int)Order; i < Fields.Count; i++) Fields[i].FieldOrder = (uint)i;
                break;
            case 6: // Add New
                    // The name uses the count before the field is added: a list of 3 fields
                    // produces "NewField3".
                    new Field(_AttachedField.OwnerList, null, "NewField" + _AttachedField.OwnerList.Count);
                break;
            }
        }

        private void AttachedField_OnNameChanged( IItemCommonProperties TheItem )
        {
            // Blue text marks a modified field and black an unmodified one.
            if( _AttachedField.ModifiedFlag )
            {
                ForeColor = System.Drawing.Color.Blue;
            }
            else
            {
                ForeColor = System.Drawing.Color.Black;
            }
            string FlowSuffix;
            // The prefix depends on the owner list's direction. A field "X" in an InOut list shows
            // "InOut: X"; any other direction adds no prefix.
            switch( _AttachedField.OwnerList.ListDirection )
            {
            case FieldListDirection.InParameter:
                FlowSuffix = "In: ";
                break;
            case FieldListDirection.InOutParameter:
                FlowSuffix = "InOut: ";
                break;
            case FieldListDirection.OutParameter:
                FlowSuffix = "Out: ";
                break;
            case FieldListDirection.StaticParameter:
                FlowSuffix = "Parameter: ";
                break;
            default:
                FlowSuffix = string.Empty ;
                break;
            }
            Text = FlowSuffix + _AttachedField.Name;
            // Records the flag just drawn, so OnItemModified redraws only when the flag changes.
            _ModifiedFlagImage = _AttachedField.ModifiedFlag;
        }
        private void AttachedField_OnDataTypeKindChanged( Field TheField )
        {
            SetNodeIcon();
        }
        private void AttachedField_OnDataTypeChanged( Field TheField )
        {
            SetNodeIcon();
        }
        public void BuildNode()
        {
            SetNodeIcon();            
            // Passing null is harmless because the handler reads only _AttachedField.
            AttachedField_OnNameChanged( null );
        }
        private void SetNodeIcon()
        {
            int IconData;
            // Unknown uses slot 22, and every other kind uses its enum value; both are shifted by
            // 11, so Unknown shows image 33.
            if (_AttachedField.DataTypeKind == DataTypeKind.Unknown )
            {
                IconData = 22;
            }
            else
            {
                IconData = (int)_AttachedField.DataTypeKind;
            }
            ImageIndex = SelectedImageIndex = IconData + 11;
        }

        private void AttachedField_OnItemModified( IItemCommonProperties TheItem )
        {
            // Redraws only when the modified flag differs from the one last drawn; for example,
            // false to true turns the text blue.
            if( _ModifiedFlagImage != TheItem.ModifiedFlag )
            {
                AttachedField_OnNameChanged( null );
            }
        }
    }
}
