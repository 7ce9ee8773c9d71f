using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeMex.SymbolSharing.TextEventPublisher
{
    /// <summary>
    /// The window where the text event publisher writes, one line per event, what changes in the
    /// watched link; the labels on top show the link's name, maker and status. Closing it by the
    /// user only hides it: the module closes it by setting _CanClose first.
    /// </summary>
    public class DisplayOutput : Form
    {
        internal bool _CanClose;

        public readonly Label UILinkName = new Label();
        public readonly Label UIManufacturer = new Label();
        public readonly Label UILInkSourceStatus = new Label();
        private readonly ListBox _Output = new ListBox();

        public DisplayOutput()
        {
            Text = "Text Event Publisher";
            ClientSize = new Size(640, 400);
            foreach (Label L in new[] { UILInkSourceStatus, UIManufacturer, UILinkName })
            {
                L.Dock = DockStyle.Top;
                L.AutoSize = false;
                L.Height = 20;
            }
            _Output.Dock = DockStyle.Fill;
            _Output.HorizontalScrollbar = true;
            _Output.IntegralHeight = false;
            Controls.Add(_Output);
            Controls.Add(UILInkSourceStatus);
            Controls.Add(UIManufacturer);
            Controls.Add(UILinkName);
        }

        /// <summary>The lines written so far.</summary>
        public ListBox.ObjectCollection Lines => _Output.Items;

        /// <summary>Adds a line, stamped with the time, and shows it.</summary>
        public void AddToDisplay(string Line)
        {
            _Output.Items.Add(DateTime.Now.ToString("HH:mm:ss.fff") + " " + Line);
            _Output.TopIndex = Math.Max(0, _Output.Items.Count - 1);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!_CanClose && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
