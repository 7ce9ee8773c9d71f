using System;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

using SymbolsDisplay.SpecificControls;


namespace SymbolsDisplay
{
	public class FunctionBlockDataTypeInfo : SymbolsDisplay.BaseInfo
	{
		FunctionBlockDataType _DisplayedItem;
		
		private System.ComponentModel.IContainer components;		
		private JaldeMex.SETextBox UIExternDataSize;
		private JaldeMex.SELabel seLabel8;
		private JaldeMex.SETextBox UISignature;
		private System.Windows.Forms.Panel UICommonInfoPanel;
		private SymbolsDisplay.SpecificControls.OriginSelector UIOrigin;				
		private System.Windows.Forms.Label UIItemName;
		private JaldeMex.SETextBox UIName;
		private JaldeMex.SETextBox UIID;
		private JaldeMex.SELabel seLabel2;
		private SymbolsDisplay.SpecificControls.CommentEditor UIComment;
		private JaldeMex.SELabel seLabel4;
		private JaldeMex.SELabel seLabel7;
		private SynchronousSelector UISynchronous;
		private JaldeMex.SEButton UIFlatViewButton;
		private System.Windows.Forms.Panel UIAllFieldsPanel;
		private JaldeMex.SELabel seLabel3;
		private JaldeMex.SEListBox UIInputFields;
		private SymbolsDisplay.SpecificControls.AccessModeSelector UIAccess;
		private System.Windows.Forms.Panel panel2;
		private JaldeMex.SELabel seLabel5;
		private JaldeMex.SELabel seLabel6;
		private System.Windows.Forms.Panel panel6;
		private JaldeMex.SEListBox UIOutputFields;
		private JaldeMex.SELabel seLabel10;
		private System.Windows.Forms.Splitter splitter3;
		private System.Windows.Forms.Panel panel5;
		private JaldeMex.SEListBox UIInOutFields;
		private JaldeMex.SELabel seLabel9;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel panel4;
		private JaldeMex.SELabel seLabel11;
		private System.Windows.Forms.Panel panel1;
		private JaldeMex.SEListBox UIParameters;
		private JaldeMex.SELabel seLabel1;
		private System.Windows.Forms.Splitter splitter1;
		private DataStateExtensionDisplay UIDataStateExtensionDisplay;

		public FunctionBlockDataTypeInfo(
			FunctionBlockDataType TheDataType,
			string WithTargetInfoDisplayLanguage) : base(WithTargetInfoDisplayLanguage)
		{
			InitializeComponent();
			
			_DisplayedItem = TheDataType;
			UIItemName.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
		}

		public JaldeMex.SymbolSharing.DataTypeBase DataType
		{
			set
			{
				this.DetachEvents();

				_DisplayedItem = value as FunctionBlockDataType;
				
				this.InitializeUI();
				this.AttachEvents();
				
				this.UpdateDisplay();
			}

			get
			{
				return(_DisplayedItem);
			}
		}
		
		protected override void  LocalizeUI()
		{
			UIComment.InitialLanguage = this.TargetInfoDisplayLanguage;
		}
		
		protected override void UpdateDisplay()
		{
			this.WhenIDChanged(null);
			this.WhenNameChanged(null);
			this.WhenCommentChanged(null);
			this.WhenSignatureChanged(null);
			this.WhenOriginChanged(null);
			this.WhenSynchronousChanged(null);
			this.WhenAccessChanged(null);
			this.WhenOnExternDataSizeChanged(null);

			this.PopulateInputFields();
			this.PopulateInOutFields();
			this.PopulateOutputFields();
			this.PopulateParameters();
		}

		protected override void InitializeUI()
		{
			bool bEditable;
			
			bEditable = !_DisplayedItem.AttachedToLink.ReadOnly;
			
			UIID.ReadOnly = true;
			UIName.ReadOnly = !bEditable;
			UIComment.Comment = _DisplayedItem.Comment;
			UIComment.ReadOnly = !bEditable;
			UIOrigin.Origin = _DisplayedItem.Origin;
			UIOrigin.ReadOnly = !bEditable;
			UISynchronous.Enabled = bEditable;
			UISignature.ReadOnly = !bEditable;
			UIAccess.ReadOnly = !bEditable;
			UIExternDataSize.ReadOnly = !bEditable;
			UIOrigin.Visible = (_DisplayedItem.Origin != JaldeMex.SymbolSharing.Origin.Unknown);
			UIDataStateExtensionDisplay.ReadOnly = !bEditable;
			UIDataStateExtensionDisplay.DataStateExtension = _DisplayedItem.ItemExtension;
		
		}

