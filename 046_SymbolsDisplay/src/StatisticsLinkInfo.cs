/*
 * A user control that shows counts from a SymbolsStatistics object evaluated against a symbols
 * link, either for symbols or for data types, together with a list of the IDs of items counted as
 * not defined. The constructor evaluates the statistics, builds the controls, hands the link to
 * the list box and then subscribes to the statistics change event. Both that event and the
 * UpdateDisplay override go through DoUpdate, which rewrites every count label and refills the
 * list. Dispose removes the subscription and, when managed resources are released, clears the list
 * box link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex;
using SymbolSharing = JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
	/// <summary>
	/// Selects which family of counts DoUpdate writes into the shared labels.
	/// </summary>
	public enum SatisticsDisplayMode
	{
		Symbols,
		DataTypes
	}

	public class StatisticsLinkInfo : BaseInfo
	{
		/// <summary>
		/// Set only in the constructor; nothing shown changes it afterward.
		/// </summary>
		SatisticsDisplayMode _DisplayMode;
		/// <summary>
		/// Created and evaluated in the constructor, and owned by this control for its lifetime.
		/// </summary>
		SymbolsStatistics TheSymbolsStatistics;
		#region Initialization
		/// <summary>
		/// Evaluate runs before the subscription, so a change raised during that first evaluation
		/// cannot reach DoUpdate before the labels exist.
		/// </summary>
		public StatisticsLinkInfo(SatisticsDisplayMode TheDisplayMode, SymbolSharing.ISymbolsLink TheLink, string WithTargetInfoDisplayLanguage)
			: base(WithTargetInfoDisplayLanguage)
		{
			_DisplayMode = TheDisplayMode;
			TheSymbolsStatistics = new SymbolsStatistics();
			TheSymbolsStatistics.Evaluate(TheLink);
			InitializeComponent();
			// Must follow InitializeComponent, which is where the list box is created; before it
			// the field is null.
			UINotDefinedItemListBox.OnLink = TheLink;
			TheSymbolsStatistics.OnStatisticChanged += new EventHandler(TheSymbolsStatistics_OnStatisticChanged);
		}
		#endregion
		#region Protected Overrides
		protected override void AttachEvents()
		{
			
		}
		protected override void DetachEvents()
		{
		}
		protected override void InitializeUI()
		{
		}
		protected override void LocalizeUI()
		{
		}
		/// <summary>
		/// Routes refreshes from the base class through the same path as statistics changes.
		/// </summary>
		protected override void UpdateDisplay()
		{
			DoUpdate();
		}
		protected override void AttachToUI()
		{
		}
		#endregion
		#region Public methods
		/// <summary>
		/// The same ten labels serve both modes with different captions and sources; for example,
		/// in DataTypes mode lNbSymbolsGroup shows DataTypeGroupCount under the caption "Number of
		/// Group:".
		/// </summary>
		public void DoUpdate()
		{
			
			// Any mode other than Symbols takes the data type branch.
			if (_DisplayMode == SatisticsDisplayMode.Symbols)
			{
				lNature.Text = "Symbols";

				lNbTotal.Text = "Total Number: " + TheSymbolsStatistics.SymbolCount.ToString();
				lNbSymbolsGroup.Text = "Number of Group: " + TheSymbolsStatistics.SymbolsGroupCount.ToString();
				lNbOfEnumeration.Text = "Number of Enumeration: " + TheSymbolsStatistics.EnumerationSymbolCount.ToString();
				lNbOfNamedBasicType.Text = "Number of NamedBasicType: " + TheSymbolsStatistics.NamedBasicTypeSymbolCount.ToString();
				lNbOfArray.Text = "Number of Array: " + TheSymbolsStatistics.ArraySymbolCount.ToString();
				lNbOfStructure.Text = "Number of Structure: " + TheSymbolsStatistics.StructureSymbolCount.ToString();
				lNbOfFunctionBlock.Text = "Number of FunctionBlock: " + TheSymbolsStatistics.FunctionBlockSymbolCount.ToString();
				lNbOfNotDefined.Text = "Number of NotDefined Symbols : " + TheSymbolsStatistics.NotDefinedSymbolCount.ToString();
				lNbOfNotDefinedSubElementsCount.Text = "Number of NotDefined Sub-Symbols : " + TheSymbolsStatistics.NotDefinedSubSymbolCount.ToString();
				lNbOfSubElementsCount.Text = "Number of Sub-Symbols: " + TheSymbolsStatistics.SubSymbolsCount.ToString();

				FillNotDefinedSymbolsList();
			}
			else
			{
				lNature.Text = "DataTypes";

				lNbTotal.Text = "Total Number: " + TheSymbolsStatistics.DataTypeCount.ToString();
				lNbSymbolsGroup.Text = "Number of Group: " + TheSymbolsStatistics.DataTypeGroupCount.ToString();
				lNbOfEnumeration.Text = "Number of Enumeration: " + TheSymbolsStatistics.EnumerationTypeCount.ToString();
				lNbOfNamedBasicType.Text = "Number of NamedBasicType: " + TheSymbolsStatistics.NamedBasicDataTypeCount.ToString();
				lNbOfArray.Text = "Number of Array: " + TheSymbolsStatistics.ArrayDataTypeCount.ToString();
				lNbOfStructure.Text = "Number of Structure: " + TheSymbolsStatistics.StructureDataTypeCount.ToString();
				lNbOfFunctionBlock.Text = "Number of FunctionBlock: " + TheSymbolsStatistics.FunctionBlockDataTypeCount.ToString();
				lNbOfNotDefined.Text = "Number of NotDefined DataTypes : " + TheSymbolsStatistics.NotDefinedDataTypeCount.ToString();
				lNbOfNotDefinedSubElementsCount.Text = "Number of NotDefined Fields: " + TheSymbolsStatistics.NotDefinedFieldsCount.ToString();
				lNbOfSubElementsCount.Text = "Number of Fields: " + TheSymbolsStatistics.FieldsCount.ToString();

				FillNotDefinedDataTypeList();
			}
		}
		private void TheSymbolsStatistics_OnStatisticChanged(object sender, EventArgs e)
		{
			DoUpdate();
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// The list is cleared first, so repeated updates replace its contents. Undefined data type
		/// IDs are listed before undefined field IDs, and nothing here removes an ID that appears
		/// in both collections.
		/// </summary>
		private void FillNotDefinedDataTypeList()
		{
			UINotDefinedItemListBox.Clear();
			foreach (string ID in TheSymbolsStatistics.NotDefinedDataTypeIDs)
			{
				UINotDefinedItemListBox.AddItemID(ID);
			}
			foreach (string ID in TheSymbolsStatistics.NotDefinedFieldsIDs)
			{
				UINotDefinedItemListBox.AddItemID(ID);
			}
		}
		private void FillNotDefinedSymbolsList()
		{
			UINotDefinedItemListBox.Clear();
			foreach (string ID in TheSymbolsStatistics.NotDefinedSymbolIDs)
			{
				UINotDefinedItemListBox.AddItemID(ID);
			}
			foreach (string ID in TheSymbolsStatistics.NotDefinedSubSymbolIDs)
			{
				UINotDefinedItemListBox.AddItemID(ID);
			}
		}
		#region Dispose
		/// <summary>
		/// The unsubscription also runs when disposing is false. It removes a newly created
		/// delegate, which works because delegates with the same target and method compare equal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				UINotDefinedItemListBox.OnLink = null;
			}
			TheSymbolsStatistics.OnStatisticChanged -= new EventHandler(TheSymbolsStatistics_OnStatisticChanged);
			base.Dispose(disposing);
		}
		#endregion

		#region GUI
		/// <summary>
		/// Eleven labels are stacked 17 pixels apart from y = 9 in a panel docked to the top. The
		/// remaining height goes to a second panel, where a caption label is docked on top and the
		/// list box fills the space below it.
		/// </summary>
		private void InitializeComponent()
		{
            this.lNbTotal = new JaldeMex.SELabel();
            this.lNbSymbolsGroup = new JaldeMex.SELabel();
            this.lNbOfFunctionBlock = new JaldeMex.SELabel();
            this.lNbOfEnumeration = new JaldeMex.SELabel();
            this.lNbOfNamedBasicType = new JaldeMex.SELabel();
            this.lNbOfArray = new JaldeMex.SELabel();
            this.lNbOfStructure = new JaldeMex.SELabel();
            this.lNature = new JaldeMex.SELabel();
            this.lNbOfNotDefined = new JaldeMex.SELabel();
            this.lNbOfSubElementsCount = new JaldeMex.SELabel();
            this.lNbOfNotDefinedSubElementsCount = new JaldeMex.SELabel();
			UINotDefinedItemListBox = new SymbolsDisplay.ItemListBox();
			panel1 = new System.Windows.Forms.Panel();
			panel2 = new System.Windows.Forms.Panel();
			seLabel1 = new JaldeMex.SELabel();
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			SuspendLayout();
			// 
			// lNbTotal
			// 
			this.lNbTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbTotal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbTotal.Location = new System.Drawing.Point(6,26);
            this.lNbTotal.Name = "lNbTotal";
			this.lNbTotal.Size = new System.Drawing.Size(617, 17);
			this.lNbTotal.TabIndex = 0;
			this.lNbTotal.Text = "Total Number:";
			// 
			// lNbSymbolsGroup
			// 
			this.lNbSymbolsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbSymbolsGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbSymbolsGroup.Location = new System.Drawing.Point(6,43);
            this.lNbSymbolsGroup.Name = "lNbSymbolsGroup";
			this.lNbSymbolsGroup.Size = new System.Drawing.Size(617, 17);
			this.lNbSymbolsGroup.TabIndex = 1;
			this.lNbSymbolsGroup.Text = "Number of Group:";
			// 
			// lNbOfFunctionBlock
			// 
			this.lNbOfFunctionBlock.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfFunctionBlock.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfFunctionBlock.Location = new System.Drawing.Point(6,128);
            this.lNbOfFunctionBlock.Name = "lNbOfFunctionBlock";
			this.lNbOfFunctionBlock.Size = new System.Drawing.Size(617, 17);
			this.lNbOfFunctionBlock.TabIndex = 2;
			this.lNbOfFunctionBlock.Text = "Number of FunctionBlock:";
			// 
			// lNbOfEnumeration
			// 
			this.lNbOfEnumeration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfEnumeration.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfEnumeration.Location = new System.Drawing.Point(6,60);
            this.lNbOfEnumeration.Name = "lNbOfEnumeration";
			this.lNbOfEnumeration.Size = new System.Drawing.Size(617, 17);
			this.lNbOfEnumeration.TabIndex = 3;
			this.lNbOfEnumeration.Text = "Number of Enumeration:";
			// 
			// lNbOfNamedBasicType
			// 
			this.lNbOfNamedBasicType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfNamedBasicType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfNamedBasicType.Location = new System.Drawing.Point(6,77);
            this.lNbOfNamedBasicType.Name = "lNbOfNamedBasicType";
			this.lNbOfNamedBasicType.Size = new System.Drawing.Size(617, 17);
			this.lNbOfNamedBasicType.TabIndex = 4;
			this.lNbOfNamedBasicType.Text = "Number of NamedBasicType:";
			// 
			// lNbOfArray
			// 
			this.lNbOfArray.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfArray.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfArray.Location = new System.Drawing.Point(6,94);
            this.lNbOfArray.Name = "lNbOfArray";
			this.lNbOfArray.Size = new System.Drawing.Size(617, 17);
			this.lNbOfArray.TabIndex = 5;
			this.lNbOfArray.Text = "Number of Array:";
			// 
			// lNbOfStructure
			// 
			this.lNbOfStructure.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfStructure.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfStructure.Location = new System.Drawing.Point(6,111);
            this.lNbOfStructure.Name = "lNbOfStructure";
			this.lNbOfStructure.Size = new System.Drawing.Size(617, 17);
			this.lNbOfStructure.TabIndex = 6;
			this.lNbOfStructure.Text = "Number of Structure:";
			// 
			// lNature
			// 
			this.lNature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNature.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNature.Location = new System.Drawing.Point(6,9);
            this.lNature.Name = "lNature";
			this.lNature.Size = new System.Drawing.Size(617, 17);
			this.lNature.TabIndex = 7;
			this.lNature.Text = "Nature";
			// 
			// lNbOfNotDefined
			// 
			this.lNbOfNotDefined.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfNotDefined.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfNotDefined.Location = new System.Drawing.Point(6,145);
            this.lNbOfNotDefined.Name = "lNbOfNotDefined";
			this.lNbOfNotDefined.Size = new System.Drawing.Size(617, 17);
			this.lNbOfNotDefined.TabIndex = 8;
			this.lNbOfNotDefined.Text = "Number of NotDefined:";
			// 
			// lNbOfSubElementsCount
			// 
			this.lNbOfSubElementsCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfSubElementsCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfSubElementsCount.Location = new System.Drawing.Point(6,162);
            this.lNbOfSubElementsCount.Name = "lNbOfSubElementsCount";
			this.lNbOfSubElementsCount.Size = new System.Drawing.Size(617, 17);
			this.lNbOfSubElementsCount.TabIndex = 9;
			this.lNbOfSubElementsCount.Text = "Number of Sub-Elements:";
			// 
			// lNbOfNotDefinedSubElementsCount
			// 
			this.lNbOfNotDefinedSubElementsCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lNbOfNotDefinedSubElementsCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lNbOfNotDefinedSubElementsCount.Location = new System.Drawing.Point(6,179);
            this.lNbOfNotDefinedSubElementsCount.Name = "lNbOfNotDefinedSubElementsCount";
			this.lNbOfNotDefinedSubElementsCount.Size = new System.Drawing.Size(617, 17);
			this.lNbOfNotDefinedSubElementsCount.TabIndex = 10;
			this.lNbOfNotDefinedSubElementsCount.Text = "Number of  NotDefined Sub-Elements:";
			// 
			// UINotDefinedItemListBox
			// 
			UINotDefinedItemListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			UINotDefinedItemListBox.Location = new System.Drawing.Point(0,13);
			UINotDefinedItemListBox.Name = "UINotDefinedItemListBox";
			UINotDefinedItemListBox.Size = new System.Drawing.Size(636,324);
			UINotDefinedItemListBox.TabIndex = 11;
			// 
			// panel1
			// 
			panel1.Controls.Add(lNature);
			panel1.Controls.Add(lNbTotal);
			panel1.Controls.Add(lNbOfNotDefinedSubElementsCount);
			panel1.Controls.Add(lNbSymbolsGroup);
			panel1.Controls.Add(lNbOfSubElementsCount);
			panel1.Controls.Add(lNbOfFunctionBlock);
			panel1.Controls.Add(lNbOfNotDefined);
			panel1.Controls.Add(lNbOfEnumeration);
			panel1.Controls.Add(lNbOfNamedBasicType);
			panel1.Controls.Add(lNbOfStructure);
			panel1.Controls.Add(lNbOfArray);
			panel1.Dock = System.Windows.Forms.DockStyle.Top;
			panel1.Location = new System.Drawing.Point(0,0);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(636,212);
			panel1.TabIndex = 12;
			// 
			// panel2
			// 
			panel2.Controls.Add(UINotDefinedItemListBox);
			panel2.Controls.Add(seLabel1);
			panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new System.Drawing.Point(0,212);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(636,337);
			panel2.TabIndex = 13;
			// 
			// seLabel1
			// 
			this.seLabel1.AutoSize = true;
			this.seLabel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.seLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel1.Location = new System.Drawing.Point(0,0);
			this.seLabel1.Name = "seLabel1";
			this.seLabel1.Size = new System.Drawing.Size(122,13);
			this.seLabel1.TabIndex = 12;
			this.seLabel1.Text = "List of NotDefined items:";
			// 
			// StatisticsLinkInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F,13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(panel2);
			Controls.Add(panel1);
			Name = "StatisticsLinkInfo";
			Size = new System.Drawing.Size(636,549);
			panel1.ResumeLayout(false);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private JaldeMex.SELabel lNbTotal;
		private JaldeMex.SELabel lNbSymbolsGroup;
		private JaldeMex.SELabel lNbOfFunctionBlock;
		private JaldeMex.SELabel lNbOfEnumeration;
		private JaldeMex.SELabel lNbOfNamedBasicType;
		private JaldeMex.SELabel lNbOfArray;
		private JaldeMex.SELabel lNbOfStructure;
		private JaldeMex.SELabel lNature;
		private JaldeMex.SELabel lNbOfNotDefined;
		private JaldeMex.SELabel lNbOfSubElementsCount;
		private JaldeMex.SELabel lNbOfNotDefinedSubElementsCount;
		/// <summary>
		/// Receives the link in the constructor and loses it in Dispose.
		/// </summary>
		private SymbolsDisplay.ItemListBox UINotDefinedItemListBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private JaldeMex.SELabel seLabel1;
		#endregion
		#endregion
	}
}
