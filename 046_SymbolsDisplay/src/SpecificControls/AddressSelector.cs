/*
 * Shows a SymbolAddress in one row: a located address box, then either a name box or Base, Offset
 * and Ind boxes, all placed side by side in UIEditContainer. Which of these appear depends on the
 * address's locating type and its unlocated addressing mode. The Address setter swaps the bound
 * object, moving event subscriptions from the old address to the new one and refreshing every
 * value through UpdateUI. BuildUIForDisplayMode alone decides which edit boxes are visible and how
 * the container width is split between them. The edit boxes are created in code after
 * InitializeComponent, and Dispose unsubscribes from the address and releases them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
    /// <summary>
    /// Control which manages the Address
    /// </summary>
    public partial class AddressSelector : UserControl
    {
        //Attributes
        SymbolAddress _Address;

        //Edition controls
        SETextBox UIDisplayAddress;
        SETextBox UIDisplayUnlocatedName;
        SELabelTextBox UIDisplayBlockNumber;
        SELabelTextBox UIDisplayOffsetNumber;
        SELabelTextBox UIDisplayIndirectOffsetNumber;
        /// <summary>
        /// Starts false. The edit boxes copy it when created, and the ReadOnly setter pushes later
        /// changes to them.
        /// </summary>
        bool _ReadOnly;

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the bound address is
        /// set only from code at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SymbolAddress Address
        {
            get { return _Address; }
            set
            {
                // Assigning null while nothing is bound does nothing. Assigning null to a bound
                // control detaches it but leaves the shown values as they were, because UpdateUI
                // returns on null.
                if (_Address == null && value == null)
                    return;

                // Handlers come off the old address before the field changes, so its later events
                // no longer reach this control. Re-assigning the same address detaches and
                // re-attaches it, leaving one subscription, and refreshes the display.
                DetachFromAddressEvents();

                _Address = value;
                UpdateUI();

                AttachToAddressEvents();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set
            {
                // Only real changes are applied. In read-only mode the menu button is hidden and
                // every edit box is locked; the Validated handlers also check ReadOnly before
                // writing.
                if (_ReadOnly != value)
                {
                    _ReadOnly = value;
                    MenuSelector.Visible = !_ReadOnly;
                    
                    //Controls
                    UIDisplayAddress.ReadOnly = _ReadOnly;
                    UIDisplayUnlocatedName.ReadOnly = _ReadOnly;
                    UIDisplayBlockNumber.ReadOnly = _ReadOnly;
                    UIDisplayOffsetNumber.ReadOnly = _ReadOnly;
                    UIDisplayIndirectOffsetNumber.ReadOnly = _ReadOnly;
                }
            }
        }

        private void UpdateUI()
        {
            // This is the full refresh used when the bound address or its locating type changes;
            // with nothing bound it leaves the display untouched.
            if (_Address == null)
                return;

            //Beahvior
            BuildUIForDisplayMode();

            //Values
            UIDisplayAddress.Text = _Address.NetworkAddress;
            // Without an unlocated part, the name and number boxes keep their previous text.
            if (_Address.UnlocatedAddress != null)
            {
                UIDisplayUnlocatedName.Text = _Address.UnlocatedAddress.Name;
                UIDisplayBlockNumber.Text = _Address.UnlocatedAddress.Base.ToString();
                UIDisplayOffsetNumber.Text = _Address.UnlocatedAddress.Offset.ToString();
                UIDisplayIndirectOffsetNumber.Text = _Address.UnlocatedAddress.IndirectOffset.ToString();
            }

            //Let's display the unlocated flag
            UIUnlocatedIndicator.Visible = _Address.LocatedType == LocatingType.UnlocatedOnly;

            // Reuses the indirection handler to refresh the menu check marks and the indirection
            // icon; the argument is not read.
            Address_OnIndirectModeChanged(null);
        }

        /// <summary>
        /// Subscribes the four change handlers from the events file. It must stay paired with
        /// DetachFromAddressEvents so that each address is subscribed only once.
        /// </summary>
        private void AttachToAddressEvents()
        {
            if (_Address != null)
            {
                _Address.OnIndirectModeChanged += Address_OnIndirectModeChanged;
                _Address.OnLocatedChanged += Address_OnLocatedChanged;
                _Address.OnNetworkAddressChanged += Address_OnNetworkAddressChanged;
                _Address.OnUnlocatedAddressChanged += Address_OnUnlocatedAddressChanged;
            }
        }

        /// <summary>
        /// Removes the same four handlers. It is called before _Address is replaced and from
        /// Dispose.
        /// </summary>
        private void DetachFromAddressEvents()
        {
            if (_Address != null)
            {
                _Address.OnIndirectModeChanged -= Address_OnIndirectModeChanged;
                _Address.OnLocatedChanged -= Address_OnLocatedChanged;
                _Address.OnNetworkAddressChanged -= Address_OnNetworkAddressChanged;
                _Address.OnUnlocatedAddressChanged -= Address_OnUnlocatedAddressChanged;
            }
        }

        /// <summary>
        /// Creates the five edit boxes hidden, 20 pixels wide and as tall as the control, inside
        /// UIEditContainer. BuildUIForDisplayMode later picks which are visible and sets their
        /// widths. Each box's Validated event writes its value back to the address.
        /// </summary>
        private void CreatesEditionControls()
        {
            //Address Display
            UIDisplayAddress = new SETextBox();
            UIDisplayAddress.Location = new Point(0, 0);
            UIDisplayAddress.Size = new Size(20, Height);
            UIDisplayAddress.ReadOnly = _ReadOnly;
            UIDisplayAddress.Visible = false;
            UIDisplayAddress.AcceptsReturn = true;
            UIDisplayAddress.Validated += _DisplayAddress_Validated;
            UIIndirectToolTip.SetToolTip(UIDisplayAddress, "Located Address");


            UIDisplayUnlocatedName = new SETextBox();
            UIDisplayUnlocatedName.Location = new Point(0, 0);
            UIDisplayUnlocatedName.Size = new Size(20, Height);
            UIDisplayUnlocatedName.ReadOnly = _ReadOnly;
            UIDisplayUnlocatedName.Visible = false;
            UIDisplayUnlocatedName.AcceptsReturn = true;
            UIDisplayUnlocatedName.Validated += _DisplayUnlocatedName_Validated;
            UIIndirectToolTip.SetToolTip(UIDisplayUnlocatedName, "Unlocated Name");

            //Block Number
            UIDisplayBlockNumber = new SELabelTextBox();
            UIDisplayBlockNumber.Location = new Point(0, 0);
            UIDisplayBlockNumber.Size = new Size(20, Height);
            UIDisplayBlockNumber.ReadOnly = _ReadOnly;
            UIDisplayBlockNumber.Visible = false;
            UIDisplayBlockNumber.AcceptsReturn = true;
            UIDisplayBlockNumber.LabelText = "Base:";
            UIDisplayBlockNumber.Validated += _DisplayBlockNumber_Validated;
            UIIndirectToolTip.SetToolTip(UIDisplayBlockNumber, "Base");

            //Offset
            UIDisplayOffsetNumber = new SELabelTextBox();
            UIDisplayOffsetNumber.Location = new Point(0, 0);
            UIDisplayOffsetNumber.Size = new Size(20, Height);
            UIDisplayOffsetNumber.ReadOnly = _ReadOnly;
            UIDisplayOffsetNumber.Visible = false;
            UIDisplayOffsetNumber.AcceptsReturn = true;
            UIDisplayOffsetNumber.LabelText = "Offset:";
            UIDisplayOffsetNumber.Validated += _DisplayOffsetNumber_Validated;
            UIIndirectToolTip.SetToolTip(UIDisplayOffsetNumber, "Offset");

            //Indirect Offset
            UIDisplayIndirectOffsetNumber = new SELabelTextBox();
            UIDisplayIndirectOffsetNumber.Location = new Point(0, 0);
            UIDisplayIndirectOffsetNumber.Size = new Size(20, Height);
            UIDisplayIndirectOffsetNumber.ReadOnly = _ReadOnly;
            UIDisplayIndirectOffsetNumber.AcceptsReturn = true;
            UIDisplayIndirectOffsetNumber.Visible = false;
            UIDisplayIndirectOffsetNumber.LabelText = "Ind:";
            UIIndirectToolTip.SetToolTip(UIDisplayIndirectOffsetNumber, "Indirect Offset");
            UIDisplayIndirectOffsetNumber.Validated += _DisplayIndirectOffsetNumber_Validated;

            //Add to the control
            UIEditContainer.Controls.Add(UIDisplayIndirectOffsetNumber);
            UIEditContainer.Controls.Add(UIDisplayOffsetNumber);
            UIEditContainer.Controls.Add(UIDisplayBlockNumber);
            UIEditContainer.Controls.Add(UIDisplayUnlocatedName);
            UIEditContainer.Controls.Add(UIDisplayAddress);
        }

        /// <summary>
        /// Unhooks and disposes the edit boxes when the control is disposed, nulling each field so
        /// a second call skips it.
        /// </summary>
        private void DeleteEditionControls()
        {
            if (UIDisplayAddress != null)
            {
                this.Controls.Remove(UIDisplayAddress);
                UIDisplayAddress.TextChanged -= _DisplayAddress_Validated;
                UIDisplayAddress.Dispose();
                UIDisplayAddress = null;
            }

            if (UIDisplayBlockNumber != null)
            {
                this.Controls.Remove(UIDisplayBlockNumber);
                UIDisplayBlockNumber.Validated -= _DisplayBlockNumber_Validated;
                UIDisplayBlockNumber.Dispose();
                UIDisplayBlockNumber = null;
            }

            if (UIDisplayOffsetNumber != null)
            {
                this.Controls.Remove(UIDisplayOffsetNumber);
                UIDisplayOffsetNumber.Validated -= _DisplayOffsetNumber_Validated;
                UIDisplayOffsetNumber.Dispose();
                UIDisplayOffsetNumber = null;
            }

            if (UIDisplayIndirectOffsetNumber != null)
            {
                this.Controls.Remove(UIDisplayIndirectOffsetNumber);
                UIDisplayIndirectOffsetNumber.Validated -= _DisplayIndirectOffsetNumber_Validated;
                UIDisplayIndirectOffsetNumber.Dispose();
                UIDisplayIndirectOffsetNumber = null;
            }
        }

        /// <summary>
        /// NbControls holds the width of one column, not a count, and each integer division drops
        /// the remainder. At the designer width of 182, 182 / 4 = 45 gives columns at 0, 45, 90 and
        /// 135, with 2 pixels left unused.
        /// </summary>
        private void BuildUIForDisplayMode()
        {
            // Skipped in the designer, where no address is bound and the edit boxes are not laid
            // out.
            if (this.DesignMode)
                return;

            if (_Address == null)
                return;
                
            //Suspend Layout
            this.SuspendLayout();

            //Get the correct controls
            switch (_Address.LocatedType)
            {
                case LocatingType.LocatedOnly:
                    //Hide the unlocated controls
                    UIDisplayBlockNumber.Visible = false;
                    UIDisplayOffsetNumber.Visible = false;
                    UIDisplayIndirectOffsetNumber.Visible = false;
                    UIDisplayUnlocatedName.Visible = false;

                    //Size the located address
                    UIDisplayAddress.Visible = true;
                    // With no unlocated part, the located address alone fills the container.
                    UIDisplayAddress.Dock = DockStyle.Fill;
                    break;

                // The located address takes the first column and the unlocated boxes follow. Its
                // Dock must be reset to None before widths are assigned, because a Fill dock left
                // over from LocatedOnly would override them.
                case LocatingType.LocatedAndUnlocated:

                    //Dock none for manual size
                    UIDisplayAddress.Dock = DockStyle.None;

                    //Set visibility
                    UIDisplayAddress.Visible = true;
                    int NbControls;
                    if (_Address.UnlocatedAddress.InternalAddressing)
                    {
                        UIDisplayUnlocatedName.Visible = false;
                        UIDisplayBlockNumber.Visible = true;
                        UIDisplayOffsetNumber.Visible = true;

                        // Direct and Pointer have no indirect offset, giving three columns
                        // (address, Base, Offset). The other modes add Ind as a fourth.
                        if ((_Address.Indirect == IndirectAccessMode.Direct) ||
                            (_Address.Indirect == IndirectAccessMode.Pointer))
                        {
                            UIDisplayIndirectOffsetNumber.Visible = false;
                            NbControls = UIEditContainer.Width / 3 ;
                        }
                        else
                        {
                            UIDisplayIndirectOffsetNumber.Visible = true;
                            NbControls = UIEditContainer.Width / 4;
                        }
                    }
                    else
                    {
                        UIDisplayBlockNumber.Visible = false;
                        UIDisplayOffsetNumber.Visible = false;
                        UIDisplayIndirectOffsetNumber.Visible = false;
                        UIDisplayUnlocatedName.Visible = true;
                        // Name mode splits the width in halves between address and name; for
                        // example 182 / 2 = 91 each, with the name starting at 91.
                        NbControls = UIEditContainer.Width / 2;
                    }

                    //Set sizes and locations
                    UIDisplayBlockNumber.Left = NbControls;
                    UIDisplayUnlocatedName.Left = NbControls;
                    UIDisplayOffsetNumber.Left = NbControls * 2;
                    UIDisplayIndirectOffsetNumber.Left = NbControls * 3;

                    UIDisplayAddress.Width = NbControls;
                    UIDisplayUnlocatedName.Width = NbControls;
                    UIDisplayBlockNumber.Width = NbControls;
                    UIDisplayOffsetNumber.Width = NbControls;
                    UIDisplayIndirectOffsetNumber.Width = NbControls;
                    break;

                // Without a located part the unlocated boxes start at 0. There are two columns for
                // Base and Offset, three when Ind is shown, or the whole width for the name.
                case LocatingType.UnlocatedOnly:
                    UIDisplayAddress.Visible = false;
                    UIDisplayAddress.Dock = DockStyle.None;
                    if (_Address.UnlocatedAddress.InternalAddressing)
                    {
                        UIDisplayUnlocatedName.Visible = false;
                        UIDisplayBlockNumber.Visible = true;
                        UIDisplayOffsetNumber.Visible = true;
                        
                        if ((_Address.Indirect == IndirectAccessMode.Direct) ||
                            (_Address.Indirect == IndirectAccessMode.Pointer))
                        {
                            UIDisplayIndirectOffsetNumber.Visible = false;
                            NbControls = UIEditContainer.Width / 2;
                        }
                        else
                        {
                            UIDisplayIndirectOffsetNumber.Visible = true;
                            // For example, 182 / 3 = 60 puts Base at 0, Offset at 60 and Ind at
                            // 120, each 60 wide.
                            NbControls = UIEditContainer.Width / 3;
                        }
                    }
                    else
                    {
                        UIDisplayBlockNumber.Visible = false;
                        UIDisplayOffsetNumber.Visible = false;
                        UIDisplayIndirectOffsetNumber.Visible = false;
                        UIDisplayUnlocatedName.Visible = true;
                        NbControls = UIEditContainer.Width;
                    }

                    //Change the location
                    UIDisplayBlockNumber.Left = 0;
                    UIDisplayUnlocatedName.Left = 0;
                    UIDisplayOffsetNumber.Left = NbControls ;
                    UIDisplayIndirectOffsetNumber.Left = NbControls * 2;
                    
                    //Change the size
                    UIDisplayUnlocatedName.Width = NbControls;
                    UIDisplayBlockNumber.Width = NbControls;
                    UIDisplayOffsetNumber.Width = NbControls;
                    UIDisplayIndirectOffsetNumber.Width = NbControls;
                    break;
            }

            //Resume Layout
            this.ResumeLayout();
        }
        #region Designer Genereated Code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Order matters here. Designer components go first, then the address subscriptions are
            // dropped so address events no longer reach a disposed control, then the code-created
            // edit boxes are released before the base class finishes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            //Stop listening to the address
            DetachFromAddressEvents();

            //Remove the UI control
            DeleteEditionControls();

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressSelector));
            this.UIMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.UILocatedMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIOnlyLocatedMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIBothLocatedUnlocatedMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIUnlocatedMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIOnlyUnlocatedMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UINameMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIBaseOffsetMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIMenuIndirect = new System.Windows.Forms.ToolStripMenuItem();
            this.UIDirectMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIIECPointerMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIIndirectAddressMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.UIIndirectMode = new System.Windows.Forms.PictureBox();
            this.UIUnlocatedIndicator = new System.Windows.Forms.PictureBox();
            this.UIIndirectModeIcons = new System.Windows.Forms.ImageList(this.components);
            this.UIIndirectToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.UIEditContainer = new System.Windows.Forms.Panel();
            this.MenuSelector = new SymbolsDisplay.DropDownButton();
            this.UIMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UIIndirectMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIUnlocatedIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // UIMenu
            // 
            this.UIMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UILocatedMenu,
            this.UIUnlocatedMenu,
            this.UIMenuIndirect});
            this.UIMenu.Name = "UIMenu";
            this.UIMenu.Size = new System.Drawing.Size(132, 70);
            // 
            // UILocatedMenu
            // 
            this.UILocatedMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UIOnlyLocatedMenu,
            this.UIBothLocatedUnlocatedMenu});
            this.UILocatedMenu.Name = "UILocatedMenu";
            this.UILocatedMenu.Size = new System.Drawing.Size(152, 22);
            this.UILocatedMenu.Text = "Located";
            // 
            // UIOnlyLocatedMenu
            // 
            this.UIOnlyLocatedMenu.Name = "UIOnlyLocatedMenu";
            this.UIOnlyLocatedMenu.Size = new System.Drawing.Size(209, 22);
            this.UIOnlyLocatedMenu.Text = "Only Located";
            this.UIOnlyLocatedMenu.Click += new System.EventHandler(this.UIOnlyLocatedMenu_Click);
            // 
            // UIBothLocatedUnlocatedMenu
            // 
            this.UIBothLocatedUnlocatedMenu.Name = "UIBothLocatedUnlocatedMenu";
            this.UIBothLocatedUnlocatedMenu.Size = new System.Drawing.Size(209, 22);
            this.UIBothLocatedUnlocatedMenu.Text = "Both Located - Unlocated";
            this.UIBothLocatedUnlocatedMenu.Click += new System.EventHandler(this.UIBothLocatedUnlocatedMenu_Click);
            // 
            // UIUnlocatedMenu
            // 
            this.UIUnlocatedMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UIOnlyUnlocatedMenu,
            this.UINameMenu,
            this.UIBaseOffsetMenu});
            this.UIUnlocatedMenu.Name = "UIUnlocatedMenu";
            this.UIUnlocatedMenu.Size = new System.Drawing.Size(152, 22);
            this.UIUnlocatedMenu.Text = "Unlocated";
            // 
            // UIOnlyUnlocatedMenu
            // 
            this.UIOnlyUnlocatedMenu.Name = "UIOnlyUnlocatedMenu";
            this.UIOnlyUnlocatedMenu.Size = new System.Drawing.Size(156, 22);
            this.UIOnlyUnlocatedMenu.Text = "Only Unlocated";
            this.UIOnlyUnlocatedMenu.Click += new System.EventHandler(this.UIOnlyUnlocatedMenu_Click);
            // 
            // UINameMenu
            // 
            this.UINameMenu.Name = "UINameMenu";
            this.UINameMenu.Size = new System.Drawing.Size(156, 22);
            this.UINameMenu.Text = "Name";
            this.UINameMenu.Click += new System.EventHandler(this.UIInternalAddressingMenu_Click);
            // 
            // UIBaseOffsetMenu
            // 
            this.UIBaseOffsetMenu.Name = "UIBaseOffsetMenu";
            this.UIBaseOffsetMenu.Size = new System.Drawing.Size(156, 22);
            this.UIBaseOffsetMenu.Text = "Base / Offset";
            this.UIBaseOffsetMenu.Click += new System.EventHandler(this.UIBaseOffsetMenu_Click);
            // 
            // UIMenuIndirect
            // 
            this.UIMenuIndirect.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UIDirectMenu,
            this.UIIECPointerMenu,
            this.UIIndirectAddressMenu});
            this.UIMenuIndirect.Name = "UIMenuIndirect";
            this.UIMenuIndirect.Size = new System.Drawing.Size(152, 22);
            this.UIMenuIndirect.Text = "Indirection";
            // 
            // UIDirectMenu
            // 
            this.UIDirectMenu.Name = "UIDirectMenu";
            this.UIDirectMenu.Size = new System.Drawing.Size(159, 22);
            this.UIDirectMenu.Text = "Direct";
            this.UIDirectMenu.Click += new System.EventHandler(this.UIMenuDirect_Click);
            // 
            // UIIECPointerMenu
            // 
            this.UIIECPointerMenu.Name = "UIIECPointerMenu";
            this.UIIECPointerMenu.Size = new System.Drawing.Size(159, 22);
            this.UIIECPointerMenu.Text = "IEC Pointer";
            this.UIIECPointerMenu.Click += new System.EventHandler(this.UIIECPointer_Click);
            // 
            // UIIndirectAddressMenu
            // 
            this.UIIndirectAddressMenu.Name = "UIIndirectAddressMenu";
            this.UIIndirectAddressMenu.Size = new System.Drawing.Size(159, 22);
            this.UIIndirectAddressMenu.Text = "Indirect Address";
            this.UIIndirectAddressMenu.Click += new System.EventHandler(this.UIIndirectAddress_Click);
            // 
            // UIIndirectMode
            // 
            this.UIIndirectMode.Dock = System.Windows.Forms.DockStyle.Left;
            this.UIIndirectMode.Location = new System.Drawing.Point(0, 0);
            this.UIIndirectMode.Name = "UIIndirectMode";
            this.UIIndirectMode.Size = new System.Drawing.Size(28, 28);
            this.UIIndirectMode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.UIIndirectMode.TabIndex = 1;
            this.UIIndirectMode.TabStop = false;
            this.UIIndirectMode.Visible = false;
            // 
            // UIUnlocatedIndicator
            // 
            this.UIUnlocatedIndicator.Dock = System.Windows.Forms.DockStyle.Left;
            this.UIUnlocatedIndicator.Image = ((System.Drawing.Image)(resources.GetObject("UIUnlocatedIndicator.Image")));
            this.UIUnlocatedIndicator.Location = new System.Drawing.Point(28, 0);
            this.UIUnlocatedIndicator.Name = "UIUnlocatedIndicator";
            this.UIUnlocatedIndicator.Size = new System.Drawing.Size(28, 28);
            this.UIUnlocatedIndicator.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.UIUnlocatedIndicator.TabIndex = 2;
            this.UIUnlocatedIndicator.TabStop = false;
            this.UIIndirectToolTip.SetToolTip(this.UIUnlocatedIndicator, "Unlocated Variable");
            this.UIUnlocatedIndicator.Visible = false;
            // 
            // UIIndirectModeIcons
            // 
            this.UIIndirectModeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("UIIndirectModeIcons.ImageStream")));
            this.UIIndirectModeIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.UIIndirectModeIcons.Images.SetKeyName(0, "Pointer");
            this.UIIndirectModeIcons.Images.SetKeyName(1, "IndirectBase");
            this.UIIndirectModeIcons.Images.SetKeyName(2, "IndirectParent");
            this.UIIndirectModeIcons.Images.SetKeyName(3, "IndirectParentBase");
            // 
            // UIEditContainer
            // 
            this.UIEditContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIEditContainer.Location = new System.Drawing.Point(56, 0);
            this.UIEditContainer.Name = "UIEditContainer";
            this.UIEditContainer.Size = new System.Drawing.Size(182, 28);
            this.UIEditContainer.TabIndex = 4;
            this.UIEditContainer.Resize += new System.EventHandler(this.UIEditContainer_Resize);
            // 
            // MenuSelector
            // 
            this.MenuSelector.Dock = System.Windows.Forms.DockStyle.Right;
            this.MenuSelector.Location = new System.Drawing.Point(238, 0);
            this.MenuSelector.Name = "MenuSelector";
            this.MenuSelector.Size = new System.Drawing.Size(21, 28);
            this.MenuSelector.TabIndex = 3;
            this.MenuSelector.Text = "Edit";
            this.MenuSelector.UseVisualStyleBackColor = true;
            this.MenuSelector.Click += new System.EventHandler(this.AddressTypeSelector_Click);
            // 
            // AddressSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UIEditContainer);
            this.Controls.Add(this.UIUnlocatedIndicator);
            this.Controls.Add(this.UIIndirectMode);
            this.Controls.Add(this.MenuSelector);
            this.Name = "AddressSelector";
            this.Size = new System.Drawing.Size(259, 28);
            this.UIMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UIIndirectMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIUnlocatedIndicator)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Owns the context menu, image list and tool tip, which are disposed with it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Drop-down button that opens UIMenu; it is hidden while ReadOnly is true.
        /// </summary>
        private DropDownButton MenuSelector;
        private ContextMenuStrip UIMenu;
        private ToolStripMenuItem UIMenuIndirect;
        private ToolStripMenuItem UILocatedMenu;
        private ToolStripMenuItem UIDirectMenu;
        private ToolStripMenuItem UIIECPointerMenu;
        private ToolStripMenuItem UIIndirectAddressMenu;
        private ToolStripMenuItem UIUnlocatedMenu;
        private ToolStripMenuItem UINameMenu;
        private ToolStripMenuItem UIBaseOffsetMenu;
        /// <summary>
        /// Images are looked up by the keys Pointer, IndirectBase, IndirectParent and
        /// IndirectParentBase, assigned in InitializeComponent. Renaming a key there breaks those
        /// lookups.
        /// </summary>
        private ImageList UIIndirectModeIcons;
        private ToolStripMenuItem UIOnlyLocatedMenu;
        private ToolStripMenuItem UIBothLocatedUnlocatedMenu;
        private ToolStripMenuItem UIOnlyUnlocatedMenu;
        /// <summary>
        /// Left-docked icon, shown only for indirection modes other than Direct.
        /// </summary>
        private PictureBox UIIndirectMode;
        /// <summary>
        /// Shown only while the address is UnlocatedOnly.
        /// </summary>
        private PictureBox UIUnlocatedIndicator;
        private ToolTip UIIndirectToolTip;
        /// <summary>
        /// Fills the space between the icons and the menu button and holds the code-created edit
        /// boxes. Its Resize event lays them out again.
        /// </summary>
        private Panel UIEditContainer;
    }
}
