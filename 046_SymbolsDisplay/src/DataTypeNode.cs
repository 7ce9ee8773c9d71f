/*
 * Tree node for a complex data type that fills in the hooks of DataTypeBaseNode according to the
 * type's kind: the menu texts and the actions behind them, the icon, and, for arrays only, child
 * DimensionNode entries. When an array is built, a child is made for each dimension already
 * present, and the node then subscribes to the dimension list so later additions and removals
 * reach it. OnDetach drops those subscriptions again. The delete entry calls Remove on the data
 * type.
 */
using System;
using JaldeMex.SymbolSharing;
using System.Windows.Forms;

namespace SymbolsDisplay
{
	public partial class DataTypeNode : DataTypeBaseNode
	{
		public DataTypeNode(TreeNode Parent, DataTypeBase TheDataType, bool AutoVisible, bool HideSubElements)
			: base(Parent, TheDataType, AutoVisible, HideSubElements, -1)
		{
		}

		public DataTypeNode(TreeNode Parent, DataTypeBase TheDataType, bool AutoVisible, bool HideSubElements, int Position)
			: base(Parent, TheDataType, AutoVisible, HideSubElements, Position)
		{
		}

		/// <summary>
		/// Entries are chosen by kind, and every list ends with the delete entry. Kinds not named
		/// in the switch get only that entry.
		/// </summary>
		protected override void OnBuildContextualMenu(out string[] TheActionTexts)
		{
			switch (_AttachedDataType.Kind)
			{
				case ComplexDataTypeKind.cdtkArray:
					TheActionTexts = new string[]{Properties.Resources.ArrayDataTypeAddDimensionMenuItem, 
																				Properties.Resources.DeleteDataTypeMenuItem};
					break;
				case ComplexDataTypeKind.cdtkStructure:
					TheActionTexts = new string[]{Properties.Resources.StructureDataTypeAddFieldMenuItem, 
																				Properties.Resources.DeleteDataTypeMenuItem};
					break;
				case ComplexDataTypeKind.cdtkFunctionBlock:
					TheActionTexts = new string[]{Properties.Resources.FunctionBlockAddInputFieldMenuItem, 
																				Properties.Resources.FunctionBlockAddInOutFieldMenuItem, 
																				Properties.Resources.FunctionBlockAddOutputFieldMenuItem, 
																				Properties.Resources.DeleteDataTypeMenuItem};
					break;
				default:
					TheActionTexts = new string[] { Properties.Resources.DeleteDataTypeMenuItem };
					break;
			}
		}

		protected override void ContextualMenu_Click(object sender, EventArgs e)
		{
			// The clicked menu item's Tag is read as an int. For arrays, 1 adds a dimension and 2
			// deletes, matching the order of the array entries built in OnBuildContextualMenu.
			int aTag = (int)((sender as ToolStripMenuItem).Tag);
			ComplexDataTypeKind AKind = _AttachedDataType.Kind;
			if (AKind == ComplexDataTypeKind.cdtkArray)
			{
				switch (aTag)
				{
					case 1:
						new ArrayDimension(_AttachedDataType as ArrayDataType);
						break;
					case 2:
						_AttachedDataType.Remove();
						break;
				}
			}
			else
			{
				// For kinds other than array, only the last entry is handled and it deletes the type. For
				// structures and function blocks, the remaining menu entries do nothing here.
				int DeleteTag = (AKind == ComplexDataTypeKind.cdtkStructure) ? 2 :
					((AKind == ComplexDataTypeKind.cdtkFunctionBlock) ? 4 : 1);
				if (aTag == DeleteTag)
				{
					_AttachedDataType.Remove();
				}
			}
		}

		protected override void OnDetach()
		{
			// Only arrays subscribe in OnBuildNode, so only they unsubscribe here.
			ComplexDataTypeKind AKind = _AttachedDataType.Kind;
			if (AKind == ComplexDataTypeKind.cdtkArray)
			{
				DetachFromArrayElements();
			}
		}

		protected override void OnBuildNode()
		{
			ComplexDataTypeKind AKind = _AttachedDataType.Kind;
			if (AKind ==  ComplexDataTypeKind.cdtkArray)
			{
				// The loop covers the dimensions present now, and the subscription made right
				// after it covers those added later. The list argument is passed as null because
				// OnDimensionAdded does not use it.
				foreach (ArrayDimension ADim in (_AttachedDataType as ArrayDataType).Dimensions)
				{
					OnDimensionAdded(null, ADim);
				}
				AttachToArrayElements();
			}
		}

		private void AttachToArrayElements()
		{
			ArrayDataType ADataType = _AttachedDataType as ArrayDataType;
			ADataType.Dimensions.OnDimensionAdded += OnDimensionAdded;
			ADataType.Dimensions.OnDimensionRemoving += OnDimensionRemoving;
		}

		private void DetachFromArrayElements()
		{
			ArrayDataType ADataType = _AttachedDataType as ArrayDataType;
			ADataType.Dimensions.OnDimensionAdded -= OnDimensionAdded;
			ADataType.Dimensions.OnDimensionRemoving -= OnDimensionRemoving;
		}

		private void OnDimensionAdded(ArrayDimensionList TheList, ArrayDimension TheDimension)
		{
			// The new node is selected only after the initial build and when auto-select is on.
			// This way, building an array with three dimensions does not select each of them in
			// turn.
			bool AutoV = ((_InitialBuild == false) && (_AutoSelectOnAddElement == true));
			new DimensionNode(this, TheDimension, AutoV, _HideSubElements);
		}

		protected override void SetNodeIcon()
		{
			int newindex = 0;
			// Kinds not named here, such as structure and function block, keep index 0.
			switch (_AttachedDataType.Kind)
			{
				case ComplexDataTypeKind.cdtkNamedType:
					newindex = 6;
					break;
				case ComplexDataTypeKind.cdtkEnumeration:
					newindex = 7;
					break;
				case ComplexDataTypeKind.cdtkArray:
					newindex = 8;
					break;
			}
			ImageIndex = newindex;
			SelectedImageIndex = newindex;
		}

		private void Attached_OnElementRemoving(DataTypeList TheList, DataTypeListItem TheItem)
		{
			Detach();
		}

	}
}
