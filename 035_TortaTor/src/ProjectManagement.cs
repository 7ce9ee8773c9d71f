/*
 * A tab control that sits in front of ProjectManager. Its buttons pass open, save, save-as and
 * new-project actions to ProjectManager, while a checkbox and a language combo push their settings
 * into it. Errors raised by SymbolsSharingManager are added as lines to a log list. OnLoad
 * subscribes to both managers and fills the combo, but only when the control is not in design
 * mode. From then on, the Save button's enabled state follows ProjectManager.CanSaveProject
 * through its change event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex;
using JaldeMex.SymbolSharing;

namespace TortaTor
{
    public class ProjectManagementTabContent : UserControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private SEButton UIQuit;
        private System.Windows.Forms.OpenFileDialog UIOpenSymbolFile;
        private SEListBox UIErrorLogInfo;
        private SEButton UIOpenConfiguration;
        private SEButton UISaveConfiguration;
        private SEButton UINewConfiguration;
        private System.Windows.Forms.Panel UIConfigurationManagement;
        private SELabel seLabel1;
        private SEComboBox UIDisplayLanguage;
        private System.Windows.Forms.Panel UIOptionPanel;
        private SECheckBox UIReSelectLastFormat;
        private SEButton UINewLink;
        private System.Windows.Forms.Splitter splitter1;
        private SEButton UISaveAsConfiguration;
        /// <summary>
        /// Starts true and is set to false as the last step of OnLoad.
        /// </summary>
        private bool _InInitialization = true;
        #endregion

        #region Constructor
        public ProjectManagementTabContent()
        {
            InitializeComponent();
        }
        #endregion

        #region UserControl Overrides
        /// <summary>
        /// Initialize what depends on ProjectManager as singleton
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Save starts disabled. It is enabled only when ProjectManager raises
            // OnCanSaveProjectChanged or UnLockCreationUI runs.
            UISaveConfiguration.Enabled = false;

            // In the designer, the subscriptions, the combo population and the ProjectManager
            // reads are skipped.
            if (!DesignMode)
            {
                SymbolsSharingManager.OnError += new SymbolSharingManagerErrorHandler(SymbolsSharingManager_OnError);
                ProjectManager.OnCanSaveProjectChanged += WhenProjectManagerCanSaveProjectChanged;
                // Filling the combo sets SelectedIndex, which can fire
                // UIDisplayLanguage_SelectedIndexChanged and push the default language to the
                // editors. Assigning Checked on the next line can likewise fire CheckedChanged,
                // which writes the same value back.
                this.PopulateDisplayLanguageComboBox();
                this.UIReSelectLastFormat.Checked = ProjectManager.ReSelectLastUsedFormat;

                ToolTip ttQuit = new ToolTip();
                ttQuit.SetToolTip(this.UIQuit, "Terminates this Application");

                ToolTip ttLoad = new ToolTip();
                ttLoad.SetToolTip(this.UIOpenConfiguration, "Open a \"Project\" Configuration previously saved");

                ToolTip ttSave = new ToolTip();
                ttSave.SetToolTip(this.UISaveConfiguration, "Save current opened link Configuration to a \"project\" file");

                ToolTip ttNew = new ToolTip();
                ttNew.SetToolTip(this.UINewConfiguration, "Close current Configuration (and all openned links) and start a new empty one");
            }

            _InInitialization = false;
        }

        /// <summary>
        /// React to ProjectManager Events
        /// </summary>
        private void WhenProjectManagerCanSaveProjectChanged(object sender, System.EventArgs e)
        {
            // Reads CanSaveProject at the moment the event fires, so the button always mirrors the
            // manager's current state.
            this.UISaveConfiguration.Enabled = ProjectManager.CanSaveProject;
        }

        /// <summary>
        /// React to SymbolSharing API Events
        /// </summary>
        private void SymbolsSharingManager_OnError(ErrorCodes theError, string info)
        {
            // The error event may be raised off the UI thread. Invoke runs this handler again,
            // synchronously, on the control's thread, where it takes the else branch and appends
            // "ErrorCode : info" to the list.
            if (this.InvokeRequired)
            {
                this.Invoke(new SymbolSharingManagerErrorHandler(SymbolsSharingManager_OnError), theError, info);
            }
            else
                this.UIErrorLogInfo.Items.Add(theError.ToString() + " : " + info);
        }

        /// <summary>
        /// When disposing explicitly, releases the designer container if one exists, then lets the
        /// base class dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion UserControl Overrides

        #region Event Handlers

        private void btQuit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Creates an internal source link by passing null, then stamps its manufacturer, tool,
        /// name, a fresh GUID as applicative ID, version 1.0, an English comment and a consumed
        /// status.
        /// </summary>
        private void btNewEmpty_Click(object sender, EventArgs e)
        {
            // create a new Empty Source Link
            ISymbolsLink slk = SymbolsSharingManager.CreatesInternalSourceLink(null);

            if (String.IsNullOrEmpty(slk.Name))
                slk.Name = "Symbols " + slk.ID;
            slk.Manufacturer = "JaldeMex";
            slk.EngineeringTool = "Sample Application TortaTor";
            slk.Name = "Unnamed Link";
            slk.ApplicativeID = System.Guid.NewGuid().ToString();
            slk.ApplicativeVersion = "1.0";
            slk.Comment.AddString("Demo Version of a Publisher Link", "En");
            slk.SymbolsLinkSourceApplicativeStatus = SymbolsLinkSourceApplicativeStatus.SymbolsConsumed;
        }

        /// <summary>
        /// Hides the button panel and disables Open, Save and New. Quit stays enabled but hidden
        /// with the panel.
        /// </summary>
        private void LockCreationUI()
        {
            UIConfigurationManagement.Visible = false;
            UIOpenConfiguration.Enabled = false;
            UISaveConfiguration.Enabled = false;
            UINewConfiguration.Enabled = false;
        }

        /// <summary>
        /// Shows the panel and enables every button it locked, plus Quit, including Save regardless
        /// of CanSaveProject.
        /// </summary>
        private void UnLockCreationUI()
        {
            UIConfigurationManagement.Visible = true;
            UIQuit.Enabled = true;
            UIOpenConfiguration.Enabled = true;
            UISaveConfiguration.Enabled = true;
            UINewConfiguration.Enabled = true;
        }

        private void UIOpenConfiguration_Click(object sender, EventArgs e)
        {
            ProjectManager.SelectOpenProject();
        }

        private void UISaveConfiguration_Click(object sender, EventArgs e)
        {
            ProjectManager.SaveProject();
        }
        private void UISaveAsConfiguration_Click(object sender, EventArgs e)
        {
            ProjectManager.SaveAsProject();
        }
        private void UINewConfiguration_Click(object sender, EventArgs e)
        {
            ProjectManager.NewProject();
        }

        /// <summary>
        /// Relies on the parent form being a MainForm. With any other parent, the as cast yields
        /// null and the call throws.
        /// </summary>
        private void UINewLink_Click(object sender, EventArgs e)
        {
            (this.ParentForm as MainForm).DisplayLinkCreationTab();
        }

        /// <summary>
        /// Set ProjectManager to new Display language code
        /// </summary>
        private void UIDisplayLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 (no selection) and a null Editors list both skip the update. Example:
            // choosing the fr-FR entry stores its SSBCode as the current language and copies it to
            // each LinkEditorControler.
            if ((this.UIDisplayLanguage.SelectedIndex >= 0) && (ProjectManager.Editors != null))
            {
                ProjectManager.CurrentTargetInfoDisplayLanguage = (this.UIDisplayLanguage.SelectedItem as LanguageListEntry).SSBCode;
                foreach (LinkEditorControler aLEC in ProjectManager.Editors)
                {
                    aLEC.TargetInfoDisplayLanguage = ProjectManager.CurrentTargetInfoDisplayLanguage;
                }
            }
        }

        /// <summary>
        /// Populate combobox from the supported language codes
        /// </summary>
        private void PopulateDisplayLanguageComboBox()
        {
            //Supported language values
            string[] languageTab = new string[] {"cs-CZ","de-DE","en-GB","es-ES","fr-FR","it-IT","ja-JP","pt-BR","tr-TR","zh-CHS"};
            //Default language index in Combobox
            int defaultlanguageIndex = -1;
            int currentlistindex = 0;

            foreach (String languageEntry in languageTab)
            {
                // The entry is built from the culture's Name, so its SSBCode is compared against
                // the default entry's SSBCode. A culture string the runtime does not know makes
                // the CultureInfo constructor throw.
                LanguageListEntry theEntry = new LanguageListEntry(new System.Globalization.CultureInfo (languageEntry).Name, true);
                UIDisplayLanguage.Items.Add(theEntry);
                // If no entry matches, the index stays -1. Example: a default matching the en-GB
                // entry gives index 2.
                if (theEntry.SSBCode == ProjectManager.DefaultTargetInfoDisplayLanguageEntry.SSBCode)
                    defaultlanguageIndex = currentlistindex;
                currentlistindex++;
            }
            // Setting a real index raises SelectedIndexChanged. Setting -1 leaves the combo empty.
            UIDisplayLanguage.SelectedIndex = defaultlanguageIndex;
        }

        private void UIReSelectLastFormat_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight into ProjectManager on every toggle, including the one caused by the
            // assignment in OnLoad.
            ProjectManager.ReSelectLastUsedFormat = this.UIReSelectLastFormat.Checked;
        }
        #endregion Event Handlers

        #region Component Designer generated code
        /// <summary>
        /// Builds all children inside SuspendLayout/ResumeLayout. The log list, splitter and button
        /// panel are added to this control in that order, and WinForms docks from the last added.
        /// That puts the 317-pixel top panel first, the 3-pixel splitter under it, and lets the log
        /// list fill the rest of the 798 by 483 area.
        /// </summary>
        private void InitializeComponent()
        {
            this.UIOpenSymbolFile = new System.Windows.Forms.OpenFileDialog();
            this.UIErrorLogInfo = new SEListBox();
            this.UIQuit = new SEButton();
            this.UIOpenConfiguration = new SEButton();
            this.UISaveConfiguration = new SEButton();
            this.UINewConfiguration = new SEButton();
            this.UIConfigurationManagement = new System.Windows.Forms.Panel();
            this.UINewLink = new SEButton();
            this.UIOptionPanel = new System.Windows.Forms.Panel();
            this.UIReSelectLastFormat = new SECheckBox();
            this.seLabel1 = new SELabel();
            this.UIDisplayLanguage = new SEComboBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.UISaveAsConfiguration = new SEButton();
            this.UIConfigurationManagement.SuspendLayout();
            this.UIOptionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // UIErrorLogInfo
            // 
            this.UIErrorLogInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIErrorLogInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIErrorLogInfo.FormattingEnabled = true;
            this.UIErrorLogInfo.Location = new System.Drawing.Point(0, 0);
            this.UIErrorLogInfo.Name = "UIErrorLogInfo";
            this.UIErrorLogInfo.ReadOnly = false;
            this.UIErrorLogInfo.Size = new System.Drawing.Size(798, 483);
            this.UIErrorLogInfo.TabIndex = 27;
            // 
            // UIQuit
            // 
            this.UIQuit.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UIQuit.ButtonMeaning = SEMeans.Normal;
            this.UIQuit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIQuit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UIQuit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UIQuit.Location = new System.Drawing.Point(583, 49);
            this.UIQuit.Name = "UIQuit";
            this.UIQuit.Size = new System.Drawing.Size(178, 39);
            this.UIQuit.TabIndex = 6;
            this.UIQuit.Text = "Exit";
            this.UIQuit.UseVisualStyleBackColor = false;
            this.UIQuit.Click += new System.EventHandler(this.btQuit_Click);
            // 
            // UIOpenConfiguration
            // 
            this.UIOpenConfiguration.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UIOpenConfiguration.ButtonMeaning = SEMeans.Normal;
            this.UIOpenConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIOpenConfiguration.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UIOpenConfiguration.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UIOpenConfiguration.Location = new System.Drawing.Point(374, 94);
            this.UIOpenConfiguration.Name = "UIOpenConfiguration";
            this.UIOpenConfiguration.Size = new System.Drawing.Size(178, 39);
            this.UIOpenConfiguration.TabIndex = 6;
            this.UIOpenConfiguration.Text = "Open Configuration";
            this.UIOpenConfiguration.UseVisualStyleBackColor = false;
            this.UIOpenConfiguration.Click += new System.EventHandler(this.UIOpenConfiguration_Click);
            // 
            // UISaveConfiguration
            // 
            this.UISaveConfiguration.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UISaveConfiguration.ButtonMeaning = SEMeans.Normal;
            this.UISaveConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UISaveConfiguration.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UISaveConfiguration.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UISaveConfiguration.Location = new System.Drawing.Point(374, 139);
            this.UISaveConfiguration.Name = "UISaveConfiguration";
            this.UISaveConfiguration.Size = new System.Drawing.Size(178, 39);
            this.UISaveConfiguration.TabIndex = 6;
            this.UISaveConfiguration.Text = "Save Configuration";
            this.UISaveConfiguration.UseVisualStyleBackColor = false;
            this.UISaveConfiguration.Click += new System.EventHandler(this.UISaveConfiguration_Click);
            // 
            // UINewConfiguration
            // 
            this.UINewConfiguration.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UINewConfiguration.ButtonMeaning = SEMeans.Normal;
            this.UINewConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UINewConfiguration.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UINewConfiguration.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UINewConfiguration.Location = new System.Drawing.Point(374, 49);
            this.UINewConfiguration.Name = "UINewConfiguration";
            this.UINewConfiguration.Size = new System.Drawing.Size(178, 39);
            this.UINewConfiguration.TabIndex = 28;
            this.UINewConfiguration.Text = "New Configuration";
            this.UINewConfiguration.UseVisualStyleBackColor = false;
            this.UINewConfiguration.Click += new System.EventHandler(this.UINewConfiguration_Click);
            // 
            // UIConfigurationManagement
            // 
            this.UIConfigurationManagement.Controls.Add(this.UISaveAsConfiguration);
            this.UIConfigurationManagement.Controls.Add(this.UINewLink);
            this.UIConfigurationManagement.Controls.Add(this.UIOptionPanel);
            this.UIConfigurationManagement.Controls.Add(this.UIOpenConfiguration);
            this.UIConfigurationManagement.Controls.Add(this.UINewConfiguration);
            this.UIConfigurationManagement.Controls.Add(this.UISaveConfiguration);
            this.UIConfigurationManagement.Controls.Add(this.UIQuit);
            this.UIConfigurationManagement.Dock = System.Windows.Forms.DockStyle.Top;
            this.UIConfigurationManagement.Location = new System.Drawing.Point(0, 0);
            this.UIConfigurationManagement.Name = "UIConfigurationManagement";
            this.UIConfigurationManagement.Size = new System.Drawing.Size(798, 317);
            this.UIConfigurationManagement.TabIndex = 31;
            // 
            // UINewLink
            // 
            this.UINewLink.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UINewLink.ButtonMeaning = SEMeans.Normal;
            this.UINewLink.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UINewLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UINewLink.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UINewLink.Location = new System.Drawing.Point(583, 139);
            this.UINewLink.Name = "UINewLink";
            this.UINewLink.Size = new System.Drawing.Size(178, 39);
            this.UINewLink.TabIndex = 35;
            this.UINewLink.Text = "Add Symbols Link";
            this.UINewLink.UseVisualStyleBackColor = false;
            this.UINewLink.Click += new System.EventHandler(this.UINewLink_Click);
            // 
            // UIOptionPanel
            // 
            this.UIOptionPanel.Controls.Add(this.UIReSelectLastFormat);
            this.UIOptionPanel.Controls.Add(this.seLabel1);
            this.UIOptionPanel.Controls.Add(this.UIDisplayLanguage);
            this.UIOptionPanel.Location = new System.Drawing.Point(545, 232);
            this.UIOptionPanel.Name = "UIOptionPanel";
            this.UIOptionPanel.Size = new System.Drawing.Size(216, 79);
            this.UIOptionPanel.TabIndex = 34;
            // 
            // UIReSelectLastFormat
            // 
            this.UIReSelectLastFormat.AutoSize = true;
            this.UIReSelectLastFormat.Location = new System.Drawing.Point(3, 53);
            this.UIReSelectLastFormat.Name = "UIReSelectLastFormat";
            this.UIReSelectLastFormat.ReadOnly = false;
            this.UIReSelectLastFormat.Size = new System.Drawing.Size(165, 17);
            this.UIReSelectLastFormat.TabIndex = 34;
            this.UIReSelectLastFormat.Text = "Memorize last selected format";
            this.UIReSelectLastFormat.UseVisualStyleBackColor = true;
            this.UIReSelectLastFormat.CheckedChanged += new System.EventHandler(this.UIReSelectLastFormat_CheckedChanged);
            // 
            // seLabel1
            // 
            this.seLabel1.AutoSize = true;
            this.seLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel1.Location = new System.Drawing.Point(3, 10);
            this.seLabel1.Name = "seLabel1";
            this.seLabel1.Size = new System.Drawing.Size(197, 13);
            this.seLabel1.TabIndex = 32;
            this.seLabel1.Text = "Prefered Symbols info display language :";
            // 
            // UIDisplayLanguage
            // 
            this.UIDisplayLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UIDisplayLanguage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIDisplayLanguage.FormattingEnabled = true;
            this.UIDisplayLanguage.Location = new System.Drawing.Point(3, 26);
            this.UIDisplayLanguage.Name = "UIDisplayLanguage";
            this.UIDisplayLanguage.ReadOnly = false;
            this.UIDisplayLanguage.Size = new System.Drawing.Size(206, 21);
            this.UIDisplayLanguage.TabIndex = 33;
            this.UIDisplayLanguage.SelectedIndexChanged += new System.EventHandler(this.UIDisplayLanguage_SelectedIndexChanged);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 317);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(798, 3);
            this.splitter1.TabIndex = 32;
            this.splitter1.TabStop = false;
            // 
            // UISaveAsConfiguration
            // 
            this.UISaveAsConfiguration.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UISaveAsConfiguration.ButtonMeaning = SEMeans.Normal;
            this.UISaveAsConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UISaveAsConfiguration.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UISaveAsConfiguration.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UISaveAsConfiguration.Location = new System.Drawing.Point(374, 184);
            this.UISaveAsConfiguration.Name = "UISaveAsConfiguration";
            this.UISaveAsConfiguration.Size = new System.Drawing.Size(178, 39);
            this.UISaveAsConfiguration.TabIndex = 36;
            this.UISaveAsConfiguration.Text = "Save As Configuration";
            this.UISaveAsConfiguration.UseVisualStyleBackColor = false;
            this.UISaveAsConfiguration.Click += new System.EventHandler(this.UISaveAsConfiguration_Click);
            // 
            // ProjectManagementTabContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UIErrorLogInfo);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.UIConfigurationManagement);
            this.Name = "ProjectManagementTabContent";
            this.Size = new System.Drawing.Size(798, 483);
            this.UIConfigurationManagement.ResumeLayout(false);
            this.UIOptionPanel.ResumeLayout(false);
            this.UIOptionPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// An empty user control: its designer code only sets font-based scaling, its name and a 228 by
    /// 159 size, and Dispose follows the same container pattern as above.
    /// </summary>
    public class LinkParameters : UserControl
    {
        private System.ComponentModel.IContainer components;

        public LinkParameters()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LinkParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LinkParameters";
            this.Size = new System.Drawing.Size(228, 159);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
