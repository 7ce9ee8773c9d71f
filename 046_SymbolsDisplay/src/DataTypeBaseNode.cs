/*
 * An abstract tree node mirrors one data type in a symbols tree, with subclasses supplying the
 * icon, child nodes, menu texts and menu actions. The constructor subscribes to the data type's
 * name, modified and replaced events, inserts itself into the parent, builds the node and a
 * context menu that is filled on first display, and optionally selects itself. With
 * HideSubElements set, the node shows only its label and icon: it does not register as the data
 * type's ReferenceTag, builds no children and gets no menu. Detach undoes the subscriptions, and
 * on replacement the node detaches and asks its parent to substitute the new type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    public abstract class DataTypeBaseNode : TreeNode, ISymbolsTreeNode
    {
        private DelayedContextualMenuStrip _ContextualMenu;
        /// <summary>
        /// True only while the constructor runs, letting subclasses tell children created at build
        /// time from fields added later.
        /// </summary>
        protected bool _InitialBuild = true;
        protected DataTypeBase _AttachedDataType;

        private bool _ModifiedFlagImage = false;
        /// <summary>
        /// Origin last rendered in the label; OnItemModified compares against it to decide whether
        /// to refresh.
        /// </summary>
        private OriginType _OriginePropertyImage;
        protected bool _AutoSelectOnAddElement;
        protected bool _HideSubElements;


        /// <summary>
        /// A "-" entry becomes a separator, and each menu item's Tag is its 1-based position in
        /// this array, separators included.
        /// </summary>
        protected abstract void OnBuildContextualMenu(out string[] TheActionTexts);
        protected abstract void ContextualMenu_Click(object sender, EventArgs e);
        protected abstract void OnDetach();
        protected abstract void OnBuildNode();
        protected abstract void SetNodeIcon();


        /// <summary>
        /// InsertPosition -1 appends to the parent; any other value inserts at that index.
        /// </summary>
        public DataTypeBaseNode(TreeNode Parent, DataTypeBase TheDataType, bool AutoVisible, bool HideSubElements, int InsertPosition)
        {
            _HideSubElements = HideSubElements;
            _AttachedDataType = TheDataType;

            if (!_HideSubElements)
                _AttachedDataType.ReferenceTag = this;

            Tag = _AttachedDataType;
            _AttachedDataType.OnNameChanged += new ItemCommonPropertiesEventHandler(AttachedDataType_OnNameChanged);
            _AttachedDataType.OnDataTypeReplaced += new DataTypeReplacedEventHandler(AttachedDataType_OnDataTypeReplaced);
            _AttachedDataType.OnItemModified += new ItemCommonPropertiesEventHandler(AttachedDataType_OnItemModified);

            // Joining the parent must come before BuildNode and the AutoVisible block, since
            // TreeView is only available once the node belongs to a tree.
            if (InsertPosition == -1)
                Parent.Nodes.Add(this);
            else
                Parent.Nodes.Insert(InsertPosition, this);

            BuildNode();
            BuildContextualMenu();

            if (AutoVisible)
            {
                EnsureVisible();
                TreeView.SelectedNode = this;
                DoExpend();
            }

            // Cleared last so field callbacks fired during OnBuildNode still see the initial build
            // and do not auto-select.
            _InitialBuild = false;
        }



        public void DoExpend()
        {
        }

        public void DoCollapse()
        {
            // Collapses this node and every descendant; each child must implement ISymbolsTreeNode
            // or the cast in the loop fails.
            Collapse();

            foreach (ISymbolsTreeNode Node in Nodes)
                Node.DoCollapse();
        }

        public DataTypeBase AttachedDataType
        {
            get { return (_AttachedDataType); }
        }

        public bool AutoSelectOnAddElement
        {
            set { _AutoSelectOnAddElement = value; }
        }


        public void QueryReplaceElement(ISymbolsTreeNode TheNode, IItemCommonProperties ByTheItem)
        {
        }

        void BuildContextualMenu()
        {
            // Hidden nodes get no context menu at all.
            if (_HideSubElements)
                return;

            _ContextualMenu = new DelayedContextualMenuStrip();
            _ContextualMenu.Name = "contextMenuStrip1";
            // Items are created only when the menu is first about to show.
            _ContextualMenu.OnFirstDisplay += new EventHandler(FillContextualMenu);
            ContextMenuStrip = _ContextualMenu;
        }

        void FillContextualMenu(Object Sender, EventArgs Args)
        {
            _ContextualMenu.SuspendLayout();
            _ContextualMenu.Size = new System.Drawing.Size(153, 142);

            string[] ActionTexts;
            OnBuildContextualMenu(out ActionTexts);

            ToolStripMenuItem ContextualMenuItem;

            // Index advances for separators too, so texts {A, "-", B} give A the Tag 1 and B the
            // Tag 3.
            int Index = 0;

            foreach (string Action in ActionTexts)
            {
                if (Action=="-")
                    _ContextualMenu.Items.Add(new ToolStripSeparator());

                else
                {
                    ContextualMenuItem = new ToolStripMenuItem();
                    ContextualMenuItem.Name = "cm" + Index.ToString();
                    ContextualMenuItem.Size = new System.Drawing.Size(152, 22);
                    ContextualMenuItem.Tag = Index + 1;
                    ContextualMenuItem.Text = Action;
                    ContextualMenuItem.Click += new EventHandler(ContextualMenu_Click);
                    _ContextualMenu.Items.Add(ContextualMenuItem);
                }
                Index++;
            }

           ContextuateMenu();
           _ContextualMenu.ResumeLayout();
        }

        void ContextuateMenu()
        {
            // Called only from the first-display fill, so the read-only state seen at that moment
            // decides the menu's enabled state from then on.
            _ContextualMenu.Enabled = !_AttachedDataType.AttachedToLink.ReadOnly && !_HideSubElements;
        }

        void AttachedDataType_OnDataTypeReplaced(DataTypeBase CurrentDataType, DataTypeBase ByNewDataType)
        {
            // Stops listening first, then asks the parent, which must implement ISymbolsTreeNode,
            // to put a node for the new type in this one's place.
            Detach();
            (Parent as ISymbolsTreeNode).QueryReplaceElement(this, ByNewDataType);
        }

        public void Detach()
        {   
            // Once detached the field is null, so a second Detach does nothing.
            if (_AttachedDataType != null)
            {
                _AttachedDataType.OnNameChanged -= new ItemCommonPropertiesEventHandler(AttachedDataType_OnNameChanged);
                _AttachedDataType.OnDataTypeReplaced -= new DataTypeReplacedEventHandler(AttachedDataType_OnDataTypeReplaced);
                _AttachedDataType.OnItemModified -= new ItemCommonPropertiesEventHandler(AttachedDataType_OnItemModified);
                // ReferenceTag and subclass subscriptions exist only for non-hidden nodes, so only
                // those are undone.
                if(!_HideSubElements)
                {
                    OnDetach();
                    _AttachedDataType.ReferenceTag = null;
                }
                Tag = null;

                _AttachedDataType = null;
            }
        }

        void AttachedDataType_OnNameChanged(IItemCommonProperties ThItem)
        {
            // Blue marks a modified data type; black otherwise.
            if(_AttachedDataType.ModifiedFlag)
                ForeColor = Color.Blue;
            else
                ForeColor = Color.Black;

            // The suffix shows origin: name "Motor" reads "Motor" when embedded, "Motor *" when
            // external and "Motor **" when secured; other origins keep the previous text.
            switch(_AttachedDataType.Origin)
            {
                case OriginType.Embedded:
                    Text = _AttachedDataType.Name;
                    break;

                case OriginType.External:
                    Text = _AttachedDataType.Name + " *";
                    break;

                case OriginType.Secured:
                    Text = _AttachedDataType.Name + " **";
                    break;
            }

            // Cached values let OnItemModified skip redraws when nothing shown has changed.
            _ModifiedFlagImage = _AttachedDataType.ModifiedFlag;
            _OriginePropertyImage = _AttachedDataType.Origin;
        }

        public void BuildNode()
        {
            SetNodeIcon();
            // The handler ignores its argument, so null simply renders the label.
            AttachedDataType_OnNameChanged(null);

            if(_HideSubElements)
                return;

            OnBuildNode();
        }

        void AttachedDataType_OnItemModified(IItemCommonProperties TheItem)
        {
            // Redraws only when the modified flag or origin differs from what was last drawn; if
            // both differ the label is rendered twice.
            if (_ModifiedFlagImage != TheItem.ModifiedFlag)
                AttachedDataType_OnNameChanged(null);

            if (_OriginePropertyImage != _AttachedDataType.Origin)
                AttachedDataType_OnNameChanged(null);
        }
    }
}
