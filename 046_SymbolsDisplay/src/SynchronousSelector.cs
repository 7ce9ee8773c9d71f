using System;
using System.Windows.Forms;
using JaldeMex;

namespace SymbolsDisplay
{
    /// <summary>
    /// Yes/No choice of whether an item is read synchronously; a choice of the user raises
    /// OnSynchronousChanged, setting Synchronous in code does not.
    /// </summary>
    public class SynchronousSelector : SEComboBox
    {
        private const int NoIndex = 0;
        private const int YesIndex = 1;

        public SynchronousSelector()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items.AddRange(new object[] { "No", "Yes" });
            SelectedIndex = NoIndex;
        }

        public bool Synchronous
        {
            get { return SelectedIndex == YesIndex; }
            set { SelectedIndex = value ? YesIndex : NoIndex; }
        }

        public event EventHandler OnSynchronousChanged;

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            if (!ReadOnly && OnSynchronousChanged != null) OnSynchronousChanged(this, e);
        }
    }
}
