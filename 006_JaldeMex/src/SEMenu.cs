/*
 * Provides a menu strip whose colours are fixed in InitializeComponent. The BackColor and
 * ForeColor declared here hide the inherited ones with getters only, so code holding an SEMenu
 * reference cannot assign them, and the designer neither shows nor saves them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeMex
{
    public class SEMenu : System.Windows.Forms.MenuStrip
    {
        private System.ComponentModel.IContainer components;

        public SEMenu()
        {
            InitializeComponent();
        }

        #region Not Supported Items
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new Color BackColor
        {
            get { return base.BackColor; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public new Color ForeColor
        {
            get { return base.ForeColor; }
        }

        #endregion
        #region Design Code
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
        /// Writes through base because this class's hiding properties have no setters.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            base.BackColor = ZallanexColors.SEMenuBackColor;
            base.ForeColor = ZallanexColors.SEMenuText;
            this.ResumeLayout(false);
        }

        #endregion
        #endregion
    }
}
