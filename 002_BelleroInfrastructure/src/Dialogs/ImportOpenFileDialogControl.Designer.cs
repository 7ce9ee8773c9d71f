using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using static Bellero.Infrastructure.Constants.Localization;

namespace Bellero.Infrastructure.Dialogs
{
    partial class ImportOpenFileDialogControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            var localizationFactory = container?.Resolve<ILocalizationFactory>();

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
            this.groupBox1.Text = localizationFactory?.GetLocalizedValue<string>(VariableLocalizationAssembly + "BTN_WHEN_IMPORTING_LABEL");
            // 
            // radioBtnRepalceWithExistingVariables
            // 
            this.radioBtnRepalceWithExistingVariables.AutoSize = true;
            this.radioBtnRepalceWithExistingVariables.Checked = true;
            this.radioBtnRepalceWithExistingVariables.Location = new System.Drawing.Point(7, 50);
            this.radioBtnRepalceWithExistingVariables.Name = "radioBtnRepalceWithExistingVariables";
            this.radioBtnRepalceWithExistingVariables.Size = new System.Drawing.Size(210, 20);
            this.radioBtnRepalceWithExistingVariables.TabIndex = 1;
            this.radioBtnRepalceWithExistingVariables.TabStop = true;
            this.radioBtnRepalceWithExistingVariables.Text = localizationFactory?.GetLocalizedValue<string>(VariableLocalizationAssembly + "IMPORTVARIABLE_RADIOBTN_TEXT");
            this.radioBtnRepalceWithExistingVariables.UseVisualStyleBackColor = true;
            this.radioBtnRepalceWithExistingVariables.CheckedChanged += new System.EventHandler(this.radioBtnRepalceWithExistingVariables_CheckedChanged);
            // 
            // radioBtnAddToExistingVariable
            // 
            this.radioBtnAddToExistingVariable.AutoSize = true;
            this.radioBtnAddToExistingVariable.Location = new System.Drawing.Point(7, 22);
            this.radioBtnAddToExistingVariable.Name = "radioBtnAddToExistingVariable";
            this.radioBtnAddToExistingVariable.Size = new System.Drawing.Size(14, 13);
            this.radioBtnAddToExistingVariable.TabIndex = 0;
            this.radioBtnAddToExistingVariable.Text = localizationFactory?.GetLocalizedValue<string>(VariableLocalizationAssembly + "ADD_TO_EXISTING_VARIABLES");
            this.radioBtnAddToExistingVariable.UseVisualStyleBackColor = true;
            this.radioBtnAddToExistingVariable.CheckedChanged += new System.EventHandler(this.radioBtnAddToExistingVariable_CheckedChanged);
            // 
            // lbl_UndoRedoInfo
            // 
            this.lbl_UndoRedoInfo.Location = new System.Drawing.Point(137, 84);
            this.lbl_UndoRedoInfo.Name = "lbl_UndoRedoInfo";
            this.lbl_UndoRedoInfo.Size = new System.Drawing.Size(400, 38);
            this.lbl_UndoRedoInfo.TabIndex = 8;
            this.lbl_UndoRedoInfo.Text = localizationFactory?.GetLocalizedValue<string>(PropertyInspectorLocalizationAssembly + "Msg_UndoRedoNotSupported");
            // 
            // ImportOpenFileDialogControl
            // 
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.lbl_UndoRedoInfo);
            this.Controls.Add(this.groupBox1);
            this.Name = "ImportOpenFileDialogControl";
            this.Size = new System.Drawing.Size(500, 122);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioBtnRepalceWithExistingVariables;
        private System.Windows.Forms.RadioButton radioBtnAddToExistingVariable;
        private System.Windows.Forms.Label lbl_UndoRedoInfo;
    }
}
