using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// Tree view in the brand colours, keeping the selected node highlighted when focus leaves.
    /// </summary>
    public class SETreeView : System.Windows.Forms.TreeView
    {
        public SETreeView()
        {
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.HideSelection = false;
            base.BackColor = ZallanexColors.SEBackGround;
            base.ForeColor = ZallanexColors.SEText;
        }
    }
}
