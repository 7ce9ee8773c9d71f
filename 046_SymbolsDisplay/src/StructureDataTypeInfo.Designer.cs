namespace SymbolsDisplay
{
    partial class StructureDataTypeInfo
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.seLabel4 = new JaldeMex.SELabel();
            this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
            this.seLabel2 = new JaldeMex.SELabel();
            this.UIName = new JaldeMex.SETextBox();
            this.UIItemName = new System.Windows.Forms.Label();
            this.seLabel5 = new JaldeMex.SELabel();
            this.seLabel6 = new JaldeMex.SELabel();
            this.UIID = new JaldeMex.SETextBox();
            this.UICommonInfoPanel = new System.Windows.Forms.Panel();
            this.seLabel10 = new JaldeMex.SELabel();
            this.UIFlatViewButton = new JaldeMex.SEButton();
            this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
            this.seLabel8 = new JaldeMex.SELabel();
            this.UISignature = new JaldeMex.SETextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.UIBlockMode = new SymbolsDisplay.BlockModeSelector();
            this.seLabel9 = new JaldeMex.SELabel();
            this.UIExternDataSize = new JaldeMex.SETextBox();
            this.seLabel7 = new JaldeMex.SELabel();
            this.UISynchronous = new SymbolsDisplay.SynchronousSelector();
            this.UIAccess = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.UIFieldsPanel = new System.Windows.Forms.Panel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIFieldList = new JaldeMex.SEListBox();
            this.UIDataStateExtensionDisplay = new SymbolsDisplay.DataStateExtensionDisplay();
            this.UICommonInfoPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.UIFieldsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // seLabel4
            // 
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel4.Location = new System.Drawing.Point(19, 79);
            this.seLabel4.Name = "seLabel4";
            this.seLabel4.Size = new System.Drawing.Size(78, 14);
            this.seLabel4.TabIndex = 20;
            this.seLabel4.Text = "Comment :";
            this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIComment
            // 
            this.UIComment.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIComment.Location = new System.Drawing.Point(103, 79);
            this.UIComment.Name = "UIComment";
            this.UIComment.Size = new System.Drawing.Size(421, 54);
            this.UIComment.TabIndex = 19;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel2.Location = new System.Drawing.Point(56, 55);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(41, 13);
            this.seLabel2.TabIndex = 16;
            this.seLabel2.Text = "Name :";
            this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIName
            // 
            this.UIName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIName.Location = new System.Drawing.Point(103, 53);
            this.UIName.Name = "UIName";
            this.UIName.ReadOnly = true;
            this.UIName.Size = new System.Drawing.Size(421, 20);
            this.UIName.TabIndex = 15;
            // 
            // UIItemName
            // 
            this.UIItemName.AutoSize = true;
            this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIItemName.Location = new System.Drawing.Point(3, 0);
            this.UIItemName.Name = "UIItemName";
            this.UIItemName.Size = new System.Drawing.Size(50, 13);
            this.UIItemName.TabIndex = 14;
            this.UIItemName.Text = "Structure";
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
            // UIID
            // 
            this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIID.Location = new System.Drawing.Point(103, 27);
            this.UIID.Name = "UIID";
            this.UIID.Size = new System.Drawing.Size(421, 20);
            this.UIID.TabIndex = 32;
            // 
            // UICommonInfoPanel
            // 
            this.UICommonInfoPanel.Controls.Add(this.UIDataStateExtensionDisplay);
            this.UICommonInfoPanel.Controls.Add(this.seLabel10);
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
            this.UICommonInfoPanel.Size = new System.Drawing.Size(527, 139);
            this.UICommonInfoPanel.TabIndex = 41;
            // 
            // seLabel10
            // 
            this.seLabel10.AutoSize = true;
            this.seLabel10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel10.Location = new System.Drawing.Point(76, 29);
            this.seLabel10.Name = "seLabel10";
            this.seLabel10.Size = new System.Drawing.Size(21, 13);
            this.seLabel10.TabIndex = 42;
            this.seLabel10.Text = "ID:";
            this.seLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIFlatViewButton
            // 
            this.UIFlatViewButton.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UIFlatViewButton.ButtonMeaning = JaldeMex.SEMeans.Other;
            this.UIFlatViewButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIFlatViewButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UIFlatViewButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UIFlatViewButton.Location = new System.Drawing.Point(103, 0);
            this.UIFlatViewButton.Margin = new System.Windows.Forms.Padding(0);
            this.UIFlatViewButton.Name = "UIFlatViewButton";
            this.UIFlatViewButton.Size = new System.Drawing.Size(68, 24);
            this.UIFlatViewButton.TabIndex = 41;
            this.UIFlatViewButton.Text = "Flat View";
            this.UIFlatViewButton.UseVisualStyleBackColor = false;
            this.UIFlatViewButton.Click += new System.EventHandler(this.UIFlatViewButton_Click);
            // 
            // UIOrigin
            // 
            this.UIOrigin.Location = new System.Drawing.Point(404, 0);
            this.UIOrigin.Name = "UIOrigin";
            this.UIOrigin.Size = new System.Drawing.Size(120, 24);
            this.UIOrigin.TabIndex = 33;
            // 
            // seLabel8
            // 
            this.seLabel8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel8.Location = new System.Drawing.Point(19, 5);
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
            this.UISignature.Size = new System.Drawing.Size(421, 20);
            this.UISignature.TabIndex = 39;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.UIBlockMode);
            this.panel2.Controls.Add(this.seLabel9);
            this.panel2.Controls.Add(this.UISignature);
            this.panel2.Controls.Add(this.seLabel8);
            this.panel2.Controls.Add(this.UIExternDataSize);
            this.panel2.Controls.Add(this.seLabel7);
            this.panel2.Controls.Add(this.UISynchronous);
            this.panel2.Controls.Add(this.seLabel5);
            this.panel2.Controls.Add(this.UIAccess);
            this.panel2.Controls.Add(this.seLabel6);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 139);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(527, 116);
            this.panel2.TabIndex = 42;
            // 
            // UIBlockMode
            // 
            this.UIBlockMode.BlockMode = false;
            this.UIBlockMode.Location = new System.Drawing.Point(353, 32);
            this.UIBlockMode.Name = "UIBlockMode";
            this.UIBlockMode.Size = new System.Drawing.Size(99, 21);
            this.UIBlockMode.TabIndex = 45;
            this.UIBlockMode.Text = "Not Continuus";
            // 
            // seLabel9
            // 
            this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel9.Location = new System.Drawing.Point(269, 32);
            this.seLabel9.Name = "seLabel9";
            this.seLabel9.Size = new System.Drawing.Size(78, 21);
            this.seLabel9.TabIndex = 44;
            this.seLabel9.Text = "Block Mode :";
            this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIExternDataSize
            // 
            this.UIExternDataSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIExternDataSize.Location = new System.Drawing.Point(352, 59);
            this.UIExternDataSize.Name = "UIExternDataSize";
            this.UIExternDataSize.Size = new System.Drawing.Size(100, 20);
            this.UIExternDataSize.TabIndex = 42;
            // 
            // seLabel7
            // 
            this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel7.Location = new System.Drawing.Point(243, 59);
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
            // UIAccess
            // 
            this.UIAccess.Location = new System.Drawing.Point(103, 59);
            this.UIAccess.Name = "UIAccess";
            this.UIAccess.ReadOnly = true;
            this.UIAccess.Size = new System.Drawing.Size(131, 20);
            this.UIAccess.TabIndex = 40;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 255);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(527, 3);
            this.splitter1.TabIndex = 43;
            this.splitter1.TabStop = false;
            // 
            // UIFieldsPanel
            // 
            this.UIFieldsPanel.Controls.Add(this.seLabel3);
            this.UIFieldsPanel.Controls.Add(this.UIFieldList);
            this.UIFieldsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIFieldsPanel.Location = new System.Drawing.Point(0, 258);
            this.UIFieldsPanel.Name = "UIFieldsPanel";
            this.UIFieldsPanel.Size = new System.Drawing.Size(527, 176);
            this.UIFieldsPanel.TabIndex = 44;
            // 
            // seLabel3
            // 
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel3.Location = new System.Drawing.Point(22, 7);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(78, 14);
            this.seLabel3.TabIndex = 41;
            this.seLabel3.Text = "Fields: ";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIFieldList
            // 
            this.UIFieldList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIFieldList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIFieldList.FormattingEnabled = true;
            this.UIFieldList.Location = new System.Drawing.Point(103, 7);
            this.UIFieldList.Name = "UIFieldList";
            this.UIFieldList.ReadOnly = false;
            this.UIFieldList.Size = new System.Drawing.Size(421, 158);
            this.UIFieldList.TabIndex = 0;
            // 
            // UIDataStateExtensionDisplay
            // 
            this.UIDataStateExtensionDisplay.Location = new System.Drawing.Point(4, 17);
            this.UIDataStateExtensionDisplay.Name = "UIDataStateExtensionDisplay";
            this.UIDataStateExtensionDisplay.Size = new System.Drawing.Size(30, 30);
            this.UIDataStateExtensionDisplay.TabIndex = 43;
            // 
            // StructureDataTypeInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.UIFieldsPanel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.UICommonInfoPanel);
            this.Name = "StructureDataTypeInfo";
            this.Size = new System.Drawing.Size(527, 434);
            this.UICommonInfoPanel.ResumeLayout(false);
            this.UICommonInfoPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.UIFieldsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private JaldeMex.SELabel seLabel4;
        private SpecificControls.CommentEditor UIComment;
        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SETextBox UIName;
        private System.Windows.Forms.Label UIItemName;
        private JaldeMex.SELabel seLabel5;
        private JaldeMex.SELabel seLabel6;
        private SynchronousSelector UISynchronous;
        private JaldeMex.SETextBox UIID;
        private SpecificControls.AccessModeSelector UIAccess;
        private System.Windows.Forms.Panel UICommonInfoPanel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel UIFieldsPanel;
        private JaldeMex.SELabel seLabel3;
        private JaldeMex.SEListBox UIFieldList;
        private SpecificControls.OriginSelector UIOrigin;
        private JaldeMex.SELabel seLabel8;
        private JaldeMex.SETextBox UISignature;
        private JaldeMex.SETextBox UIExternDataSize;
        private JaldeMex.SELabel seLabel7;
        private JaldeMex.SELabel seLabel9;
        private BlockModeSelector UIBlockMode;
        private JaldeMex.SEButton UIFlatViewButton;
        private JaldeMex.SELabel seLabel10;
        private DataStateExtensionDisplay UIDataStateExtensionDisplay;
    }
}
