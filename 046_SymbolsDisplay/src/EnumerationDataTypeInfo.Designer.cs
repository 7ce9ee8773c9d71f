using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using JaldeMex;
using JaldeMex.SymbolSharing;
using SymbolsDisplay.SpecificControls;

namespace SymbolsDisplay
{
    public partial class EnumerationDataTypeInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            //Release the Container for the Object
            if( disposing && ( components != null ) )
            {
                //Needed to dispose the object
                components.Dispose();
            }
            if ( _DisplayedItem != null )
            {
                DetachEvents();
            }

            base.Dispose( disposing );

            //Releasing the object from the Memory
            _DisplayedItem = null;
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.UIExternDataSize = new JaldeMex.SETextBox();
            this.UIEnumerationSpecificPropertiesPanel = new System.Windows.Forms.Panel();
            this.UIEnumerationValueListView = new SymbolsDisplay.SpecificControls.EnumerationValueListView();
            this.UIBaseOfType = new SymbolsDisplay.SpecificControls.BasicDataTypeComboBox(this.components);
            this.seLabel9 = new JaldeMex.SELabel();
            this.seLabelValues = new JaldeMex.SELabel();
            this.UISize = new JaldeMex.SETextBox();
            this.seLabel10 = new JaldeMex.SELabel();
            this.UIStringLengthOrBitsDefinition = new SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor();
            this.UIStringLengthLabel = new JaldeMex.SELabel();
            this.seLabel7 = new JaldeMex.SELabel();
            this.seLabel8 = new JaldeMex.SELabel();
            this.UICommonInfoPanel = new System.Windows.Forms.Panel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
            this.seLabel4 = new JaldeMex.SELabel();
            this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
            this.seLabel2 = new JaldeMex.SELabel();
            this.UIName = new JaldeMex.SETextBox();
            this.UIID = new JaldeMex.SETextBox();
            this.UIItemName = new System.Windows.Forms.Label();
            this.UIAccess = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
            this.UISignature = new JaldeMex.SETextBox();
            this.seLabel6 = new JaldeMex.SELabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.UIDataStateExtensionDisplay = new DataStateExtensionDisplay();
            this.UIEnumerationSpecificPropertiesPanel.SuspendLayout();
            this.UICommonInfoPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // UIExternDataSize
            // 
            this.UIExternDataSize.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UIExternDataSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIExternDataSize.Location = new System.Drawing.Point(372, 65);
            this.UIExternDataSize.Name = "UIExternDataSize";
            this.UIExternDataSize.ReadOnly = true;
            this.UIExternDataSize.Size = new System.Drawing.Size(154, 20);
            this.UIExternDataSize.TabIndex = 42;
            // 
            // UIEnumerationSpecificPropertiesPanel
            // 
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.UIEnumerationValueListView);
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.UIBaseOfType);
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.seLabel9);
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.seLabelValues);
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.UISize);
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.seLabel10);
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.UIStringLengthOrBitsDefinition);
            this.UIEnumerationSpecificPropertiesPanel.Controls.Add(this.UIStringLengthLabel);
            this.UIEnumerationSpecificPropertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIEnumerationSpecificPropertiesPanel.Location = new System.Drawing.Point(0, 240);
            this.UIEnumerationSpecificPropertiesPanel.Name = "UIEnumerationSpecificPropertiesPanel";
            this.UIEnumerationSpecificPropertiesPanel.Size = new System.Drawing.Size(531, 220);
            this.UIEnumerationSpecificPropertiesPanel.TabIndex = 45;
            // 
            // UIEnumerationValueListView
            // 
            this.UIEnumerationValueListView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UIEnumerationValueListView.Location = new System.Drawing.Point(104, 82);
            this.UIEnumerationValueListView.Name = "UIEnumerationValueListView";
            this.UIEnumerationValueListView.Size = new System.Drawing.Size(422, 135);
            this.UIEnumerationValueListView.TabIndex = 37;
            // 
            // UIBaseOfType
            // 
            this.UIBaseOfType.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UIBaseOfType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIBaseOfType.Location = new System.Drawing.Point(103, 3);
            this.UIBaseOfType.Name = "UIBaseOfType";
            this.UIBaseOfType.ReadOnly = true;
            this.UIBaseOfType.Size = new System.Drawing.Size(423, 20);
            this.UIBaseOfType.TabIndex = 29;
            // 
            // seLabel9
            // 
            this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel9.Location = new System.Drawing.Point(4, 4);
            this.seLabel9.Name = "seLabel9";
            this.seLabel9.Size = new System.Drawing.Size(91, 14);
            this.seLabel9.TabIndex = 30;
            this.seLabel9.Text = "Based on Type:";
            this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabelValues
            // 
            this.seLabelValues.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabelValues.Location = new System.Drawing.Point(6, 81);
            this.seLabelValues.Name = "seLabelValues";
            this.seLabelValues.Size = new System.Drawing.Size(91, 14);
            this.seLabelValues.TabIndex = 36;
            this.seLabelValues.Text = "Values:";
            this.seLabelValues.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UISize
            // 
            this.UISize.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UISize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UISize.Location = new System.Drawing.Point(103, 55);
            this.UISize.Name = "UISize";
            this.UISize.ReadOnly = true;
            this.UISize.Size = new System.Drawing.Size(423, 20);
            this.UISize.TabIndex = 31;
            // 
            // seLabel10
            // 
            this.seLabel10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel10.Location = new System.Drawing.Point(19, 56);
            this.seLabel10.Name = "seLabel10";
            this.seLabel10.Size = new System.Drawing.Size(78, 14);
            this.seLabel10.TabIndex = 32;
            this.seLabel10.Text = "Size :";
            this.seLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStringLengthOrBitsDefinition
            // 
            this.UIStringLengthOrBitsDefinition.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UIStringLengthOrBitsDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIStringLengthOrBitsDefinition.Location = new System.Drawing.Point(103, 28);
            this.UIStringLengthOrBitsDefinition.Name = "UIStringLengthOrBitsDefinition";
            this.UIStringLengthOrBitsDefinition.Size = new System.Drawing.Size(423, 20);
            this.UIStringLengthOrBitsDefinition.TabIndex = 37;
            // 
            // UIStringLengthLabel
            // 
            this.UIStringLengthLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIStringLengthLabel.Location = new System.Drawing.Point(18, 29);
            this.UIStringLengthLabel.Name = "UIStringLengthLabel";
            this.UIStringLengthLabel.Size = new System.Drawing.Size(79, 15);
            this.UIStringLengthLabel.TabIndex = 38;
            this.UIStringLengthLabel.Text = "Length :";
            this.UIStringLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel7
            // 
            this.seLabel7.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel7.Location = new System.Drawing.Point(263, 67);
            this.seLabel7.Name = "seLabel7";
            this.seLabel7.Size = new System.Drawing.Size(103, 18);
            this.seLabel7.TabIndex = 43;
            this.seLabel7.Text = "Extern Data Size :";
            this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel8
            // 
            this.seLabel8.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.seLabel8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel8.Location = new System.Drawing.Point(19, 13);
            this.seLabel8.Name = "seLabel8";
            this.seLabel8.Size = new System.Drawing.Size(78, 19);
            this.seLabel8.TabIndex = 41;
            this.seLabel8.Text = "Signature :";
            this.seLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UICommonInfoPanel
            // 
            this.UICommonInfoPanel.Controls.Add(this.UIDataStateExtensionDisplay);
            this.UICommonInfoPanel.Controls.Add(this.seLabel3);
            this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
            this.UICommonInfoPanel.Controls.Add(this.seLabel4);
            this.UICommonInfoPanel.Controls.Add(this.UIComment);
            this.UICommonInfoPanel.Controls.Add(this.seLabel2);
            this.UICommonInfoPanel.Controls.Add(this.UIName);
            this.UICommonInfoPanel.Controls.Add(this.UIID);
            this.UICommonInfoPanel.Controls.Add(this.UIItemName);
            this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.UICommonInfoPanel.Name = "UICommonInfoPanel";
            this.UICommonInfoPanel.Size = new System.Drawing.Size(531, 140);
            this.UICommonInfoPanel.TabIndex = 44;
            // 
            // seLabel3
            // 
            this.seLabel3.AutoSize = true;
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel3.Location = new System.Drawing.Point(74, 29);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(24, 13);
            this.seLabel3.TabIndex = 45;
            this.seLabel3.Text = "ID :";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIOrigin
            // 
            this.UIOrigin.Location = new System.Drawing.Point(406, 0);
            this.UIOrigin.Name = "UIOrigin";
            this.UIOrigin.Size = new System.Drawing.Size(120, 24);
            this.UIOrigin.TabIndex = 44;
            // 
            // seLabel4
            // 
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel4.Location = new System.Drawing.Point(19, 79);
            this.seLabel4.Name = "seLabel4";
            this.seLabel4.Size = new System.Drawing.Size(78, 14);
            this.seLabel4.TabIndex = 39;
            this.seLabel4.Text = "Comment :";
            this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIComment
            // 
            this.UIComment.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIComment.Location = new System.Drawing.Point(103, 79);
            this.UIComment.Name = "UIComment";
            this.UIComment.Size = new System.Drawing.Size(423, 58);
            this.UIComment.TabIndex = 38;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel2.Location = new System.Drawing.Point(4, 55);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(94, 13);
            this.seLabel2.TabIndex = 37;
            this.seLabel2.Text = "Data Type Name :";
            this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIName
            // 
            this.UIName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIName.Location = new System.Drawing.Point(103, 53);
            this.UIName.Name = "UIName";
            this.UIName.ReadOnly = true;
            this.UIName.Size = new System.Drawing.Size(423, 20);
            this.UIName.TabIndex = 36;
            // 
            // UIID
            // 
            this.UIID.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIID.Location = new System.Drawing.Point(103, 27);
            this.UIID.Name = "UIID";
            this.UIID.Size = new System.Drawing.Size(423, 20);
            this.UIID.TabIndex = 35;
            // 
            // UIItemName
            // 
            this.UIItemName.AutoSize = true;
            this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIItemName.Location = new System.Drawing.Point(3, 0);
            this.UIItemName.Name = "UIItemName";
            this.UIItemName.Size = new System.Drawing.Size(119, 13);
            this.UIItemName.TabIndex = 33;
            this.UIItemName.Text = "Enumeration Data Type";
            // 
            // UIAccess
            // 
            this.UIAccess.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.UIAccess.Location = new System.Drawing.Point(104, 65);
            this.UIAccess.Name = "UIAccess";
            this.UIAccess.ReadOnly = true;
            this.UIAccess.Size = new System.Drawing.Size(131, 20);
            this.UIAccess.TabIndex = 40;
            // 
            // UISignature
            // 
            this.UISignature.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.UISignature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UISignature.Location = new System.Drawing.Point(103, 12);
            this.UISignature.Name = "UISignature";
            this.UISignature.ReadOnly = true;
            this.UISignature.Size = new System.Drawing.Size(423, 20);
            this.UISignature.TabIndex = 40;
            // 
            // seLabel6
            // 
            this.seLabel6.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel6.Location = new System.Drawing.Point(20, 67);
            this.seLabel6.Name = "seLabel6";
            this.seLabel6.Size = new System.Drawing.Size(78, 14);
            this.seLabel6.TabIndex = 24;
            this.seLabel6.Text = "Access:";
            this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.seLabel8);
            this.panel1.Controls.Add(this.UIExternDataSize);
            this.panel1.Controls.Add(this.seLabel6);
            this.panel1.Controls.Add(this.seLabel7);
            this.panel1.Controls.Add(this.UISignature);
            this.panel1.Controls.Add(this.UIAccess);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 140);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(531, 100);
            this.panel1.TabIndex = 46;
            // 
            // UIDataStateExtensionDisplay
            // 
            this.UIDataStateExtensionDisplay.Location = new System.Drawing.Point(4, 17);
            this.UIDataStateExtensionDisplay.Name = "UIDataStateExtensionDisplay";
            this.UIDataStateExtensionDisplay.Size = new System.Drawing.Size(30, 30);
            this.UIDataStateExtensionDisplay.TabIndex = 46;
            // 
            // EnumerationDataTypeInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UIEnumerationSpecificPropertiesPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.UICommonInfoPanel);
            this.Name = "EnumerationDataTypeInfo";
            this.Size = new System.Drawing.Size(531, 460);
            this.UIEnumerationSpecificPropertiesPanel.ResumeLayout(false);
            this.UIEnumerationSpecificPropertiesPanel.PerformLayout();
            this.UICommonInfoPanel.ResumeLayout(false);
            this.UICommonInfoPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label UIItemName;
        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SELabel seLabel4;
        private JaldeMex.SELabel seLabel6;
        private JaldeMex.SELabel seLabel7;
        private JaldeMex.SELabel seLabel8;
        private JaldeMex.SELabel seLabel9;
        private JaldeMex.SELabel seLabel10;
        private JaldeMex.SELabel UIStringLengthLabel;
        private JaldeMex.SELabel seLabelValues;
        private System.Windows.Forms.Panel UIEnumerationSpecificPropertiesPanel;
        private System.Windows.Forms.Panel UICommonInfoPanel;
        private JaldeMex.SETextBox UIID;
        private JaldeMex.SETextBox UIName;
        private SymbolsDisplay.SpecificControls.CommentEditor UIComment;
        private JaldeMex.SETextBox UISignature;
        private SymbolsDisplay.SpecificControls.OriginSelector UIOrigin;
        private SymbolsDisplay.SpecificControls.AccessModeSelector UIAccess;
        private JaldeMex.SETextBox UIExternDataSize;
        private SymbolsDisplay.SpecificControls.BasicDataTypeComboBox UIBaseOfType;
        private JaldeMex.SETextBox UISize;
        private SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor UIStringLengthOrBitsDefinition;
        private SymbolsDisplay.SpecificControls.EnumerationValueListView UIEnumerationValueListView;
        private JaldeMex.SELabel seLabel3;
        private System.Windows.Forms.Panel panel1;
        private DataStateExtensionDisplay UIDataStateExtensionDisplay;
    }

}
