/*
 * Supplies the extra panel of an open dialog: two radio buttons choose whether imported variables
 * replace existing ones or are added to them, and a label shows an undo/redo notice. Texts come
 * from a localization factory resolved from the IoC container resource; if either is missing, the
 * null-conditional calls leave the texts null. Replace tracks the checked button and starts true.
 */
using System;
using System.Windows.Forms;

using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using FileDialogExtenders;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables
{
    [CoverageExcludeAttribute("It has Win32 dll")]
    public class ImportOpenFileDialogControl : FileDialogControlBase
    {
        private bool _replace;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioBtnRepalceWithExistingVariables;
        private System.Windows.Forms.RadioButton radioBtnAddToExistingVariable;
        private System.Windows.Forms.Label lbl_UndoRedoInfo;

        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }
        public ImportOpenFileDialogControl()
        {
            InitializeComponent();
            // Checked is set to true in InitializeComponent before the handler is attached, so no
            // event fires and the state must be read here.
            Replace = radioBtnRepalceWithExistingVariables.Checked;
        }
        public bool GetFileReplaceStatus()
        {
            return Replace;
        }

        /// <summary>
        /// Each toggle raises CheckedChanged on both buttons; only the one becoming checked updates
        /// Replace, and the other's event is ignored.
        /// </summary>
        private void radioBtnAddToExistingVariable_CheckedChanged(object sender, EventArgs e)
        {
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            var localizationFactory = unityContainer?.Resolve<ILocalizationFactory>();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioBtnRepalceWithExistingVariables = new System.Windows.Forms.RadioButton();
            this.radioBtnAddToExistingVariable = new System.Windows.Forms.RadioButton();
            this.lbl_UndoRedoInfo = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // groupBox1
            this.groupBox1.Controls.Add(this.radioBtnRepalceWithExistingVariables);
            this.groupBox1.Controls.Add(this.radioBtnAddToExistingVariable);
            this.groupBox1.Location = new System.Drawing.Point(137, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(380, 75);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = localizationFactory?.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "BTN_WHEN_IMPORTING_LABEL");
            // radioBtnRepalceWithExistingVariables
            this.radioBtnRepalceWithExistingVariables.AutoSize = true;
            this.radioBtnRepalceWithExistingVariables.Checked = true;
            this.radioBtnRepalceWithExistingVariables.Location = new System.Drawing.Point(7, 50);
            this.radioBtnRepalceWithExistingVariables.Name = "radioBtnRepalceWithExistingVariables";
            this.radioBtnRepalceWithExistingVariables.Size = new System.Drawing.Size(221, 21);
            this.radioBtnRepalceWithExistingVariables.TabIndex = 1;
            this.radioBtnRepalceWithExistingVariables.TabStop = true;
            this.radioBtnRepalceWithExistingVariables.Text = localizationFactory?.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "IMPORTVARIABLE_RADIOBTN_TEXT");
            this.radioBtnRepalceWithExistingVariables.UseVisualStyleBackColor = true;
            this.radioBtnRepalceWithExistingVariables.CheckedChanged += new System.EventHandler(this.radioBtnRepalceWithExistingVariables_CheckedChanged);
            // radioBtnAddToExistingVariable
            this.radioBtnAddToExistingVariable.AutoSize = true;
            this.radioBtnAddToExistingVariable.Location = new System.Drawing.Point(7, 22);
            this.radioBtnAddToExistingVariable.Name = "radioBtnAddToExistingVariable";
            this.radioBtnAddToExistingVariable.Size = new System.Drawing.Size(182, 21);
            this.radioBtnAddToExistingVariable.TabIndex = 0;
            this.radioBtnAddToExistingVariable.Text = localizationFactory?.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "ADD_TO_EXISTING_VARIABLES");
            this.radioBtnAddToExistingVariable.UseVisualStyleBackColor = true;
            this.radioBtnAddToExistingVariable.CheckedChanged += new System.EventHandler(this.radioBtnAddToExistingVariable_CheckedChanged);
            // lbl_UndoRedoInfo
            this.lbl_UndoRedoInfo.Location = new System.Drawing.Point(137, 84);
            this.lbl_UndoRedoInfo.Margin = new System.Windows.Forms.Padding(3);
            this.lbl_UndoRedoInfo.Name = "lbl_UndoRedoInfo";
            this.lbl_UndoRedoInfo.Size = new System.Drawing.Size(400, 34);
            this.lbl_UndoRedoInfo.TabIndex = 9;
            this.lbl_UndoRedoInfo.Text = localizationFactory?.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + "Msg_UndoRedoNotSupported");
            // ImportOpenFileDialogControl
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lbl_UndoRedoInfo);
            this.Name = "ImportOpenFileDialogControl";
            this.Size = new System.Drawing.Size(500, 122);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
