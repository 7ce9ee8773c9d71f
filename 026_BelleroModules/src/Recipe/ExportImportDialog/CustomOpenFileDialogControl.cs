/*
 * Adds a panel to a Windows Forms file dialog that lets the user choose between adding to existing
 * variables or replacing them, and exposes that choice as Replace. InitializeComponent resolves a
 * localization factory from the IoC container resource and uses it to label both radio buttons and
 * an information label. The replace button starts checked, so the constructor copies that state
 * into Replace. After that, the two CheckedChanged handlers keep Replace in step with whichever
 * button is checked. GetFileReplaceStatus returns the current value.
 */
using System.Windows.Forms;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Recipe.ExportImportDialog
{
    [CoverageExclude]
    public class CustomOpenFileDialogControl : FileDialogExtenders.FileDialogControlBase
    {
        #region Local Variables

        private bool _replace;
        private ILocalizationFactory localizationFactory;

        #endregion Local Variables

        #region Constructor

        [CoverageExclude]
        public CustomOpenFileDialogControl()
        {
            InitializeComponent();
            // InitializeComponent sets the replace button to checked before its CheckedChanged
            // handler is attached, so no handler runs for that first state; this line copies it
            // across, giving Replace = true on a fresh control.
            Replace = radioBtnRepalceWithExistingVariables.Checked;
        }

        #endregion Constructor

        #region Properties

        [CoverageExclude]
        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }

        #endregion Properties

        #region Methods

        [CoverageExclude]
        public bool GetFileReplaceStatus()
        {
            return Replace;
        }

        [CoverageExclude]
        private void radioBtnAddToExistingVariable_CheckedChanged(object sender, System.EventArgs e)
        {
            // Switching buttons raises CheckedChanged on both of them. Acting only when this
            // button becomes checked stops the other button's unchecked event from overwriting
            // Replace.
            if (radioBtnAddToExistingVariable.Checked)
            {
                Replace = false;
            }
        }

        [CoverageExclude]
        private void radioBtnRepalceWithExistingVariables_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioBtnRepalceWithExistingVariables.Checked)
            {
                // Together with the add handler, this keeps Replace true exactly while the replace
                // button is the checked one.
                Replace = true;
            }
        }

        #endregion Methods
        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose
        #region Components

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioBtnRepalceWithExistingVariables;
        private System.Windows.Forms.RadioButton radioBtnAddToExistingVariable;
        private Label lbl_UndoRedoInfo;

        private void InitializeComponent()
        {
            var container = ResourceHelper.GetResource("IocContainer") as Microsoft.Practices.Unity.IUnityContainer;
            localizationFactory = container?.Resolve<ILocalizationFactory>();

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
            this.radioBtnRepalceWithExistingVariables.Size = new System.Drawing.Size(211, 21);
            this.radioBtnRepalceWithExistingVariables.TabIndex = 1;
            this.radioBtnRepalceWithExistingVariables.TabStop = true;
            this.radioBtnRepalceWithExistingVariables.Text = localizationFactory.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "RECIPE_IMPORT_MSG_REPLACE");
            this.radioBtnRepalceWithExistingVariables.UseVisualStyleBackColor = true;
            this.radioBtnRepalceWithExistingVariables.CheckedChanged += new System.EventHandler(this.radioBtnRepalceWithExistingVariables_CheckedChanged);
            //
            // radioBtnAddToExistingVariable
            //
            this.radioBtnAddToExistingVariable.AutoSize = true;
            this.radioBtnAddToExistingVariable.Location = new System.Drawing.Point(7, 22);
            this.radioBtnAddToExistingVariable.Name = "radioBtnAddToExistingVariable";
            this.radioBtnAddToExistingVariable.Size = new System.Drawing.Size(176, 21);
            this.radioBtnAddToExistingVariable.TabIndex = 0;
            this.radioBtnAddToExistingVariable.Text = localizationFactory.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "RECIPE_IMPORT_MSG_ADD");
            this.radioBtnAddToExistingVariable.UseVisualStyleBackColor = true;
            this.radioBtnAddToExistingVariable.CheckedChanged += new System.EventHandler(this.radioBtnAddToExistingVariable_CheckedChanged);
            //
            // lbl_UndoRedoInfo
            //
            this.lbl_UndoRedoInfo.Location = new System.Drawing.Point(137, 88);
            this.lbl_UndoRedoInfo.Margin = new System.Windows.Forms.Padding(3);
            this.lbl_UndoRedoInfo.Name = "lbl_UndoRedoInfo";
            this.lbl_UndoRedoInfo.Size = new System.Drawing.Size(328, 34);
            this.lbl_UndoRedoInfo.TabIndex = 10;
            this.lbl_UndoRedoInfo.Text = localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + "Msg_UndoRedoNotSupported");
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
        }

        #endregion Components
    }
}
