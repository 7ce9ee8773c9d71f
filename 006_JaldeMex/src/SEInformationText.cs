/*
 * Shows a single italic label in an information colour and exposes its text through both Text and
 * Information, and its font through Font. The control's own BackColor and ForeColor setters
 * discard assignments from callers and the designer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeMex
{
    public class SEInformationText : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created in InitializeComponent; Text, Information and Font all read and write it
        /// directly.
        /// </summary>
        private Label label1;

        public SEInformationText()
        {
            InitializeComponent();
            label1.ForeColor = ZallanexColors.SEInformation;
            BackColor = System.Drawing.SystemColors.ButtonFace;
        }
        #region overrides

        public override System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
            set { }
        }

        public override System.Drawing.Color ForeColor
        {
            get { return base.ForeColor; }
            set { }
        }
        public override string Text
        {
            get { return label1.Text; }
            set { label1.Text = value; }
        }
        public override Font Font
        {
            get { return label1.Font; }
            set { label1.Font = value; }
        }
        #endregion
        #region Public Members
        /// <summary>
        /// Holds the same value as Text; both get and set the label's text.
        /// </summary>
        public String Information
        {
            get
            {
                return label1.Text;
            }
            set
            {
                label1.Text = value;
            }
        }
        #endregion
        #region Design Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // label1
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoEllipsis = true;
            this.label1.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(274, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // SEInformationText
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "SEInformationText";
            this.Size = new System.Drawing.Size(280, 21);
            this.ResumeLayout(false);

        }


        #endregion
        #endregion
    }
}
