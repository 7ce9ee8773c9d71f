/*
 * Handles user input and model notifications for the address selector. Edits in the text boxes are
 * parsed and written into the bound SymbolAddress, and menu clicks change its locating, naming and
 * indirection modes. The Validated handlers and menu clicks only write to the model, and the
 * display is redrawn by the four Address_On handlers that AttachToAddressEvents subscribes. A
 * number box whose text fails parsing is reset to the model's current value instead of keeping the
 * bad text. The context menu opens from the drop-down button, and its check marks and icons are
 * recomputed by UpdateMenu and UpdateIndirectMenuIcons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
    public partial class AddressSelector : UserControl
    {
        #region Designer Events
        public AddressSelector()
        {
            // InitializeComponent must run first, because the icon list, tool tip and edit
            // container it creates are used by the lines below and by CreatesEditionControls.
            InitializeComponent();
            UIDirectMenu.Image = null; //It is used to mark the selected item
            // These default icons match the non-parent branch of UpdateIndirectMenuIcons, which
            // swaps them while a parent indirection mode is active.
            UIIndirectAddressMenu.Image = UIIndirectModeIcons.Images["IndirectBase"];
            UIIECPointerMenu.Image = UIIndirectModeIcons.Images["Pointer"];

            //Attach to SymbolAddress events
            AttachToAddressEvents();

            //Creates the Edit controls
            CreatesEditionControls();
        }

        private void UIEditContainer_Resize(object sender, EventArgs e)
        {
            // Column widths are fractions of the container width, so every resize recomputes the
            // positions. BuildUIForDisplayMode returns early while no address is bound, which
            // covers resizes that happen before an address is assigned.
            BuildUIForDisplayMode();
        }

        private void _DisplayBlockNumber_Validated(object sender, EventArgs e)
        {
            if (UIDisplayBlockNumber.ReadOnly) //For safety
                return;

            // Base, Offset and the indirect offset belong to the unlocated part, so edits are
            // ignored while the address is located only.
            if (_Address.LocatedType != LocatingType.LocatedOnly)
            {
                uint newBlockNbr;
                // uint.TryParse rejects empty text, signed text such as "-5", non-digits and
                // values above 4294967295. In each of those cases the box is reset to the stored
                // Base.
                if (uint.TryParse(UIDisplayBlockNumber.Text, out newBlockNbr))
                {
                    _Address.UnlocatedAddress.Base = newBlockNbr;
                }
                else
                {
                    UIDisplayBlockNumber.Text = _Address.UnlocatedAddress.Base.ToString();
                }
            }
        }

        private void _DisplayOffsetNumber_Validated(object sender, EventArgs e)
        {
            if (UIDisplayOffsetNumber.ReadOnly) //For safety
                return;

            if (_Address.LocatedType != LocatingType.LocatedOnly)
            {
                uint newOffsetNbr;
                // Same parse-or-revert rule as the Base box, applied to Offset.
                if (uint.TryParse(UIDisplayOffsetNumber.Text, out newOffsetNbr))
                {
                    _Address.UnlocatedAddress.Offset = newOffsetNbr;
                }
                else
                {
                    UIDisplayOffsetNumber.Text = _Address.UnlocatedAddress.Offset.ToString();
                }
            }
        }

        private void _DisplayIndirectOffsetNumber_Validated(object sender, EventArgs e)
        {
            if (UIDisplayIndirectOffsetNumber.ReadOnly) //For safety
                return;

            if (_Address.LocatedType != LocatingType.LocatedOnly)
            {
                uint newIndirectOffsetNbr;
                // Same parse-or-revert rule, applied to IndirectOffset.
                if (uint.TryParse(UIDisplayIndirectOffsetNumber.Text, out newIndirectOffsetNbr))
                {
                    _Address.UnlocatedAddress.IndirectOffset = newIndirectOffsetNbr;
                }
                else
                {
                    UIDisplayIndirectOffsetNumber.Text = _Address.UnlocatedAddress.IndirectOffset.ToString();
                }
            }
        }

        private void _DisplayAddress_Validated(object sender, EventArgs e)
        {
            if (UIDisplayAddress.ReadOnly) //For safety
                return;

            // The located address is free text with no parsing. It is written whenever the address
            // has a located part, that is LocatedOnly or LocatedAndUnlocated.
            if (_Address.LocatedType != LocatingType.UnlocatedOnly)
            {
                _Address.NetworkAddress = UIDisplayAddress.Text;
            }
        }

        private void _DisplayUnlocatedName_Validated(object sender, EventArgs e)
        {
            if (UIDisplayUnlocatedName.ReadOnly) //For safety
                return;

            // The name is stored only while the unlocated part uses name addressing. In
            // base/offset mode the name box is hidden and its text is ignored.
            if ((_Address.LocatedType != LocatingType.LocatedOnly) &&
                (_Address.UnlocatedAddress.InternalAddressing == false))
            {
                _Address.UnlocatedAddress.Name = UIDisplayUnlocatedName.Text;
            }
        }
        #endregion

        #region Events from SymbolAddress
        /// <summary>
        /// Runs when the bound address reports an unlocated change. After refreshing the text it
        /// also redoes the layout and the menu check marks, because switching between name and
        /// base/offset changes which boxes are visible.
        /// </summary>
        private void Address_OnUnlocatedAddressChanged(SymbolAddress TheAddress)
        {
            // Only the boxes for the current unlocated addressing mode get new text. The others
            // keep their old text until UpdateUI rewrites them all.
            if (_Address.LocatedType != LocatingType.LocatedOnly)
            {
                //Change the contents
                if (_Address.UnlocatedAddress.InternalAddressing)
                {
                    UIDisplayBlockNumber.Text = _Address.UnlocatedAddress.Base.ToString();
                    UIDisplayOffsetNumber.Text = _Address.UnlocatedAddress.Offset.ToString();
                    UIDisplayIndirectOffsetNumber.Text = _Address.UnlocatedAddress.IndirectOffset.ToString();
                }
                else
                {
                    UIDisplayUnlocatedName.Text = _Address.UnlocatedAddress.Name;
                }
            }
            else //We are onlyu located, so no need to update the unlocated display
            {
                //However we still refresh the located address
                Address_OnNetworkAddressChanged(null);
            }

            //Change the display to adapt
            BuildUIForDisplayMode();

            //Adjust the menus
            UpdateMenu();
        }

        private void Address_OnNetworkAddressChanged(SymbolAddress TheAddress)
        {
            // Shared by the model event and by the unlocated handler, which passes null. The
            // argument is not used, only the bound address.
            UIDisplayAddress.Text = _Address.NetworkAddress;
        }

        private void Address_OnLocatedChanged(SymbolAddress TheAddress)
        {
            // A change of locating type alters which boxes are visible and whether the unlocated
            // indicator shows, so the whole display is rebuilt.
            UpdateUI();
        }

        private void Address_OnIndirectModeChanged(SymbolAddress TheAddress)
        {
            // Layout is suspended so the icon, visibility and tool tip changes are applied in one
            // pass. The ResumeLayout at the end must stay paired with this call.
            this.SuspendLayout();

            //Update the menu
            UpdateMenu();

            //Update the controls display
            if (_Address != null)
            {
                // Any mode other than Direct checks the Indirection parent menu and shows the mode
                // icon at the left of the control. The four cases below pick the image key and the
                // tool tip.
                if (_Address.Indirect != IndirectAccessMode.Direct)
                {
                    UIMenuIndirect.Checked = true;
                    
                    switch (_Address.Indirect)
                    {
                        case IndirectAccessMode.IndirectAddress:
                            UIIndirectMode.Image = UIIndirectModeIcons.Images["IndirectBase"];
                            UIIndirectToolTip.SetToolTip(UIIndirectMode, "Indirect Address");
                            break;
                        case IndirectAccessMode.Pointer:
                            UIIndirectMode.Image = UIIndirectModeIcons.Images["Pointer"];
                            UIIndirectToolTip.SetToolTip(UIIndirectMode, "Pointer");
                            break;
                        case IndirectAccessMode.ParentIndirectAddress:
                            UIIndirectMode.Image = UIIndirectModeIcons.Images["IndirectParent"];
                            UIIndirectToolTip.SetToolTip(UIIndirectMode, "Parent Indirect");
                            break;
                        case IndirectAccessMode.ParentIndirectAddressPlusIndirectAddress:
                            UIIndirectMode.Image = UIIndirectModeIcons.Images["IndirectParentBase"];
                            UIIndirectToolTip.SetToolTip(UIIndirectMode, "Parent Indirect, local Indirect Address");
                            break;
                    }
                    
                    //Show it
                    UIIndirectMode.Visible = true;
                }
                else
                {
                    UIMenuIndirect.Checked = false;
                    UIDirectMenu.Checked = true;
                    //Hide it
                    UIIndirectMode.Visible = false;
                }
            }

            //Resume the layout
            this.ResumeLayout();
        }
        #endregion

        #region Events from Menus
        /// <summary>
        /// Recomputes every check mark from the bound address. In LocatedAndUnlocated both the
        /// Located and Unlocated parents are checked. For ParentIndirectAddress none of the three
        /// indirection items is checked, and the parent icon on the Direct item marks it instead.
        /// </summary>
        private void UpdateMenu()
        {
            //Located Modes
            UILocatedMenu.Checked = _Address.LocatedType == LocatingType.LocatedOnly || _Address.LocatedType == LocatingType.LocatedAndUnlocated;
            UIOnlyLocatedMenu.Checked = _Address.LocatedType == LocatingType.LocatedOnly;
            UIBothLocatedUnlocatedMenu.Checked = _Address.LocatedType == LocatingType.LocatedAndUnlocated;
            UIUnlocatedMenu.Checked = _Address.LocatedType == LocatingType.LocatedAndUnlocated || _Address.LocatedType == LocatingType.UnlocatedOnly;
            UIOnlyUnlocatedMenu.Checked = _Address.LocatedType == LocatingType.UnlocatedOnly;

            //Unlocated Addressing Modes
            if (_Address.UnlocatedAddress != null)
            {
                // Name and Base / Offset are exclusive. With no unlocated part both are cleared
                // below.
                UINameMenu.Checked = !_Address.UnlocatedAddress.InternalAddressing;
                UIBaseOffsetMenu.Checked = _Address.UnlocatedAddress.InternalAddressing;
            }
            else
            {
                UINameMenu.Checked = false; UIBaseOffsetMenu.Checked = false;
            }

            //Indirect Modes
            UIDirectMenu.Checked = _Address.Indirect == IndirectAccessMode.Direct;
            UIIECPointerMenu.Checked = _Address.Indirect == IndirectAccessMode.Pointer;
            // The combined parent-plus-local mode still counts as an indirect address for this
            // check mark.
            UIIndirectAddressMenu.Checked = _Address.Indirect == IndirectAccessMode.IndirectAddress || _Address.Indirect == IndirectAccessMode.ParentIndirectAddressPlusIndirectAddress;

            UpdateIndirectMenuIcons();
        }

        private void UpdateIndirectMenuIcons()
        {
            // In the two parent modes, the Direct and Indirect Address items show parent icons.
            // Picking either of them keeps the parent indirection, as UIMenuDirect_Click and
            // UIIndirectAddress_Click do.
            if (_Address.Indirect == IndirectAccessMode.ParentIndirectAddress ||
                                 _Address.Indirect == IndirectAccessMode.ParentIndirectAddressPlusIndirectAddress)
            {
                UIDirectMenu.Image = UIIndirectModeIcons.Images["IndirectParent"];
                UIIndirectAddressMenu.Image = UIIndirectModeIcons.Images["IndirectParentBase"];
            }
            else
            {
                UIDirectMenu.Image = null; //It is used to mark the selected item
                UIIndirectAddressMenu.Image = UIIndirectModeIcons.Images["IndirectBase"];
            }
        }

        /// <summary>
        /// PointToScreen converts the button's location within this control to screen coordinates,
        /// so the menu opens at the button's top-left corner.
        /// </summary>
        private void AddressTypeSelector_Click(object sender, EventArgs e)
        {
            //Creates the point where to display the menu
            Point TheMenuPosition = this.PointToScreen(MenuSelector.Location);

            //Show the menu
            UIMenu.Show(TheMenuPosition);
        }

        #region Indirection Events
        private void UIMenuDirect_Click(object sender, EventArgs e)
        {
            // Parent indirection survives choosing Direct: ParentIndirectAddress stays as it is,
            // and ParentIndirectAddressPlusIndirectAddress drops only its local part. Every other
            // mode becomes Direct.
            if (_Address.Indirect == IndirectAccessMode.ParentIndirectAddress)
            {
                _Address.Indirect = IndirectAccessMode.ParentIndirectAddress;
            }
            else if (_Address.Indirect == IndirectAccessMode.ParentIndirectAddressPlusIndirectAddress)
            {
                _Address.Indirect = IndirectAccessMode.ParentIndirectAddress;
            }
            else
            {
                _Address.Indirect = IndirectAccessMode.Direct;
            }
        }

        private void UIIECPointer_Click(object sender, EventArgs e)
        {
            // Pointer replaces any current mode, including the parent ones.
            _Address.Indirect = IndirectAccessMode.Pointer;
        }

        private void UIIndirectAddress_Click(object sender, EventArgs e)
        {
            // Mirror of UIMenuDirect_Click: with a parent mode the local indirect address is
            // added, giving the combined mode. Otherwise plain IndirectAddress is set.
            if (_Address.Indirect == IndirectAccessMode.ParentIndirectAddress)
            {
                _Address.Indirect = IndirectAccessMode.ParentIndirectAddressPlusIndirectAddress;
            }
            else if (_Address.Indirect == IndirectAccessMode.ParentIndirectAddressPlusIndirectAddress)
            {
                _Address.Indirect = IndirectAccessMode.ParentIndirectAddressPlusIndirectAddress;
            }
            else
            {
                _Address.Indirect = IndirectAccessMode.IndirectAddress;
            }
        }
        #endregion

        #region Locating Events
        private void UIOnlyLocatedMenu_Click(object sender, EventArgs e)
        {
            // Only this locating change is guarded. A SymbolsSharingException thrown by the setter
            // is shown in a message box instead of escaping the click handler.
            try
            {
                _Address.LocatedType = LocatingType.LocatedOnly;
            }
            catch (SymbolsSharingException Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        private void UIBothLocatedUnlocatedMenu_Click(object sender, EventArgs e)
        {
            _Address.LocatedType = LocatingType.LocatedAndUnlocated;
        }

        private void UIOnlyUnlocatedMenu_Click(object sender, EventArgs e)
        {
            _Address.LocatedType = LocatingType.UnlocatedOnly;
        }

        private void UIInternalAddressingMenu_Click(object sender, EventArgs e)
        {
            // Choosing a naming mode needs the unlocated part to be shown, so a located-only
            // address is first switched to both located and unlocated.
            if (_Address.LocatedType == LocatingType.LocatedOnly)
            {
                _Address.LocatedType = LocatingType.LocatedAndUnlocated;
            }
            // Wired to the Name menu item; false selects name addressing.
            _Address.UnlocatedAddress.InternalAddressing = false;
        }

        private void UIBaseOffsetMenu_Click(object sender, EventArgs e)
        {
            if (_Address.LocatedType == LocatingType.LocatedOnly)
            {
                _Address.LocatedType = LocatingType.LocatedAndUnlocated;
            }
            // true selects base/offset addressing, which shows the Base and Offset boxes, plus Ind
            // for the indirect modes.
            _Address.UnlocatedAddress.InternalAddressing = true;
        }
        #endregion
        #endregion
    }
}
