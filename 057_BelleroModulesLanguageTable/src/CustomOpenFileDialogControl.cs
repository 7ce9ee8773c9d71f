/*
 * Provides the WinForms panel shown inside the language-table import dialog. Two radio buttons
 * choose between replacing existing variables and adding to them, and the choice is kept in
 * Replace. ImportLanguageFileDialog reads it through GetFileReplaceStatus after the dialog closes.
 * Captions are looked up through a localization factory resolved from the "IocContainer" resource.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using FileDialogExtenders;
using Label = System.Windows.Forms.Label;
using MessageBox = System.Windows.MessageBox;
using GroupBox = System.Windows.Forms.GroupBox;
using RadioButton = System.Windows.Forms.RadioButton;
using Microsoft.Practices.Unity;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;

namespace Bellero.Modules.LanguageTable
{
    [CoverageExcludeAttribute]

    public class CustomOpenFileDialogControl : FileDialogControlBase
    {
        private bool _replace;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private RadioButton radioBtnRepalceWithExistingVariables;
        private RadioButton radioBtnAddToExistingVariable;
        private Label lbl_UndoRedoInfo;

        public CustomOpenFileDialogControl()
        {
            InitializeComponent();
            // The designer code checks the replace button, so Replace starts as true.
            Replace = radioBtnRepalceWithExistingVariables.Checked;
        }

        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }

        public bool GetFileReplaceStatus()
        {
            return Replace;
        }

        private void radioBtnAddToExistingVariable_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both buttons when the selection moves, so only the button
            // that became checked updates the flag.
            if (radioBtnAddToExistingVariable.Checked)
            {
                Replace = false;
            }
        }

        private void radioBtnRepalceWithExistingVariables_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnRepalceWithExistingVariables.Checked)
            {
                Replace = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// If the resource is not a container, or the factory cannot be found, the null-conditional
        /// calls leave every caption null instead of throwing.
        /// </summary>
        private void InitializeComponent()
        {
            ILocalizationFactory localizationFactory = (Bellero.Infrastructure.Helpers.ResourceHelper.GetResource("IocContainer") as IUnityContainer)?.Resolve<ILocalizationFactory>();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioBtnRepalceWithExistingVariables = new System.Windows.Forms.RadioButton();
            this.radioBtnAddToExistingVariable = new System.Windows.Forms.RadioButton();
            this.lbl_UndoRedoInfo = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioBtnRepalceWithExistingVariables);
            this.groupBox1.Controls.Add(this.radioBtnAddToExistingVariable);
            this.groupBox1.Location = new System.Drawing.Point(137, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(380, 75);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            // 
            // radioBtnRepalceWithExistingVariables
            // 
            this.radioBtnRepalceWithExistingVariables.AutoSize = true;
            this.radioBtnRepalceWithExistingVariables.Checked = true;
            this.radioBtnRepalceWithExistingVariables.Location = new System.Drawing.Point(7, 50);
            this.radioBtnRepalceWithExistingVariables.Name = "radioBtnRepalceWithExistingVariables";
            this.radioBtnRepalceWithExistingVariables.Size = new System.Drawing.Size(132, 21);
            this.radioBtnRepalceWithExistingVariables.TabIndex = 1;
            this.radioBtnRepalceWithExistingVariables.TabStop = true;
            this.radioBtnRepalceWithExistingVariables.Text = localizationFactory?.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.LanguageLocalizationAssembly + "TXT_REPLACE_EXISTING");
            this.radioBtnRepalceWithExistingVariables.UseVisualStyleBackColor = true;
            this.radioBtnRepalceWithExistingVariables.CheckedChanged += new System.EventHandler(this.radioBtnRepalceWithExistingVariables_CheckedChanged);
            // 
            // radioBtnAddToExistingVariable
            // 
            this.radioBtnAddToExistingVariable.AutoSize = true;
            this.radioBtnAddToExistingVariable.Location = new System.Drawing.Point(7, 22);
            this.radioBtnAddToExistingVariable.Name = "radioBtnAddToExistingVariable";
            this.radioBtnAddToExistingVariable.Size = new System.Drawing.Size(121, 21);
            this.radioBtnAddToExistingVariable.TabIndex = 0;
            this.radioBtnAddToExistingVariable.Text = localizationFactory?.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.LanguageLocalizationAssembly + "TXT_ADDTO_EXISTING");
            this.radioBtnAddToExistingVariable.UseVisualStyleBackColor = true;
            this.radioBtnAddToExistingVariable.CheckedChanged += new System.EventHandler(this.radioBtnAddToExistingVariable_CheckedChanged);
            // 
            // lbl_UndoRedoInfo
            // 
            this.lbl_UndoRedoInfo.Location = new System.Drawing.Point(137, 84);
            this.lbl_UndoRedoInfo.Margin = new System.Windows.Forms.Padding(3);
            this.lbl_UndoRedoInfo.Name = "lbl_UndoRedoInfo";
            this.lbl_UndoRedoInfo.Size = new System.Drawing.Size(400, 34);
            this.lbl_UndoRedoInfo.TabIndex = 9;
            this.lbl_UndoRedoInfo.Text = localizationFactory?.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + "Msg_UndoRedoNotSupported");
            // 
            // CustomOpenFileDialogControl
            // 
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.lbl_UndoRedoInfo);
            this.Controls.Add(this.groupBox1);
            this.Name = "CustomOpenFileDialogControl";
            this.Size = new System.Drawing.Size(500, 122);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
