using System;
using System.Globalization;
using System.Windows.Forms;
using JaldeMex;

namespace SymbolsDisplay.SpecificControls
{
    /// <summary>
    /// Edits how often (in ms) the value of an item may change; only whole numbers from 0 are
    /// taken, anything else puts the text back.
    /// </summary>
    public class ValueModificationRateEditor : SETextBox
    {
        private int? _ModificationRate;

        public ValueModificationRateEditor()
        {
            OnValueChanged += new EventHandler(WhenValueChanged);
            OnEditCancelled += new EventHandler(WhenEditCancelled);
        }

        public int? ModificationRate
        {
            get { return _ModificationRate; }
            set { _ModificationRate = value; UpdateValue(); }
        }

        public event EventHandler OnModificationRateChanged;

        /// <summary>Shows the rate as it is now.</summary>
        public void UpdateValue()
        {
            Text = _ModificationRate.HasValue ? _ModificationRate.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        private void WhenValueChanged(object sender, EventArgs e)
        {
            int Rate;
            if (int.TryParse(base.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out Rate) && Rate >= 0)
            {
                _ModificationRate = Rate;
                if (OnModificationRateChanged != null) OnModificationRateChanged(this, e);
            }
            UpdateValue();
        }

        private void WhenEditCancelled(object sender, EventArgs e)
        {
            UpdateValue();
        }
    }
}
