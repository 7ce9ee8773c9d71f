/*
 * Dialog that lists the file formats available for write links and lets the user pick one for
 * publishing. The list is filled once at construction. Selecting an item or pressing Publish
 * stores the choice, which the caller reads from SelectedFormat after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;
namespace TortaTor
{
    public class PublishFormatSelector : Form
    {
        public PublishFormatSelector()
        {
            InitializeComponent();
            Populate();
        }

        /// <summary>
        /// Can also be set from outside, but a value set here is not shown as a selection in the
        /// list.
        /// </summary>
        public LinkFormat SelectedFormat
        {
            get
            { return _SelectedFormat; }
            set
            { _SelectedFormat = value; }
        }

        #region private methods
        /// <summary>
        /// Asks the sharing manager for a write-direction link factory and limits it to file links;
        /// both filters are set before SupportedFormats is enumerated.
        /// </summary>
        private void Populate()
        {
            LinkFactory aLinkCreatorFactory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.DIRECTION_WRITE_TO);
            UIFormatsList.Items.Clear();
            aLinkCreatorFactory.ForDynamicLinkOnly = false;
            aLinkCreatorFactory.ForFileLinkOnly = true;
            foreach (LinkFormat SupportedFormat in aLinkCreatorFactory.SupportedFormats)
            {
                UIFormatsList.Items.Add(SupportedFormat);
            }
        }
        #endregion
        #region events
        /// <summary>
        /// With no row selected, the first listed format is used. The button's DialogResult is OK,
        /// so a modal ShowDialog returns OK after Close.
        /// </summary>
        private void UIPublish_Click(object sender, EventArgs e)
        {
            if (UIFormatsList.SelectedIndex != -1)
            {
                _SelectedFormat = UIFormatsList.SelectedItem as LinkFormat;
            }
            else
            {
                _SelectedFormat = UIFormatsList.Items[0] as LinkFormat;
            }
            Close();

        }
        /// <summary>
        /// Keeps the chosen format in step with the list; clearing the selection sets it to null.
        /// </summary>
        private void UIFormatsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (UIFormatsList.SelectedIndex != -1)
            {
                _SelectedFormat = UIFormatsList.SelectedItem as LinkFormat;
            }
            else
            {
                _SelectedFormat = null;
            }

        }
        #endregion
        #region dispose
        /// <summary>
        /// Releases the designer components only on explicit disposal, then disposes the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.panel1 = new System.Windows.Forms.Panel();
			this.UIDynamicFormats = new JaldeMex.SECheckBox();
			this.UIFormatsList = new JaldeMex.SEListBox();
			this.UIPublish = new JaldeMex.SEButton();
			this.label1 = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.linkParameters1 = new SymbolsDisplay.LinkParameters();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.UIDynamicFormats);
			this.panel1.Controls.Add(this.UIFormatsList);
			this.panel1.Controls.Add(this.UIPublish);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(534, 216);
			this.panel1.TabIndex = 0;
			// 
			// UIDynamicFormats
			// 
			this.UIDynamicFormats.AutoSize = true;
			this.UIDynamicFormats.Enabled = false;
			this.UIDynamicFormats.Location = new System.Drawing.Point(14, 30);
			this.UIDynamicFormats.Name = "UIDynamicFormats";
			this.UIDynamicFormats.Size = new System.Drawing.Size(107, 17);
			this.UIDynamicFormats.TabIndex = 3;
			this.UIDynamicFormats.Text = "Dynamic Formats";
			this.UIDynamicFormats.UseVisualStyleBackColor = true;
			// 
			// UIFormatsList
			// 
			this.UIFormatsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.UIFormatsList.FormattingEnabled = true;
			this.UIFormatsList.Location = new System.Drawing.Point(13, 63);
			this.UIFormatsList.Name = "UIFormatsList";
			this.UIFormatsList.ScrollAlwaysVisible = true;
			this.UIFormatsList.Size = new System.Drawing.Size(509, 108);
			this.UIFormatsList.TabIndex = 2;
			this.UIFormatsList.SelectedIndexChanged += new System.EventHandler(this.UIFormatsList_SelectedIndexChanged);
			// 
			// UIPublish
			// 
			this.UIPublish.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.UIPublish.BackColor = System.Drawing.Color.FromArgb(79, 166, 0);
			this.UIPublish.ButtonMeaning = SEMeans.Ok;
			this.UIPublish.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.UIPublish.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIPublish.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.UIPublish.Location = new System.Drawing.Point(13, 187);
			this.UIPublish.Name = "UIPublish";
			this.UIPublish.Size = new System.Drawing.Size(509, 23);
			this.UIPublish.TabIndex = 1;
			this.UIPublish.Text = "Publish";
			this.UIPublish.UseVisualStyleBackColor = false;
			this.UIPublish.Click += new System.EventHandler(this.UIPublish_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(141, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select Format for Publishing:";
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 216);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(534, 3);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// linkParameters1
			// 
			this.linkParameters1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkParameters1.Location = new System.Drawing.Point(0, 219);
			this.linkParameters1.Name = "linkParameters1";
			this.linkParameters1.Size = new System.Drawing.Size(534, 134);
			this.linkParameters1.TabIndex = 2;
			// 
			// PublishFormatSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(534, 353);
			this.Controls.Add(this.linkParameters1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Name = "PublishFormatSelector";
			this.Text = "PublishFormatSelector";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

        }
        #endregion
        #region private members
        /// <summary>
        /// Null until the user selects an item or presses Publish.
        /// </summary>
        private LinkFormat _SelectedFormat;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Splitter splitter1;
        private JaldeMex.SEListBox UIFormatsList;
        private JaldeMex.SEButton UIPublish;
        private SymbolsDisplay.LinkParameters linkParameters1;
        private JaldeMex.SECheckBox UIDynamicFormats;
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
