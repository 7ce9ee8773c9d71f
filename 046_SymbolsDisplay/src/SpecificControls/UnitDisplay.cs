using System;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
    /// <summary>
    /// Shows and edits the unit of an item (a multi-language text) in the display language. Giving
    /// a unit to an item without one, or clearing it, raises OnUnitCreatedOrDeleted.
    /// </summary>
    public class UnitDisplay : UserControl
    {
        private SETextBox _UnitText;
        private MultiLanguageString _AssociatedUnit;
        private string _Language;

        public UnitDisplay()
        {
            _UnitText = new SETextBox();
            _UnitText.Dock = DockStyle.Fill;
            _UnitText.BorderStyle = BorderStyle.None;
            _UnitText.OnValueChanged += new EventHandler(UnitText_OnValueChanged);
            Controls.Add(_UnitText);
            BackColor = ZallanexColors.SEBackGround;
        }

        /// <summary>The unit shown; null when the item has none.</summary>
        public MultiLanguageString AssociatedUnit
        {
            get { return _AssociatedUnit; }
            set { _AssociatedUnit = value; }
        }

        /// <summary>The language the unit is shown and edited in; the default text when not set.</summary>
        public string Language
        {
            get { return _Language; }
            set { _Language = value; UpdateDisplay(); }
        }

        public bool ReadOnly
        {
            get { return _UnitText.ReadOnly; }
            set { _UnitText.ReadOnly = value; }
        }

        public event EventHandler OnUnitCreatedOrDeleted;

        /// <summary>Shows the unit as it is now.</summary>
        public void UpdateDisplay()
        {
            if (_AssociatedUnit == null) _UnitText.Text = string.Empty;
            else if (string.IsNullOrEmpty(_Language)) _UnitText.Text = _AssociatedUnit.ToString();
            else _UnitText.Text = _AssociatedUnit.ToString(_Language, true);
        }

        private void UnitText_OnValueChanged(object sender, EventArgs e)
        {
            string Text = _UnitText.Text.Trim();
            bool HadUnit = _AssociatedUnit != null;
            if (Text.Length == 0)
            {
                _AssociatedUnit = null;
            }
            else
            {
                if (_AssociatedUnit == null) _AssociatedUnit = new MultiLanguageString();
                _AssociatedUnit.SetString(Text, string.IsNullOrEmpty(_Language) ? (_AssociatedUnit.DefaultUsedLanguage ?? "en") : _Language);
            }
            if ((HadUnit != (_AssociatedUnit != null)) && OnUnitCreatedOrDeleted != null) OnUnitCreatedOrDeleted(this, e);
        }
    }
}
