/*
 * A user control shows an item's data-quality state as an icon with a tooltip and lets the user
 * pick one of five states from a right-click menu. Assigning DataStateExtension looks up a
 * data-state provider on the item, subscribes to its quality-changed event and redraws at once.
 * The change handler clears every menu check and then sets the icon, tooltip and check that match
 * the provider's quality. Both property setters recompute whether the menu is enabled (editable
 * and provider present) and the background colour. Menu clicks only write the new quality to the
 * provider, so the display follows only when the provider raises its change event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.DataExtension;
using SymbolsDisplay.Properties;

namespace SymbolsDisplay
{
    public partial class DataStateExtensionDisplay : UserControl
    {
        /// <summary>
        /// Provider resolved from the assigned item; null when no item is set or the item has no
        /// data-state extension, and the Dispose override unsubscribes from it.
        /// </summary>
        private IDataStateProvider _DataStateProvider;
        /// <summary>
        /// Starts true, so the menu stays disabled until ReadOnly is set to false and a provider is
        /// present.
        /// </summary>
        private bool _ReadOnly = true;


        public DataStateExtensionDisplay()
        {
            InitializeComponent();
            // No provider exists yet at construction, so the menu cannot act on anything.
            MenuSelector.Enabled = false;
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IItemExtension DataStateExtension
        {
            // Returns the resolved provider, not the item that was passed to the setter.
            get { return _DataStateProvider; }
            set
            {
                if (value != null)
                {
                    // The as cast yields null when the extension is missing or of another type,
                    // which then behaves like having no provider.
                    _DataStateProvider = value.GetExtensionFor(IItemExtensionType.DataStateProvider) as IDataStateProvider;

                    if (_DataStateProvider != null)
                        _DataStateProvider.OnDataQualityChanged += WhenDataQualityChanged;
                }
                else
                {
                    if (_DataStateProvider != null)
                    {
                        _DataStateProvider.OnDataQualityChanged -= WhenDataQualityChanged;
                    }

                    _DataStateProvider = null;
                }

                // The handler ignores its argument and reads the quality from the provider, so
                // null is enough to refresh icon, tooltip and checks now; with no provider it
                // clears the icon.
                WhenDataQualityChanged(null);
                MenuSelector.Enabled = !_ReadOnly && _DataStateProvider != null;
                // With ReadOnly true this reads Parent.BackColor, so the control must already be
                // placed in a parent.
                ManageControlColor();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get  { return _ReadOnly; }

            set
            {
                // Equal values return early, leaving menu state and colour untouched.
                if (_ReadOnly != value)
                {
                    _ReadOnly = value;
                    MenuSelector.Enabled = !_ReadOnly && _DataStateProvider != null;
                    ManageControlColor();
                }
            }
        }





        /// <summary>
        /// Qualities not covered by the switch leave the previous icon and tooltip in place, with
        /// no menu item checked.
        /// </summary>
        void WhenDataQualityChanged(IItemCommonProperties TheItem)
        {
            // Clearing first guarantees at most one of the five items is checked after the switch.
            ResetContextualMenu();

            if (_DataStateProvider != null)
            {
                switch (_DataStateProvider.DataQuality)
                {
                    case DataStateQuality.NotSupported:
                        UIIcon.Image = ExtensionIcons.NotSupported;
                        UIToolTip.SetToolTip(UIIcon, " Definition Quality not supported");
                        NotSupportedToolStripMenuItem.Checked = true;
                        break;

                    case DataStateQuality.InvalidData:
                        UIIcon.Image = ExtensionIcons.InvalidData;
                        UIToolTip.SetToolTip(UIIcon, " Definition is Invalid");
                        InvalidToolStripMenuItem.Checked = true;
                        break;

                    case DataStateQuality.DataNotCompiled:
                        UIIcon.Image = ExtensionIcons.DataNotCompiled;
                        UIToolTip.SetToolTip(UIIcon, " Definition is not compiled");
                        NotCompiledToolStripMenuItem.Checked = true;
                        break;

                    case DataStateQuality.DataNotGenerated:
                        UIIcon.Image = ExtensionIcons.DataNotGenerated;
                        UIToolTip.SetToolTip(UIIcon, " Definition is not generated");
                        NotGeneratedToolStripMenuItem.Checked = true;
                        break;

                    case DataStateQuality.Good:
                        UIIcon.Image = ExtensionIcons.Good;
                        UIToolTip.SetToolTip(UIIcon, " Definition is Good");
                        GoodToolStripMenuItem.Checked = true;
                        break;
                }
            }

            else
            {
                // No provider: blank icon and a generic tooltip.
                UIIcon.Image = null;
                UIToolTip.SetToolTip(UIIcon, "Item Extension : Data State");
            }
        }

        private void NotSupportedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reachable only while the menu is enabled, which requires a provider; no redraw
            // happens here.
            _DataStateProvider.DataQuality = DataStateQuality.NotSupported;
        }

        private void InvalidToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _DataStateProvider.DataQuality = DataStateQuality.InvalidData;
        }

        private void NotCompiledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _DataStateProvider.DataQuality = DataStateQuality.DataNotCompiled;
        }

        private void NotGeneratedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _DataStateProvider.DataQuality = DataStateQuality.DataNotGenerated;
        }

        private void GoodToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _DataStateProvider.DataQuality = DataStateQuality.Good;
        }

        void ManageControlColor()
        {
            // Read-only blends with the parent's colour; editable shows a fixed grey.
            if (_ReadOnly)
                BackColor = Parent.BackColor;
            else
                BackColor = ZallanexColors.SEMediumGrey;
        }

        /// <summary>
        /// Unchecks all five items; the change handler calls it before checking the current one.
        /// </summary>
        void ResetContextualMenu()
        {
            NotSupportedToolStripMenuItem.Checked = false;
            InvalidToolStripMenuItem.Checked = false;
            NotCompiledToolStripMenuItem.Checked = false;
            NotGeneratedToolStripMenuItem.Checked = false;
            GoodToolStripMenuItem.Checked = false;
        }
    }
}
