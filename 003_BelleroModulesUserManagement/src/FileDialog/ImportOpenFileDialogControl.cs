/*
 * Adds a panel to the open-file dialog that shows a single localized message label.
 */
namespace Bellero.Modules.UserManagement.FileDialog
{
    #region

    using System.Windows.Forms;

    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    using FileDialogExtenders;

    using Microsoft.Practices.Unity;

    #endregion

    [CoverageExcludeAttribute]
    public class ImportOpenFileDialogControl : FileDialogControlBase
    {
        private System.ComponentModel.IContainer components;

        private Label lbl_UndoRedoInfo;

        public ImportOpenFileDialogControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Designer components are disposed only when called from Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The container and factory lookups are null-conditional, so if either is missing the
        /// label is still built, just without text.
        /// </summary>
        private void InitializeComponent()
        {
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            var localizationFactory = container?.Resolve<ILocalizationFactory>();
            this.lbl_UndoRedoInfo = new Label();
            this.SuspendLayout();

            // lbl_UndoRedoInfo
            // 
            this.lbl_UndoRedoInfo.Location = new System.Drawing.Point(137, 7);
            this.lbl_UndoRedoInfo.Margin = new System.Windows.Forms.Padding(3);
            this.lbl_UndoRedoInfo.Name = "lbl_UndoRedoInfo";
            this.lbl_UndoRedoInfo.Size = new System.Drawing.Size(380, 34);
            this.lbl_UndoRedoInfo.TabIndex = 10;
            this.lbl_UndoRedoInfo.Text = localizationFactory?.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + "Msg_UndoRedoNotSupported");

            // 
            // ImportOpenFileDialogControl
            // 
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_UndoRedoInfo);
            this.Name = "ImportOpenFileDialogControl";
            this.Size = new System.Drawing.Size(450, 44);
            this.ResumeLayout(false);
        }
    }
}
