/*
 * Provides a label whose text colour follows its parent's background: white on the four dark theme
 * colours, and the standard text colour otherwise.
 */
using System;
using System.Windows.Forms;
using System.Security.Authentication;
using System.Drawing;

namespace JaldeMex
{
    public class SELabel : System.Windows.Forms.Label
    {
        public SELabel()
        {
            this.ForeColor = ZallanexColors.SEText;
        }

        public override Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        /// <summary>
        /// Runs each time the parent's BackColor changes. Only an exact match with one of the four
        /// listed colours switches the text to white.
        /// </summary>
        protected override void OnParentBackColorChanged(EventArgs e)
        {
            if (
                (this.Parent.BackColor == ZallanexColors.SEGreenLevel2) ||
                (this.Parent.BackColor == ZallanexColors.SEGreenLevel3) ||
                (this.Parent.BackColor == ZallanexColors.SEGreen) ||
                (this.Parent.BackColor == ZallanexColors.SEDaskGrey))
            {
                this.ForeColor = Color.White;
            }
            else
            {
                this.ForeColor = ZallanexColors.SEText;
            }

            base.OnParentBackColorChanged(e);
        }

    }
}