		protected override void AttachEvents()
		{
			if(_DisplayedItem != null)
			{
				_DisplayedItem.OnNameChanged += new ItemCommonPropertiesEventHandler(WhenNameChanged);
				_DisplayedItem.OnCommentChanged += new ItemCommonPropertiesEventHandler(WhenCommentChanged);
				_DisplayedItem.OnOriginChanged += new ItemCommonPropertiesEventHandler(WhenOriginChanged);
				_DisplayedItem.OnSignatureChanged += new ItemCommonPropertiesEventHandler(WhenSignatureChanged);

				_DisplayedItem.OnSynchronousChanged += new DataTypeEventHandler(WhenSynchronousChanged);
				_DisplayedItem.OnAccessModeChanged += new DataTypeEventHandler(WhenAccessChanged);
				_DisplayedItem.OnDataTypeReplaced += new DataTypeReplacedEventHandler(WhenDataTypeReplaced);
				_DisplayedItem.OnExternDataSizeChanged += new DataTypeEventHandler(WhenOnExternDataSizeChanged);
				
				_DisplayedItem.InputFields.OnElementAdded += new FieldEventHandler(InputFields_OnElementAdded);
				_DisplayedItem.InputFields.OnElementChanged += new FieldEventHandler(InputFields_OnElementChanged);
				_DisplayedItem.InputFields.OnElementRemoving += new FieldEventHandler(InputFields_OnElementRemoving);
				_DisplayedItem.InputFields.OnFieldMoved += new FieldListMoveEventHandler(InputFields_OnFieldMoved);

				_DisplayedItem.InOutFields.OnElementAdded += new FieldEventHandler(InOutFields_OnElementAdded);
				_DisplayedItem.InOutFields.OnElementChanged += new FieldEventHandler(InOutFields_OnElementChanged);
				_DisplayedItem.InOutFields.OnElementRemoving += new FieldEventHandler(InOutFields_OnElementRemoving);
				_DisplayedItem.InOutFields.OnFieldMoved += new FieldListMoveEventHandler(InOutFields_OnFieldMoved);

				_DisplayedItem.OutputFields.OnElementAdded += new FieldEventHandler(OutputFields_OnElementAdded);
				_DisplayedItem.OutputFields.OnElementChanged += new FieldEventHandler(OutputFields_OnElementChanged);
				_DisplayedItem.OutputFields.OnElementRemoving += new FieldEventHandler(OutputFields_OnElementRemoving);
				_DisplayedItem.OutputFields.OnFieldMoved += new FieldListMoveEventHandler(OutputFields_OnFieldMoved);

				_DisplayedItem.Parameters.OnElementAdded += new FieldEventHandler(Parameters_OnElementAdded);
				_DisplayedItem.Parameters.OnElementChanged += new FieldEventHandler(Parameters_OnElementChanged);
				_DisplayedItem.Parameters.OnElementRemoving += new FieldEventHandler(Parameters_OnElementRemoving);
				_DisplayedItem.Parameters.OnFieldMoved += new FieldListMoveEventHandler(Parameters_OnFieldMoved);
			}
		}
		
