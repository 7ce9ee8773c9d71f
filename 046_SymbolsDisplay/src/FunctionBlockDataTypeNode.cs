/*
 * A tree node for a function block data type shows the block's input, in-out, output and parameter
 * fields as child field nodes. Building the node creates a child for each existing field, taking
 * the lists in the order input, output, in-out, parameters, and then subscribes to the added and
 * removing events of all four lists so later changes add or drop children. OnDetach removes those
 * subscriptions. The context menu adds a new field to one of the four lists or deletes the block.
 */
using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
    public class FunctionBlockDataTypeNode : DataTypeBaseNode
    {
        /// <summary>
        /// Typed view of the attached data type, set in OnBuildNode; it stays null for hidden nodes
        /// because OnBuildNode does not run for them.
        /// </summary>
        FunctionBlockDataType _AttachedFunctionBlock;

        /// <summary>
        /// Appends to the parent by passing -1 as the insert position.
        /// </summary>
        public FunctionBlockDataTypeNode(TreeNode Parent, FunctionBlockDataType TheDataType, bool AutoVisible, bool HideSubElements)
            : base(Parent, TheDataType, AutoVisible, HideSubElements, -1)
        {
        }

        public FunctionBlockDataTypeNode(TreeNode Parent, FunctionBlockDataType TheDataType, bool AutoVisible, bool HideSubElements, int Position)
            : base(Parent, TheDataType, AutoVisible, HideSubElements, Position)
        {
        }

        protected override void OnBuildContextualMenu(out string[] TheActionTexts)
        {
            // The position of each text fixes the Tag handled in ContextualMenu_Click: 1 input, 2
            // in-out, 3 output, 4 parameter, 5 delete.
            TheActionTexts = new string[] {
                SymbolsDisplay.Properties.Resources.FunctionBlockAddInputFieldMenuItem,
                SymbolsDisplay.Properties.Resources.FunctionBlockAddInOutFieldMenuItem,
                SymbolsDisplay.Properties.Resources.FunctionBlockAddOutputFieldMenuItem,
                SymbolsDisplay.Properties.Resources.FunctionBlockAddParameterMenuItem,
                SymbolsDisplay.Properties.Resources.DeleteDataTypeMenuItem
            };
        }

        protected override void ContextualMenu_Click(object sender, EventArgs e)
        {
            // The Tag holds the item's 1-based position in the text array, assigned by the base
            // class.
            switch ((int)(sender as ToolStripMenuItem).Tag)
            {
                case 1:
                    // The name suffix is the list's count, so with two inputs already present the
                    // new one is "NewInputField2"; no node is made here, children come only from
                    // OnFieldAdded.
                    new Field(_AttachedFunctionBlock.InputFields,null,"NewInputField" + _AttachedFunctionBlock.InputFields.Count);
                    // Expanding makes the block's children, including any newly added field,
                    // visible.
                    Expand();
                    break;

                case 2:
                    new Field(_AttachedFunctionBlock.InOutFields, null, "NewInOutField" + _AttachedFunctionBlock.InOutFields.Count);
                    Expand();
                    break;

                case 3:
                    new Field(_AttachedFunctionBlock.OutputFields,null,"NewOututField"+_AttachedFunctionBlock.OutputFields.Count);
                    Expand();
                    break;

                case 4:
                    new Field(_AttachedFunctionBlock.Parameters,null,"NewParameter"+_AttachedFunctionBlock.Parameters.Count);
                    Expand();
                    break;

                case 5:
                    _AttachedFunctionBlock.Remove();
                    break;
            }
        }

        void AttachedDataType_OnDataTypeReplaced(DataTypeBase CurrentDataType, DataTypeBase ByNewDataType)
        {
            Detach();
        }

        protected override void OnDetach()
        {
            DetachFromFunctionBlockElements();
        }

        protected override void OnBuildNode()
        {
            // All list handling below goes through this typed reference.
            _AttachedFunctionBlock = _AttachedDataType as FunctionBlockDataType;

            // Existing fields get nodes before the list events are subscribed, so each field
            // produces one child here.
            if (_AttachedFunctionBlock.InputFields != null)
                foreach (Field TheField in _AttachedFunctionBlock.InputFields)
                    OnFieldAdded(TheField);

            if (_AttachedFunctionBlock.OutputFields != null)
                foreach (Field TheField in _AttachedFunctionBlock.OutputFields)
                    OnFieldAdded(TheField);

            if (_AttachedFunctionBlock.InOutFields != null)
                foreach (Field TheField in _AttachedFunctionBlock.InOutFields)
                    OnFieldAdded(TheField);

            if (_AttachedFunctionBlock.Parameters != null)
                foreach (Field TheField in _AttachedFunctionBlock.Parameters)
                    OnFieldAdded(TheField);

            AttachToFunctionBlockElements();
        }

        void AttachToFunctionBlockElements()
        {
            _AttachedFunctionBlock.InputFields.OnElementAdded   += new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.InputFields.OnElementRemoving += new FieldEventHandler(OnFieldRemoving);
            _AttachedFunctionBlock.InOutFields.OnElementAdded += new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.InOutFields.OnElementRemoving += new FieldEventHandler(OnFieldRemoving);
            _AttachedFunctionBlock.OutputFields.OnElementAdded  += new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.OutputFields.OnElementRemoving += new FieldEventHandler(OnFieldRemoving);
            _AttachedFunctionBlock.Parameters.OnElementAdded    += new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.Parameters.OnElementRemoving += new FieldEventHandler(OnFieldRemoving);
        }

        void DetachFromFunctionBlockElements()
        {
            _AttachedFunctionBlock.InputFields.OnElementAdded -= new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.InputFields.OnElementRemoving -= new FieldEventHandler(OnFieldRemoving);
            _AttachedFunctionBlock.InOutFields.OnElementAdded -= new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.InOutFields.OnElementRemoving -= new FieldEventHandler(OnFieldRemoving);
            _AttachedFunctionBlock.OutputFields.OnElementAdded -= new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.OutputFields.OnElementRemoving -= new FieldEventHandler(OnFieldRemoving);
            _AttachedFunctionBlock.Parameters.OnElementAdded -= new FieldEventHandler(OnFieldAdded);
            _AttachedFunctionBlock.Parameters.OnElementRemoving -= new FieldEventHandler(OnFieldRemoving);
        }

        void OnFieldAdded(Field TheField)
        {
            // Children created during the initial build are never auto-selected; later ones are
            // selected only when AutoSelectOnAddElement was set.
            bool Visible = !_InitialBuild && _AutoSelectOnAddElement;

            new FieldNode(this, TheField, Visible);
        }

        void OnFieldRemoving(Field TheField)
        {
            // Every child is cast to FieldNode; the first child bound to the field is removed from
            // the tree, then detached from the field.
            foreach (FieldNode Node in Nodes)
            {
                if (Node.AttachedToField == TheField)
                {
                    Node.Remove();
                    Node.Detach();
                    // Stopping here is required, because the removal has changed the collection
                    // being enumerated.
                    break;
                }
            }
        }

        protected override void SetNodeIcon()
        {
            // The same icon is used whether or not the node is selected.
            int IconIndex = (int)SymbolsImageIndex.FunctionBlock;
            ImageIndex = IconIndex;
            SelectedImageIndex = IconIndex;
        }
    }
}
