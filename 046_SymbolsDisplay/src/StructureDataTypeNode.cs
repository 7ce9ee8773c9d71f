/*
 * A tree node for a structure data type lists the structure's fields as child field nodes and
 * keeps them in step with its field list. OnBuildNode creates a child for each existing field,
 * then subscribes to the list's added, removing and moved events; OnDetach removes those
 * subscriptions. The context menu adds a new field, created as a derived type, or deletes the
 * structure.
 */
using System;
using JaldeMex.SymbolSharing;
using System.Windows.Forms;

namespace SymbolsDisplay
{
    public class StructureDataTypeNode : DataTypeBaseNode
    {
        /// <summary>
        /// Typed view of the attached data type, set in OnBuildNode and used by every list
        /// operation here.
        /// </summary>
        StructureDataType _AttachedStructure;

        public StructureDataTypeNode(TreeNode Parent, StructureDataType TheDataType, bool AutoVisible, bool HideSubElements)
            : base(Parent, TheDataType, AutoVisible, HideSubElements, -1)
        {
        }

        public StructureDataTypeNode(TreeNode Parent, StructureDataType TheDataType, bool AutoVisible, bool HideSubElements, int Position)
            : base(Parent, TheDataType, AutoVisible, HideSubElements, Position)
        {
        }

        protected override void OnBuildContextualMenu(out string[] TheActionTexts)
        {
            TheActionTexts = new string[] {
                SymbolsDisplay.Properties.Resources.StructureDataTypeAddFieldMenuItem,
                SymbolsDisplay.Properties.Resources.DeleteDataTypeMenuItem
            };
        }

        protected override void ContextualMenu_Click(object sender, EventArgs e)
        {
            switch ((int)(sender as ToolStripMenuItem).Tag)
            {
                case 1:
                    // The suffix is the field count, so a structure with three fields gets
                    // "NewField3".
                    Field NewField = new Field(_AttachedStructure.Fields, null, "NewField" + _AttachedStructure.Fields.Count);
                    // The kind is set after the field is constructed, so it applies from then on.
                    NewField.DataTypeKind = DataTypeKind.DerivedType;
                    Expand();
                    break;

                case 2:
                    _AttachedStructure.Remove();
                    break;
            }
        }

        protected override void OnDetach()
        {
            DetachFromStructureElements();
        }

        protected override void OnBuildNode()
        {
            _AttachedStructure = _AttachedDataType as StructureDataType;

            // Existing fields get nodes before subscribing, so each one produces a single child at
            // build time.
            if (_AttachedStructure.Fields != null)
                foreach (Field TheField in _AttachedStructure.Fields)
                    OnFieldAdded(TheField);

            AttachToStructureElements();
        }

        void AttachToStructureElements()
        {
            StructureDataType attachedValue = _AttachedStructure;

            attachedValue.Fields.OnElementAdded += OnFieldAdded;
            attachedValue.Fields.OnElementRemoving += OnFieldRemoving;
            attachedValue.Fields.OnFieldMoved += OnFieldMoved;
        }

        void DetachFromStructureElements()
        {
            StructureDataType attachedValue = _AttachedStructure;

            attachedValue.Fields.OnElementAdded -= OnFieldAdded;
            attachedValue.Fields.OnElementRemoving -= OnFieldRemoving;
            attachedValue.Fields.OnFieldMoved -= OnFieldMoved;
        }

        void OnFieldAdded(Field TheField)
        {
            // Children built during construction are not auto-selected; later additions follow
            // AutoSelectOnAddElement.
            bool Visible = !_InitialBuild && _AutoSelectOnAddElement;

            new FieldNode(this, TheField, Visible);
        }

        void OnFieldMoved(FieldList FromList, uint PreviousOrder, uint NewOrder)
        {
            // Treats child index as field order: moving 0 to 2 among three children removes the
            // first, the other two shift down, and it is reinserted at index 2, ending last.
            foreach (FieldNode Node in Nodes)
            {
                if (Node.Index == PreviousOrder)
                {
                    Node.Remove();
                    Nodes.Insert((int)NewOrder, Node);
                    // Leaving the loop is required since the collection was just modified.
                    break;
                }
            }
        }

        void OnFieldRemoving(Field TheField)
        {
            // Remove a membre association
            foreach (FieldNode Node in Nodes)
            {
                // Only the first child bound to the field is removed and detached.
                if (Node.AttachedToField == TheField)
                {
                    Node.Remove();
                    Node.Detach();
                    break;
                }
            }
        }

        protected override void SetNodeIcon()
        {
            // The same structure icon serves both selected and unselected states.
            int IconIndex = (int)SymbolsImageIndex.Structure;
            ImageIndex = IconIndex;
            SelectedImageIndex = IconIndex;
        }
    }
}