		protected override void DetachEvents()
		{
			if(_DisplayedItem != null)
			{
				_DisplayedItem.OnNameChanged -= new ItemCommonPropertiesEventHandler(WhenNameChanged);
				_DisplayedItem.OnCommentChanged -= new ItemCommonPropertiesEventHandler(WhenCommentChanged);
				_DisplayedItem.OnOriginChanged -= new ItemCommonPropertiesEventHandler(WhenOriginChanged);
				_DisplayedItem.OnSignatureChanged -= new ItemCommonPropertiesEventHandler(WhenSignatureChanged);

				_DisplayedItem.OnSynchronousChanged -= new DataTypeEventHandler(WhenSynchronousChanged);
				_DisplayedItem.OnAccessModeChanged -= new DataTypeEventHandler(WhenAccessChanged);
				_DisplayedItem.OnDataTypeReplaced -= new DataTypeReplacedEventHandler(WhenDataTypeReplaced);
				_DisplayedItem.OnExternDataSizeChanged -= new DataTypeEventHandler(WhenOnExternDataSizeChanged);
				
				_DisplayedItem.InputFields.OnElementAdded -= new FieldEventHandler(InputFields_OnElementAdded);
				_DisplayedItem.InputFields.OnElementChanged -= new FieldEventHandler(InputFields_OnElementChanged);
				_DisplayedItem.InputFields.OnElementRemoving -= new FieldEventHandler(InputFields_OnElementRemoving);
				_DisplayedItem.InputFields.OnFieldMoved -= new FieldListMoveEventHandler(InputFields_OnFieldMoved);

				_DisplayedItem.InOutFields.OnElementAdded -= new FieldEventHandler(InOutFields_OnElementAdded);
				_DisplayedItem.InOutFields.OnElementChanged -= new FieldEventHandler(InOutFields_OnElementChanged);
				_DisplayedItem.InOutFields.OnElementRemoving -= new FieldEventHandler(InOutFields_OnElementRemoving);
				_DisplayedItem.InOutFields.OnFieldMoved -= new FieldListMoveEventHandler(InOutFields_OnFieldMoved);

				_DisplayedItem.OutputFields.OnElementAdded -= new FieldEventHandler(OutputFields_OnElementAdded);
				_DisplayedItem.OutputFields.OnElementChanged -= new FieldEventHandler(OutputFields_OnElementChanged);
				_DisplayedItem.OutputFields.OnElementRemoving -= new FieldEventHandler(OutputFields_OnElementRemoving);
				_DisplayedItem.OutputFields.OnFieldMoved -= new FieldListMoveEventHandler(OutputFields_OnFieldMoved);

				_DisplayedItem.Parameters.OnElementAdded -= new FieldEventHandler(Parameters_OnElementAdded);
				_DisplayedItem.Parameters.OnElementChanged -= new FieldEventHandler(Parameters_OnElementChanged);
				_DisplayedItem.Parameters.OnElementRemoving -= new FieldEventHandler(Parameters_OnElementRemoving);
				_DisplayedItem.Parameters.OnFieldMoved -= new FieldListMoveEventHandler(Parameters_OnFieldMoved);

				UIComment.Comment = null;	// to detach events
				UIDataStateExtensionDisplay.DataStateExtension = null;
			}
		}

		protected override void AttachToUI()
		{
			UIName.OnValueChanged += new System.EventHandler(UIName_OnValueChanged);
			UIName.OnEditCancelled += new System.EventHandler(UIName_OnEditCancelled);
			UIOrigin.OnOriginModified += new System.EventHandler(UIOrigin_OnOriginModified);
			UISynchronous.OnSynchronousChanged += new EventHandler(UISynchronous_OnSynchronousChanged);
			UIAccess.OnAccessModeChanged += new EventHandler(UIAccess_OnAccessModeChanged);
			UISignature.OnValueChanged += new System.EventHandler(UISignature_OnValueChanged);
			UISignature.OnEditCancelled += new System.EventHandler(UISignature_OnEditCancelled);
			UIExternDataSize.OnValueChanged += new EventHandler(UIExternDataSize_OnValueChanged);
			UIExternDataSize.OnEditCancelled += new EventHandler(UIExternDataSize_OnEditCancelled);
		}

		private void UIName_OnValueChanged(object sender, System.EventArgs e)
		{
			if(Utilities.IsItemNameIECCompatible(UIName.Text))
			{
				_DisplayedItem.Name = UIName.Text;
			}
			else
			{
				MessageBox.Show(this.TopLevelControl, "Name is not IEC61131 compliant !", "Error", MessageBoxButtons.OK);
				
				UIName.Text = _DisplayedItem.Name;
			}
		}
		
		private void UIName_OnEditCancelled(object sender, System.EventArgs e)
		{
			this.WhenNameChanged(null);
		}
		
		private void UISynchronous_OnSynchronousChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Synchronous = UISynchronous.Synchronous;
		}
		
