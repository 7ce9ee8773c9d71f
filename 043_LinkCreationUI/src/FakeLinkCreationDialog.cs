/*
 * Builds one link factory for output with link objects, limited to file links, and drives it from
 * the form's controls. The format buttons pass a code string to SelectLinkFormat, and the file
 * picker puts the chosen path in the text box and in the factory's connection identifier. The
 * factory's ready-to-access-symbols event turns the Creates button on or off; the button starts
 * disabled. Cancel detaches the handlers, disposes the factory and clears the field before
 * closing.
 */
using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

    namespace LinkCreationUI
    {
        /// <summary>
      /// Description résumée de FakeLinkCreationDialog.
      /// </summary>
        public partial class FakeLinkCreationDialog : System.Windows.Forms.Form
      {
            /// <summary>
            /// The handlers below read this field directly, so it must hold a factory whenever the
            /// buttons can be clicked.
            /// </summary>
            LinkFactory   TheLinkFactory;

            public FakeLinkCreationDialog()
            {
                //
                // Requis pour la prise en charge du Concepteur Windows Forms
                //
                InitializeComponent();

                // This runs after InitializeComponent, so UICreates exists before any factory
                // event can reach the handler that enables it. The bool result is ignored.
                CreatesInstanceOfLinkfactory();
            }

            #region End Of Dialog
            private void UICancel_Click(object sender, EventArgs e)
            {
                CancelInstanceOfLinkfactory();
                Close();
            }
            #endregion

            #region File selection
            private void UISelectFile_Click(object sender, EventArgs e)
            {
                var dlg = new OpenFileDialog();
                // Only an OK result changes anything. Cancelling the picker leaves both the text
                // box and the connection identifier as they were.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    UIFileName.Text    = dlg.FileName;
                    TheLinkFactory.Connection.IdentifierName = dlg.FileName;
                }
            }
            #endregion

            #region Formats selection
            private void UIRockwellL5K_Click(object sender, EventArgs e)
            {
               // The format is chosen by code string only. The factory keeps which format is
               // selected.
               TheLinkFactory.SelectLinkFormat("EM060");
            }
            private void UIUnityProXVM_Click(object sender, EventArgs e)
            {
               TheLinkFactory.SelectLinkFormat("ES010_1");
            }
            #endregion
            #region TheLinkFactory instance management
            private bool CreatesInstanceOfLinkfactory()
            {
                // An existing factory is first detached and disposed, so at most one factory has
                // this form's handlers attached.
                if (TheLinkFactory != null)
                    CancelInstanceOfLinkfactory();
               TheLinkFactory = SymbolsSharingManager.GetNewLinkFactory( SymbolsFormatAccess.Output,
                                                                         FormatVisibility.WithLinkObject );
                // On a null factory this returns false before any property is set or handler
                // attached.
                if (TheLinkFactory == null) return false;
                TheLinkFactory.ForFileLinkOnly = true;

                if (TheLinkFactory == null) 
                    return false;

                TheLinkFactory.OnSelectedFormatChanged         += OnTheLinkFactorySelectedFormatChanged;
                TheLinkFactory.OnSupportedFormatsChanged       += OnTheLinkFactorySupportedFormatsChanged;
                TheLinkFactory.OnReadyToAccessSymbolsChanged   += OnTheLinkFactoryReadyToAccessSymbolsChanged;
                return true;
            }
            private void CancelInstanceOfLinkfactory()
            {
                TheLinkFactory.OnSelectedFormatChanged         -= OnTheLinkFactorySelectedFormatChanged;
                TheLinkFactory.OnSupportedFormatsChanged       -= OnTheLinkFactorySupportedFormatsChanged;
                TheLinkFactory.OnReadyToAccessSymbolsChanged   -= OnTheLinkFactoryReadyToAccessSymbolsChanged;
                TheLinkFactory.Dispose();
                TheLinkFactory = null;
            }
            #endregion

            #region Events from the Link Factory
            void OnTheLinkFactorySupportedFormatsChanged(object Obj, ISymbolsLink LinkInfo)
            {
                // EMPTY !
            }

            void OnTheLinkFactoryReadyToAccessSymbolsChanged(object Obj, ISymbolsLink LinkInfo)
            {
                // This reads the flag from the field, not from LinkInfo, and it is the only place
                // that changes whether Creates can be clicked.
                UICreates.Enabled = TheLinkFactory.ReadyToAccessSymbols;
            }

            private void OnTheLinkFactorySelectedFormatChanged(object Obj, ISymbolsLink LinkInfo)
            {
                // EMPTY !
            }
            #endregion

            #region Creation of a link
            private void UICreates_Click(object sender, EventArgs e)
            {
                // Both arguments are null and any result is ignored.
                TheLinkFactory.CreatesTheLink(null,null);
            }
            #endregion
        }

    }
