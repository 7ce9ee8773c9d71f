/*
 * A Windows Forms window shows one link's properties as a two-column grid of label and value. It
 * keeps the grid in step with the link through the link's change events, and writes edits of a few
 * rows back to the link. Setting TheLink detaches from any earlier link, then fills the grid and
 * subscribes to the new one. Every change handler and the edit handler address rows by fixed
 * index, so they all depend on the order in which FillGrid adds rows. Dispose unsubscribes, and
 * the button opens a separate window for the same link.
 */
using JaldeMex.SEDesign;
using JaldeMex.SymbolSharing;
using LinkSpecificProperties = JaldeMex.SEDesign.LinkSpecificProperties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace SymbolsDisplay
{
    public class LinkProperties : Form
    {
        private JaldeMex.SEButton BtSpecificProperties;
        /// <summary>
        /// The link currently shown; null until TheLink is set, and reset to null by Dispose.
        /// </summary>
        private ISymbolsLink _AttachedLink = null;
        private System.ComponentModel.IContainer components = null;
        private DataGridView LinkPropertiesList;
        private DataGridViewTextBoxColumn Property;
        private DataGridViewTextBoxColumn Value;
        public LinkProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only. Assigning the link already shown does nothing, so handlers are never
        /// subscribed twice. Assigning null detaches and leaves the grid empty.
        /// </summary>
        public ISymbolsLink TheLink
        {
            set
            {
                if (_AttachedLink != value)
                {
                    if (_AttachedLink != null)
                    {
                        // Runs before the field is replaced, because DetachFromlink unsubscribes
                        // through _AttachedLink and must still reach the old link.
                        DetachFromlink();
                    }
                    _AttachedLink = value;
                    if (_AttachedLink != null)
                    {
                        AttachToLink();
                    }
                }
            }
        }

        /// <summary>
        /// Must remove exactly the seven handlers that AttachToLink adds; otherwise the old link
        /// would keep writing into this grid.
        /// </summary>
        private void DetachFromlink()
        {
            LinkPropertiesList.Rows.Clear();

            _AttachedLink.OnNameChanged -= _AttachedLink_OnNameChanged;
            _AttachedLink.OnLinkInformationChanged -= _AttachedLink_OnLinkInformationChanged;
            _AttachedLink.OnSymbolsLinkSourceApplicativeStatusChanged -= _AttachedLink_OnSymbolsLinkSourceApplicativeStatusChanged;
            _AttachedLink.OnLastUpdateDateChanged -= _AttachedLink_OnLastUpdateDateChanged;
            _AttachedLink.OnStateChanged -= _AttachedLink_OnStateChanged;
            _AttachedLink.OnSourceChanged -= _AttachedLink_OnSourceChanged;
            _AttachedLink.OnUpdateModeChanged -= _AttachedLink_OnUpdateModeChanged;
        }

        private void AttachToLink()
        {
            // The grid is filled before any handler is attached, so a handler never runs against
            // rows that do not exist yet.
            FillGrid();

            _AttachedLink.OnNameChanged += _AttachedLink_OnNameChanged;
            _AttachedLink.OnLinkInformationChanged += _AttachedLink_OnLinkInformationChanged;
            _AttachedLink.OnSymbolsLinkSourceApplicativeStatusChanged += _AttachedLink_OnSymbolsLinkSourceApplicativeStatusChanged;
            _AttachedLink.OnLastUpdateDateChanged += _AttachedLink_OnLastUpdateDateChanged;
            _AttachedLink.OnStateChanged += _AttachedLink_OnStateChanged;
            _AttachedLink.OnSourceChanged += _AttachedLink_OnSourceChanged;
            _AttachedLink.OnUpdateModeChanged += _AttachedLink_OnUpdateModeChanged;
        }

        /// <summary>
        /// Row 13 is the SymbolsLinkSourceApplicativeStatus row in FillGrid's order.
        /// </summary>
        private void _AttachedLink_OnSymbolsLinkSourceApplicativeStatusChanged(object Obj, ISymbolsLink LinkInfo)
        {
            LinkPropertiesList.Rows[13].Cells[1].Value = _AttachedLink.SymbolsLinkSourceApplicativeStatus.ToString();
        }

        /// <summary>
        /// One event refreshes rows 2 to 6 together: Manufacturer, Engineering Tool, ApplicativeID,
        /// ApplicativeVersion and Comment.
        /// </summary>
        private void _AttachedLink_OnLinkInformationChanged(object Obj, ISymbolsLink LinkInfo)
        {
            LinkPropertiesList.Rows[2].Cells[1].Value = _AttachedLink.Manufacturer;
            LinkPropertiesList.Rows[3].Cells[1].Value = _AttachedLink.EngineeringTool;
            LinkPropertiesList.Rows[4].Cells[1].Value = _AttachedLink.ApplicativeID;
            LinkPropertiesList.Rows[5].Cells[1].Value = _AttachedLink.ApplicativeVersion;
            LinkPropertiesList.Rows[6].Cells[1].Value = _AttachedLink.Comment;
        }

        /// <summary>
        /// Row 10 is UpdateMode; rows 9, 11, 12 and 1 in the handlers below follow the same
        /// FillGrid order.
        /// </summary>
        private void _AttachedLink_OnUpdateModeChanged(object Obj, ISymbolsLink LinkInfo)
        {
            LinkPropertiesList.Rows[10].Cells[1].Value = _AttachedLink.UpdateMode.ToString();
        }

        private void _AttachedLink_OnSourceChanged(object Obj, ISymbolsLink LinkInfo)
        {
            LinkPropertiesList.Rows[12].Cells[1].Value = _AttachedLink.Source.ToString();
        }

        private void _AttachedLink_OnLastUpdateDateChanged(object Obj, ISymbolsLink LinkInfo)
        {
            LinkPropertiesList.Rows[9].Cells[1].Value = _AttachedLink.LastUpdateDate;
        }

        private void _AttachedLink_OnStateChanged(object Obj, ISymbolsLink LinkInfo)
        {
            LinkPropertiesList.Rows[11].Cells[1].Value = _AttachedLink.State.ToString();
        }

        private void _AttachedLink_OnNameChanged(object Obj, ISymbolsLink LinkInfo)
        {
            LinkPropertiesList.Rows[1].Cells[1].Value = _AttachedLink.Name;
        }

        /// <summary>
        /// Only empties the grid. The link's handlers stay attached until TheLink changes or
        /// Dispose runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            LinkPropertiesList.Rows.Clear();

            base.OnClosed(e);
        }

        /// <summary>
        /// Rows are added in a fixed order: 0 ID, 1 Name, 2 Manufacturer, 3 Engineering Tool, 4
        /// ApplicativeID, 5 ApplicativeVersion, 6 Comment, 7 Format, 8 Source Date, 9 Last Update
        /// Date, 10 UpdateMode, 11 State, 12 Source, 13 status, 14 Container, then the optional
        /// connection rows. For example, a connection with three parameters, one of them private,
        /// gives 15 + 1 + 2 = 18 rows.
        /// </summary>
        private void FillGrid()
        {
            LinkPropertiesList.Rows.Clear();

            // The grid-wide flag follows the link; cells marked ReadOnly below stay read-only even
            // when the link is editable, which leaves only rows 1 to 6 open for editing.
            LinkPropertiesList.ReadOnly = _AttachedLink.ReadOnly;

            DataGridViewRow Row = new DataGridViewRow();
            // Creating cells from the grid gives the row the grid's two columns, so Cells[0] is
            // Property and Cells[1] is Value.
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "ID";
            Row.Cells[1].Value = _AttachedLink.ID;
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Name";
            Row.Cells[1].Value = _AttachedLink.Name;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Manufacturer";
            Row.Cells[1].Value = _AttachedLink.Manufacturer;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Engineering Tool";
            Row.Cells[1].Value = _AttachedLink.EngineeringTool;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "ApplicativeID";
            Row.Cells[1].Value = _AttachedLink.ApplicativeID;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "ApplicativeVersion";
            Row.Cells[1].Value = _AttachedLink.ApplicativeVersion;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Comment";
            // Comment is shown as its string form; edits go back through SetString in
            // LinkPropertiesList_CellEndEdit rather than by assignment.
            Row.Cells[1].Value = _AttachedLink.Comment.ToString();            
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Format";
            // With no Format, the value cell stays empty.
            if (_AttachedLink.Format != null)
            {
                Row.Cells[1].Value = _AttachedLink.Format.ModuleDescription.ToString();
            }
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Source Date";
            Row.Cells[1].Value = _AttachedLink.SourceFileDate;
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Last Update Date";
            Row.Cells[1].Value = _AttachedLink.LastUpdateDate;
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "UpdateMode";
            Row.Cells[1].Value = _AttachedLink.UpdateMode.ToString();
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "State";
            Row.Cells[1].Value = _AttachedLink.State.ToString();
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Source";
            Row.Cells[1].Value = _AttachedLink.Source.ToString();
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "SymbolsLinkSourceApplicativeStatus";
            Row.Cells[1].Value = _AttachedLink.SymbolsLinkSourceApplicativeStatus.ToString();
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);

            Row = new DataGridViewRow();
            Row.CreateCells(LinkPropertiesList);
            Row.Cells[0].Value = "Container";
            // The container object itself is stored in the cell, and the grid displays it by its
            // string form.
            if (_AttachedLink.SourceSymbolContainer != null)
            {
                Row.Cells[1].Value = (_AttachedLink.SourceSymbolContainer);
            }
            Row.Cells[1].ReadOnly = true;
            LinkPropertiesList.Rows.Add(Row);
            // Connection rows come after the fixed 15 rows, so their varying number never shifts
            // the indices that the handlers rely on.
            if (_AttachedLink.Connection != null)
            {
                Row = new DataGridViewRow();
                Row.CreateCells(LinkPropertiesList);
                Row.Cells[0].Value = "Connection Identifier";
                if (_AttachedLink.Connection.IdentifierName != null)
                {
                    Row.Cells[1].Value = _AttachedLink.Connection.IdentifierName;
                }
                Row.Cells[1].ReadOnly = true;
                LinkPropertiesList.Rows.Add(Row);
                foreach (ConnectionParameter connectionParameter in _AttachedLink.Connection.Parameters)
                {
                    // Private parameters get no row at all.
                    if (!connectionParameter.Private)
                    {
                        Row = new DataGridViewRow();
                        Row.CreateCells(LinkPropertiesList);
                        Row.Cells[0].Value = "Connection Parameter: " + connectionParameter.Label;
                        if (connectionParameter.Value != null)
                        {
                            Row.Cells[1].Value = connectionParameter.Value.ToString();
                        }
                        Row.Cells[1].ReadOnly = true;
                        LinkPropertiesList.Rows.Add(Row);
                    }
                }
            }
        }

        /// <summary>
        /// Maps an edited row index back to a link property. Only rows 1 to 6 are written; any
        /// other index falls through to default and is ignored.
        /// </summary>
        private void LinkPropertiesList_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // A cell left without a value has nothing to write back.
            if (LinkPropertiesList.Rows[e.RowIndex].Cells[1].Value == null)
            {
                return;
            }
            switch (e.RowIndex)
            {
                case 1:
                    // The cell value is written back as a string via ToString, whatever type the
                    // grid holds it as.
                    _AttachedLink.Name = LinkPropertiesList.Rows[e.RowIndex].Cells[1].Value.ToString();
                    break;
                case 2:
                    _AttachedLink.Manufacturer = LinkPropertiesList.Rows[e.RowIndex].Cells[1].Value.ToString();
                    break;
                case 3:
                    _AttachedLink.EngineeringTool = LinkPropertiesList.Rows[e.RowIndex].Cells[1].Value.ToString();
                    break;
                case 4:
                    _AttachedLink.ApplicativeID = LinkPropertiesList.Rows[e.RowIndex].Cells[1].Value.ToString();
                    break;
                case 5:
                    _AttachedLink.ApplicativeVersion = LinkPropertiesList.Rows[e.RowIndex].Cells[1].Value.ToString();
                    break;
                case 6:
                    // The text is stored under the current UI culture's name, for example "en-US",
                    // so each edit replaces the comment for that culture only.
                    _AttachedLink.Comment.SetString(LinkPropertiesList.Rows[e.RowIndex].Cells[1].Value.ToString(), CultureInfo.CurrentUICulture.Name);
                    break;
                default:
                    break;
            }
        }

        private void BtSpecificProperties_Click(object sender, EventArgs e)
        {
            // The extra window gets the same link instance, not a copy of its values.
            LinkSpecificProperties linkspepro = new LinkSpecificProperties(_AttachedLink);

            // Shown modeless and owned by this form, so the user can keep using this grid while it
            // is open.
            linkspepro.Show(this);

        }

        /// <summary>
        /// Detaching here stops the link from raising events into a disposed form. It runs even
        /// when disposing is false, before the designer components are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_AttachedLink != null)
            {
                DetachFromlink();
                _AttachedLink = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid and the button. Add and delete rows are turned off so the fixed row
        /// indices cannot shift. The Property column is read-only and 200 pixels wide, and the
        /// Value column fills the rest. CellEndEdit and the button's Click are wired here, and the
        /// icon comes from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LinkProperties));
            this.LinkPropertiesList = new System.Windows.Forms.DataGridView();
            this.Property = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BtSpecificProperties = new JaldeMex.SEButton();
            ((System.ComponentModel.ISupportInitialize)(this.LinkPropertiesList)).BeginInit();
            this.SuspendLayout();
            // 
            // LinkPropertiesList
            // 
            this.LinkPropertiesList.AllowUserToAddRows = false;
            this.LinkPropertiesList.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.LinkPropertiesList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.LinkPropertiesList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LinkPropertiesList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Property,
            this.Value});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.InfoText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.LinkPropertiesList.DefaultCellStyle = dataGridViewCellStyle2;
            this.LinkPropertiesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LinkPropertiesList.Location = new System.Drawing.Point(0, 0);
            this.LinkPropertiesList.Name = "LinkPropertiesList";
            this.LinkPropertiesList.RowHeadersVisible = false;
            this.LinkPropertiesList.Size = new System.Drawing.Size(508, 418);
            this.LinkPropertiesList.TabIndex = 1;
            this.LinkPropertiesList.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.LinkPropertiesList_CellEndEdit);
            // 
            // Property
            // 
            this.Property.HeaderText = "Property";
            this.Property.Name = "Property";
            this.Property.ReadOnly = true;
            this.Property.Width = 200;
            // 
            // Value
            // 
            this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";
            // 
            // BtSpecificProperties
            // 
            this.BtSpecificProperties.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.BtSpecificProperties.ButtonMeaning = JaldeMex.SEMeans.SendingVerdictValue;
            this.BtSpecificProperties.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BtSpecificProperties.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSpecificProperties.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BtSpecificProperties.Location = new System.Drawing.Point(0, 418);
            this.BtSpecificProperties.Name = "BtSpecificProperties";
            this.BtSpecificProperties.Size = new System.Drawing.Size(508, 23);
            this.BtSpecificProperties.TabIndex = 2;
            this.BtSpecificProperties.Text = "Display Specific Properties";
            this.BtSpecificProperties.UseVisualStyleBackColor = false;
            this.BtSpecificProperties.Click += new System.EventHandler(this.BtSpecificProperties_Click);
            // 
            // LinkProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(508, 441);
            this.Controls.Add(this.LinkPropertiesList);
            this.Controls.Add(this.BtSpecificProperties);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LinkProperties";
            this.Text = "Link Properties";
            ((System.ComponentModel.ISupportInitialize)(this.LinkPropertiesList)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