		private void UIAccess_OnAccessModeChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Access = UIAccess.AccessMode;
		}

		private void UISignature_OnValueChanged(object sender, System.EventArgs e)
		{
			_DisplayedItem.Signature = UISignature.Text;
		}
		
		private void UISignature_OnEditCancelled(object sender, System.EventArgs e)
		{
			this.WhenSignatureChanged(null);
		}
		
		private void UIOrigin_OnOriginModified(object sender, System.EventArgs e)
		{
			_DisplayedItem.Origin = UIOrigin.Origin;
		}
		
		private void UIExternDataSize_OnValueChanged(object sender, EventArgs e)
		{
			int iTemp;
			
			if (int.TryParse(UIExternDataSize.Text, out iTemp) == true)
			{
				if (iTemp < 0)
				{
					MessageBox.Show("External Data Size must be a Positive");
					return;
				}
				else
				{
					_DisplayedItem.ExternDataSize = iTemp;
				}
			}
			else
			{
				MessageBox.Show("External Data Size must be a Int");
			}
		}
		
		private void UIExternDataSize_OnEditCancelled(object sender, EventArgs e)
		{
			WhenOnExternDataSizeChanged(null);
		}
		
		private void WhenIDChanged(IItemCommonProperties TheItem)
		{
			UIID.Text = _DisplayedItem.ID;
		}

		private void WhenNameChanged(IItemCommonProperties TheItem)
		{
			UIName.Text = _DisplayedItem.Name;
		}

		private void WhenCommentChanged(IItemCommonProperties TheItem)
		{
			UIComment.UpdateValue();
		}

		private void WhenOriginChanged(IItemCommonProperties TheDataType)
		{
			UIOrigin.Origin = _DisplayedItem.Origin;
		}
		
		private void WhenSignatureChanged(IItemCommonProperties TheDataType)
		{
			if(_DisplayedItem.Signature != null)
			{
				UISignature.Text = _DisplayedItem.Signature.ToString();
			}
		}
		
		private void WhenDataTypeReplaced(DataTypeBase CurrentDataType, DataTypeBase ByNewDataType)
		{
			DetachEvents();
			
			(this.Parent as SymbolsDisplay.InfoPanel).InformationToView = ByNewDataType;
		}

		private void WhenSynchronousChanged(IItemCommonProperties TheItem)
		{
			UISynchronous.Synchronous = _DisplayedItem.Synchronous;
		}
		
		private void WhenOnExternDataSizeChanged(DataTypeBase TheDataType)
		{
			UIExternDataSize.Text = _DisplayedItem.ExternDataSize.ToString();
		}
		
		private void WhenAccessChanged(IItemCommonProperties TheItem)
		{
			switch(_DisplayedItem.Access)
			{
				case 	JaldeMex.SymbolSharing.AccessMode.NO_ACCESS:
					UIAccess.Text = "No Access";
					break;
				case 	JaldeMex.SymbolSharing.AccessMode.READ_ONLY:
					UIAccess.Text = "Read Only";
					break;
				case 	JaldeMex.SymbolSharing.AccessMode.READ_WRITE:
					UIAccess.Text = "Read Write";
					break;
				case 	JaldeMex.SymbolSharing.AccessMode.WRITE_ONLY:
					UIAccess.Text = "Write Only";
					break;
				default:
					UIAccess.Text = "Not Specified";
					break;
			}
		}

		private void PopulateInputFields()
		{
			UIInputFields.Items.Clear();

			foreach(Field OneField in _DisplayedItem.InputFields)
			{
				this.InputFields_OnElementAdded(OneField);
			}
		}

		private void PopulateInOutFields()
		{
			UIInOutFields.Items.Clear();

			foreach(Field OneField in _DisplayedItem.InOutFields)
			{
				this.InOutFields_OnElementAdded(OneField);
			}
		}

		private void PopulateOutputFields()
		{
			UIOutputFields.Items.Clear();

			foreach(Field OneField in _DisplayedItem.OutputFields)
			{
				this.OutputFields_OnElementAdded(OneField);
			}
		}

		private void PopulateParameters()
		{
			UIParameters.Items.Clear();

			foreach(Field OneField in _DisplayedItem.Parameters)
			{
				this.Parameters_OnElementAdded(OneField);
			}
		}

		private void InputFields_OnElementAdded(Field TheField)
		{
			UIInputFields.Items.Insert((int)TheField.FieldOrder, TheField);
		}
		private void InputFields_OnElementChanged(Field TheField)
		{
			UIInputFields.Items[(int)TheField.FieldOrder] = TheField;
		}
		private void InputFields_OnElementRemoving(Field TheField)
		{
			UIInputFields.Items.RemoveAt((int)TheField.FieldOrder);
		}
		private void InputFields_OnFieldMoved(FieldList FromList, uint PreviousOrder, uint NewOrder)
		{
			UIInputFields.Items.RemoveAt((int)PreviousOrder);

			Field TheMovedField = FromList[(int)NewOrder];
			UIInputFields.Items.Insert((int)NewOrder, TheMovedField);
		}
		
		private void InOutFields_OnElementAdded(Field TheField)
		{
			UIInOutFields.Items.Insert((int)TheField.FieldOrder, TheField);
		}
		private void InOutFields_OnElementChanged(Field TheField)
		{
			UIInOutFields.Items[(int)TheField.FieldOrder] = TheField;
		}
		private void InOutFields_OnElementRemoving(Field TheField)
		{
			UIInOutFields.Items.RemoveAt((int)TheField.FieldOrder);
		}
		private void InOutFields_OnFieldMoved(FieldList FromList, uint PreviousOrder, uint NewOrder)
		{
			UIInOutFields.Items.RemoveAt((int)PreviousOrder);

			Field TheMovedField = FromList[(int)NewOrder];
			UIInOutFields.Items.Insert((int)NewOrder, TheMovedField);
		}

		private void OutputFields_OnElementAdded(Field TheField)
		{
			UIOutputFields.Items.Insert((int)TheField.FieldOrder, TheField);
		}
		private void OutputFields_OnElementChanged(Field TheField)
		{
			UIOutputFields.Items[(int)TheField.FieldOrder] = TheField;
		}
		private void OutputFields_OnElementRemoving(Field TheField)
		{
			UIOutputFields.Items.RemoveAt((int)TheField.FieldOrder);
		}
		private void OutputFields_OnFieldMoved(FieldList FromList, uint PreviousOrder, uint NewOrder)
		{
			UIOutputFields.Items.RemoveAt((int)PreviousOrder);

			Field TheMovedField = FromList[(int)NewOrder];
			UIOutputFields.Items.Insert((int)NewOrder, TheMovedField);
		}

		private void Parameters_OnElementAdded(Field TheField)
		{
			UIParameters.Items.Insert((int)TheField.FieldOrder, TheField);
		}
		private void Parameters_OnElementChanged(Field TheField)
		{
			UIParameters.Items[(int)TheField.FieldOrder] = TheField;
		}
		private void Parameters_OnElementRemoving(Field TheField)
		{
			UIParameters.Items.RemoveAt((int)TheField.FieldOrder);
		}
		private void Parameters_OnFieldMoved(FieldList FromList, uint PreviousOrder, uint NewOrder)
		{
			UIParameters.Items.RemoveAt((int)PreviousOrder);

			Field TheMovedField = FromList[(int)NewOrder];
			UIParameters.Items.Insert((int)NewOrder, TheMovedField);
		}
		
		private void UIFlatViewButton_Click(object sender, System.EventArgs e)
		{
			FlatListOfSubItems FlatListOfSubItem = new FlatListOfSubItems();
			FlatListOfSubItem.TheDataType = _DisplayedItem;
			FlatListOfSubItem.ShowDialog(this);
		}

		
		#region auto generated code
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			if(_DisplayedItem != null)
			{
				this.DetachEvents();
			}

			base.Dispose(disposing);

			_DisplayedItem = null;
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.UIExternDataSize = new JaldeMex.SETextBox();
			this.seLabel8 = new JaldeMex.SELabel();
			this.UISignature = new JaldeMex.SETextBox();
			this.UICommonInfoPanel = new System.Windows.Forms.Panel();
			this.seLabel11 = new JaldeMex.SELabel();
			this.UIFlatViewButton = new JaldeMex.SEButton();
			this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
			this.UIItemName = new System.Windows.Forms.Label();
			this.UIName = new JaldeMex.SETextBox();
			this.UIID = new JaldeMex.SETextBox();
			this.seLabel2 = new JaldeMex.SELabel();
			this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
			this.seLabel4 = new JaldeMex.SELabel();
			this.seLabel7 = new JaldeMex.SELabel();
			this.UISynchronous = new SynchronousSelector();
			this.UIAllFieldsPanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.UIParameters = new JaldeMex.SEListBox();
			this.seLabel1 = new JaldeMex.SELabel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel6 = new System.Windows.Forms.Panel();
			this.UIOutputFields = new JaldeMex.SEListBox();
			this.seLabel10 = new JaldeMex.SELabel();
			this.splitter3 = new System.Windows.Forms.Splitter();
			this.panel5 = new System.Windows.Forms.Panel();
			this.UIInOutFields = new JaldeMex.SEListBox();
			this.seLabel9 = new JaldeMex.SELabel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel4 = new System.Windows.Forms.Panel();
			this.UIInputFields = new JaldeMex.SEListBox();
			this.seLabel3 = new JaldeMex.SELabel();
			this.UIAccess = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
			this.panel2 = new System.Windows.Forms.Panel();
			this.seLabel5 = new JaldeMex.SELabel();
			this.seLabel6 = new JaldeMex.SELabel();
			this.UIDataStateExtensionDisplay = new DataStateExtensionDisplay();
			this.UICommonInfoPanel.SuspendLayout();
			this.UIAllFieldsPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// UIExternDataSize
			// 
			this.UIExternDataSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIExternDataSize.Location = new System.Drawing.Point(349, 59);
			this.UIExternDataSize.Name = "UIExternDataSize";
			this.UIExternDataSize.Size = new System.Drawing.Size(100, 20);
			this.UIExternDataSize.TabIndex = 42;
			// 
			// seLabel8
			// 
			this.seLabel8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel8.Location = new System.Drawing.Point(19, 7);
			this.seLabel8.Name = "seLabel8";
			this.seLabel8.Size = new System.Drawing.Size(78, 19);
			this.seLabel8.TabIndex = 40;
			this.seLabel8.Text = "Signature :";
			this.seLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UISignature
			// 
			this.UISignature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UISignature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UISignature.Location = new System.Drawing.Point(103, 6);
			this.UISignature.Name = "UISignature";
			this.UISignature.ReadOnly = true;
			this.UISignature.Size = new System.Drawing.Size(470, 20);
			this.UISignature.TabIndex = 39;
			// 
			// UICommonInfoPanel
			// 
			this.UICommonInfoPanel.Controls.Add(this.UIDataStateExtensionDisplay);
			this.UICommonInfoPanel.Controls.Add(this.seLabel11);
			this.UICommonInfoPanel.Controls.Add(this.UIFlatViewButton);
			this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
			this.UICommonInfoPanel.Controls.Add(this.UIItemName);
			this.UICommonInfoPanel.Controls.Add(this.UIName);
			this.UICommonInfoPanel.Controls.Add(this.UIID);
			this.UICommonInfoPanel.Controls.Add(this.seLabel2);
			this.UICommonInfoPanel.Controls.Add(this.UIComment);
			this.UICommonInfoPanel.Controls.Add(this.seLabel4);
			this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
			this.UICommonInfoPanel.Name = "UICommonInfoPanel";
			this.UICommonInfoPanel.Size = new System.Drawing.Size(576, 147);
			this.UICommonInfoPanel.TabIndex = 45;
			// 
			// seLabel11
			// 
			this.seLabel11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel11.Location = new System.Drawing.Point(3, 27);
			this.seLabel11.Name = "seLabel11";
			this.seLabel11.Size = new System.Drawing.Size(94, 20);
			this.seLabel11.TabIndex = 42;
			this.seLabel11.Text = "ID :";
			this.seLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIFlatViewButton
			// 
			this.UIFlatViewButton.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.UIFlatViewButton.ButtonMeaning = JaldeMex.SEMeans.SEMeans_Default;
			this.UIFlatViewButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIFlatViewButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.UIFlatViewButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.UIFlatViewButton.Location = new System.Drawing.Point(103, 0);
			this.UIFlatViewButton.Margin = new System.Windows.Forms.Padding(0);
			this.UIFlatViewButton.Name = "UIFlatViewButton";
			this.UIFlatViewButton.Size = new System.Drawing.Size(81, 24);
			this.UIFlatViewButton.TabIndex = 41;
			this.UIFlatViewButton.Text = "Flat View";
			this.UIFlatViewButton.UseVisualStyleBackColor = false;
			this.UIFlatViewButton.Click += new System.EventHandler(this.UIFlatViewButton_Click);
			// 
			// UIOrigin
			// 
			this.UIOrigin.Location = new System.Drawing.Point(453, 0);
			this.UIOrigin.Name = "UIOrigin";
			this.UIOrigin.Size = new System.Drawing.Size(120, 24);
			this.UIOrigin.TabIndex = 33;
			// 
			// UIItemName
			// 
			this.UIItemName.AutoSize = true;
			this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.UIItemName.Location = new System.Drawing.Point(3, 0);
			this.UIItemName.Name = "UIItemName";
			this.UIItemName.Size = new System.Drawing.Size(78, 13);
			this.UIItemName.TabIndex = 14;
			this.UIItemName.Text = "Function Block";
			// 
			// UIName
			// 
			this.UIName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIName.Location = new System.Drawing.Point(103, 53);
			this.UIName.Name = "UIName";
			this.UIName.ReadOnly = true;
			this.UIName.Size = new System.Drawing.Size(470, 20);
			this.UIName.TabIndex = 15;
			// 
			// UIID
			// 
			this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIID.Location = new System.Drawing.Point(103, 27);
			this.UIID.Name = "UIID";
			this.UIID.Size = new System.Drawing.Size(470, 20);
			this.UIID.TabIndex = 32;
			// 
			// seLabel2
			// 
			this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel2.Location = new System.Drawing.Point(3, 55);
			this.seLabel2.Name = "seLabel2";
			this.seLabel2.Size = new System.Drawing.Size(94, 18);
			this.seLabel2.TabIndex = 16;
			this.seLabel2.Text = "Name :";
			this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIComment
			// 
			this.UIComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIComment.Location = new System.Drawing.Point(103, 79);
			this.UIComment.Name = "UIComment";
			this.UIComment.Size = new System.Drawing.Size(470, 62);
			this.UIComment.TabIndex = 19;
			// 
			// seLabel4
			// 
			this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel4.Location = new System.Drawing.Point(0, 79);
			this.seLabel4.Name = "seLabel4";
			this.seLabel4.Size = new System.Drawing.Size(100, 14);
			this.seLabel4.TabIndex = 20;
			this.seLabel4.Text = "Comment :";
			this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabel7
			// 
			this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel7.Location = new System.Drawing.Point(240, 59);
			this.seLabel7.Name = "seLabel7";
			this.seLabel7.Size = new System.Drawing.Size(103, 20);
			this.seLabel7.TabIndex = 41;
			this.seLabel7.Text = "Extern Data Size:";
			this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UISynchronous
			// 
			this.UISynchronous.Location = new System.Drawing.Point(103, 32);
			this.UISynchronous.Name = "UISynchronous";
			this.UISynchronous.Size = new System.Drawing.Size(121, 21);
			this.UISynchronous.Synchronous = false;
			this.UISynchronous.TabIndex = 39;
			this.UISynchronous.Text = "No";
			// 
			// UIAllFieldsPanel
			// 
			this.UIAllFieldsPanel.Controls.Add(this.panel1);
			this.UIAllFieldsPanel.Controls.Add(this.splitter1);
			this.UIAllFieldsPanel.Controls.Add(this.panel6);
			this.UIAllFieldsPanel.Controls.Add(this.splitter3);
			this.UIAllFieldsPanel.Controls.Add(this.panel5);
			this.UIAllFieldsPanel.Controls.Add(this.splitter2);
			this.UIAllFieldsPanel.Controls.Add(this.panel4);
			this.UIAllFieldsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UIAllFieldsPanel.Location = new System.Drawing.Point(0, 236);
			this.UIAllFieldsPanel.Name = "UIAllFieldsPanel";
			this.UIAllFieldsPanel.Size = new System.Drawing.Size(576, 246);
			this.UIAllFieldsPanel.TabIndex = 48;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.UIParameters);
			this.panel1.Controls.Add(this.seLabel1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 176);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(576, 70);
			this.panel1.TabIndex = 52;
			// 
			// UIParameters
			// 
			this.UIParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIParameters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIParameters.FormattingEnabled = true;
			this.UIParameters.Location = new System.Drawing.Point(103, 3);
			this.UIParameters.Name = "UIParameters";
			this.UIParameters.ReadOnly = false;
			this.UIParameters.Size = new System.Drawing.Size(470, 54);
			this.UIParameters.TabIndex = 0;
			// 
			// seLabel1
			// 
			this.seLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel1.Location = new System.Drawing.Point(11, 3);
			this.seLabel1.Name = "seLabel1";
			this.seLabel1.Size = new System.Drawing.Size(86, 14);
			this.seLabel1.TabIndex = 41;
			this.seLabel1.Text = "Parameters: ";
			this.seLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 173);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(576, 3);
			this.splitter1.TabIndex = 51;
			this.splitter1.TabStop = false;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.UIOutputFields);
			this.panel6.Controls.Add(this.seLabel10);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel6.Location = new System.Drawing.Point(0, 116);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(576, 57);
			this.panel6.TabIndex = 50;
			// 
			// UIOutputFields
			// 
			this.UIOutputFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIOutputFields.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIOutputFields.FormattingEnabled = true;
			this.UIOutputFields.Location = new System.Drawing.Point(103, 3);
			this.UIOutputFields.Name = "UIOutputFields";
			this.UIOutputFields.ReadOnly = false;
			this.UIOutputFields.Size = new System.Drawing.Size(470, 41);
			this.UIOutputFields.TabIndex = 0;
			// 
			// seLabel10
			// 
			this.seLabel10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel10.Location = new System.Drawing.Point(11, 3);
			this.seLabel10.Name = "seLabel10";
			this.seLabel10.Size = new System.Drawing.Size(86, 14);
			this.seLabel10.TabIndex = 41;
			this.seLabel10.Text = "Output Fields: ";
			this.seLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// splitter3
			// 
			this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter3.Location = new System.Drawing.Point(0, 113);
			this.splitter3.Name = "splitter3";
			this.splitter3.Size = new System.Drawing.Size(576, 3);
			this.splitter3.TabIndex = 49;
			this.splitter3.TabStop = false;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.UIInOutFields);
			this.panel5.Controls.Add(this.seLabel9);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 59);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(576, 54);
			this.panel5.TabIndex = 48;
			// 
			// UIInOutFields
			// 
			this.UIInOutFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIInOutFields.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIInOutFields.FormattingEnabled = true;
			this.UIInOutFields.Location = new System.Drawing.Point(103, 3);
			this.UIInOutFields.Name = "UIInOutFields";
			this.UIInOutFields.ReadOnly = false;
			this.UIInOutFields.Size = new System.Drawing.Size(470, 41);
			this.UIInOutFields.TabIndex = 0;
			// 
			// seLabel9
			// 
			this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel9.Location = new System.Drawing.Point(11, 3);
			this.seLabel9.Name = "seLabel9";
			this.seLabel9.Size = new System.Drawing.Size(86, 15);
			this.seLabel9.TabIndex = 41;
			this.seLabel9.Text = "InOut Fields: ";
			this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(0, 56);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(576, 3);
			this.splitter2.TabIndex = 47;
			this.splitter2.TabStop = false;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.UIInputFields);
			this.panel4.Controls.Add(this.seLabel3);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(576, 56);
			this.panel4.TabIndex = 46;
			// 
			// UIInputFields
			// 
			this.UIInputFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIInputFields.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIInputFields.FormattingEnabled = true;
			this.UIInputFields.Location = new System.Drawing.Point(103, 3);
			this.UIInputFields.Name = "UIInputFields";
			this.UIInputFields.ReadOnly = false;
			this.UIInputFields.Size = new System.Drawing.Size(470, 41);
			this.UIInputFields.TabIndex = 0;
			// 
			// seLabel3
			// 
			this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel3.Location = new System.Drawing.Point(35, 3);
			this.seLabel3.Name = "seLabel3";
			this.seLabel3.Size = new System.Drawing.Size(62, 14);
			this.seLabel3.TabIndex = 41;
			this.seLabel3.Text = "InputFields: ";
			this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIAccess
			// 
			this.UIAccess.Location = new System.Drawing.Point(103, 59);
			this.UIAccess.Name = "UIAccess";
			this.UIAccess.ReadOnly = true;
			this.UIAccess.Size = new System.Drawing.Size(131, 20);
			this.UIAccess.TabIndex = 40;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.UISignature);
			this.panel2.Controls.Add(this.seLabel8);
			this.panel2.Controls.Add(this.UIExternDataSize);
			this.panel2.Controls.Add(this.seLabel7);
			this.panel2.Controls.Add(this.UISynchronous);
			this.panel2.Controls.Add(this.seLabel5);
			this.panel2.Controls.Add(this.UIAccess);
			this.panel2.Controls.Add(this.seLabel6);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 147);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(576, 89);
			this.panel2.TabIndex = 46;
			// 
			// seLabel5
			// 
			this.seLabel5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel5.Location = new System.Drawing.Point(22, 32);
			this.seLabel5.Name = "seLabel5";
			this.seLabel5.Size = new System.Drawing.Size(78, 21);
			this.seLabel5.TabIndex = 22;
			this.seLabel5.Text = "Synchronous :";
			this.seLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabel6
			// 
			this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel6.Location = new System.Drawing.Point(19, 59);
			this.seLabel6.Name = "seLabel6";
			this.seLabel6.Size = new System.Drawing.Size(78, 20);
			this.seLabel6.TabIndex = 24;
			this.seLabel6.Text = "Access:";
			this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIDataStateExtensionDisplay
			// 
			this.UIDataStateExtensionDisplay.Location = new System.Drawing.Point(4, 17);
			this.UIDataStateExtensionDisplay.Name = "UIDataStateExtensionDisplay";
			this.UIDataStateExtensionDisplay.Size = new System.Drawing.Size(30, 30);
			this.UIDataStateExtensionDisplay.TabIndex = 43;
			// 
			// FunctionBlockDataTypeInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.UIAllFieldsPanel);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.UICommonInfoPanel);
			this.Name = "FunctionBlockDataTypeInfo";
			this.Size = new System.Drawing.Size(576, 482);
			this.UICommonInfoPanel.ResumeLayout(false);
			this.UICommonInfoPanel.PerformLayout();
			this.UIAllFieldsPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
