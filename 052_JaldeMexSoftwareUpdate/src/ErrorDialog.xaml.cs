/*
 * Builds and shows modal error dialogs for integrity, download, install, validation, URL and
 * unhandled-exception failures. The constructor collapses every optional part of the window. Each
 * private property setter stores its value and, only when that value is non-empty or true, makes
 * its element visible and fills in its text. The static Show methods set these properties through
 * an object initializer, with MainWindow.Instance as owner, and then block in ShowDialog until the
 * user closes the window. The setters never collapse an element again, so a null, empty or false
 * value simply leaves that part hidden.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SesuBrick.Utilities;

namespace JaldeMex.SoftwareUpdate
{
    public partial class ErrorDialog
    {
        private string _errorDescription;
        private string _errorTitle;
        private string _footnoteText1;
        private string _footnoteText2;
        private string _footnoteText3;
        private bool _possibleSolution;
        private bool _possibleSolutions;

        /// <summary>
        /// Starts with the title, footnotes, details toggle and solution headings collapsed, so a
        /// dialog shows only what its Show method later sets.
        /// </summary>
        public ErrorDialog()
        {
            InitializeComponent();

            DialogErrorTitle.Visibility = Visibility.Collapsed;
            DialogFootnote1.Visibility = Visibility.Collapsed;
            DialogFootnote2.Visibility = Visibility.Collapsed;
            DialogFootnote3.Visibility = Visibility.Collapsed;
            ShowDetailsToggleButton.Visibility = Visibility.Collapsed;
            DialogPossibleSolution.Visibility = Visibility.Collapsed;
            DialogPossibleSolutions.Visibility = Visibility.Collapsed;

            CloseButton.Content = Properties.Resources.General_Close;
        }

        /// <summary>
        /// A non-empty value reveals the details toggle and copies the text into HiddenTextBox;
        /// each later assignment, including +=, runs the setter again and replaces that text.
        /// </summary>
        private string ErrorDescription
        {
            get
            {
                return _errorDescription;
            }
            set
            {
                _errorDescription = value;
                if (!string.IsNullOrEmpty(_errorDescription))
                {
                    ShowDetailsToggleButton.Visibility = Visibility.Visible;
                    HiddenTextBox.Text = ErrorDescription;
                }
            }
        }

        /// <summary>
        /// A null or empty title keeps the title element collapsed and its text unchanged.
        /// </summary>
        private string ErrorTitle
        {
            get
            {
                return _errorTitle;
            }
            set
            {
                _errorTitle = value;

                if (!string.IsNullOrEmpty(_errorTitle))
                {
                    DialogErrorTitle.Visibility = Visibility.Visible;
                    DialogErrorTitle.Text = ErrorTitle;
                }
            }
        }

        /// <summary>
        /// The three footnote setters work alike: a non-empty text reveals its own footnote line,
        /// and the Show methods fill them from the first one onward.
        /// </summary>
        private string FootnoteText1
        {
            get
            {
                return _footnoteText1;
            }
            set
            {
                _footnoteText1 = value;
                if (!string.IsNullOrEmpty(_footnoteText1))
                {
                    DialogFootnote1.Visibility = Visibility.Visible;
                    DialogFootnote1.Text = FootnoteText1;
                }
            }
        }

        private string FootnoteText2
        {
            get
            {
                return _footnoteText2;
            }
            set
            {
                _footnoteText2 = value;
                if (!string.IsNullOrEmpty(_footnoteText2))
                {
                    DialogFootnote2.Visibility = Visibility.Visible;
                    DialogFootnote2.Text = FootnoteText2;
                }
            }
        }

        private string FootnoteText3
        {
            get
            {
                return _footnoteText3;
            }
            set
            {
                _footnoteText3 = value;
                if (!string.IsNullOrEmpty(_footnoteText3))
                {
                    DialogFootnote3.Visibility = Visibility.Visible;
                    DialogFootnote3.Text = FootnoteText3;
                }
            }
        }

        /// <summary>
        /// PossibleSolution and PossibleSolutions pick the singular or plural heading; in the shown
        /// dialogs the singular goes with one footnote and the plural with two or three.
        /// </summary>
        private bool PossibleSolution
        {
            get
            {
                return _possibleSolution;
            }
            set
            {
                _possibleSolution = value;
                if (_possibleSolution)
                {
                    DialogPossibleSolution.Visibility = Visibility.Visible;
                    DialogPossibleSolution.Text = Properties.Resources.General_PossibleSolutionWithColon;
                }
            }
        }

        private bool PossibleSolutions
        {
            get
            {
                return _possibleSolutions;
            }
            set
            {
                _possibleSolutions = value;
                if (_possibleSolutions)
                {
                    DialogPossibleSolutions.Visibility = Visibility.Visible;
                    DialogPossibleSolutions.Text = Properties.Resources.General_PossibleSolutionsWithColon;
                }
            }
        }

        /// <summary>
        /// Erroneous dll files detected dialog
        /// </summary>
        public static void ShowDllIntegrityErrorDialog(List<string> listOfMaliciousDlls)
        {
            // The initial description ends with a line break so the DLL names appended below are
            // set off from it.
            ErrorDialog dialog = new ErrorDialog
            {
                Owner = MainWindow.Instance,
                ErrorTitle = Properties.Resources.ErrorMessage_ProblemDuringIntegrityCheckTitle,
                ErrorDescription = Properties.Resources.ErrorMessage_ProblemDuringIntegrityCheckDescription + "\r\n",
                PossibleSolutions = true,
                FootnoteText1 = Properties.Resources.ErrorMessage_ProblemDuringIntegrityCheckSolution1,
                FootnoteText2 = Properties.Resources.ErrorMessage_ProblemDuringIntegrityCheckSolution2
            };

            // display specific dll files
            foreach(string dialogString in listOfMaliciousDlls)
            {
                // Each name goes on its own line: for entries a and b the text becomes
                // description, blank line, a, b; an empty list adds nothing here.
                dialog.ErrorDescription += "\r\n" + dialogString;
            }
               
            // After a blank line, appends the root-cause heading and its explanation, so the
            // details text always ends with that explanation.
            dialog.ErrorDescription += "\r\n\r\n" + Properties.Resources.General_PossibleRootCause + "\r\n" + Properties.Resources.ErrorMessage_ProblemDuringIntegrityCheckDescription2;            

            dialog.ShowDialog();
        }

        public static void ShowDownloadErrorDialog(string errorDescription)
        {
            ErrorDialog dialog = new ErrorDialog
            {
                Owner = MainWindow.Instance,
                ErrorTitle = Properties.Resources.WarningMessage_ProblemDuringDownload,
                ErrorDescription = errorDescription,
                PossibleSolutions = true,
                FootnoteText1 = Properties.Resources.General_CheckAgainLater,
                FootnoteText2 = Properties.Resources.General_RestartSession
            };

            dialog.ShowDialog();
        }

        /// <summary>
        /// Uses the singular heading with a single footnote.
        /// </summary>
        public static void ShowInstallErrorDialog(string errorDescription)
        {
            ErrorDialog dialog = new ErrorDialog
            {
                Owner = MainWindow.Instance,
                ErrorTitle = Properties.Resources.ErrorMessage_InstallErrorDialogDescription,
                ErrorDescription = errorDescription,
                PossibleSolution = true,
                FootnoteText1 = Properties.Resources.ErrorMessage_OpenInFolderSolution
            };

            dialog.ShowDialog();
        }

        /// <summary>
        /// Sets only a title, so no details toggle, footnotes or solution heading appear and the
        /// user can only close the window.
        /// </summary>
        public static void ShowUnhandledExceptionDialog()
        {
            ErrorDialog dialog = new ErrorDialog
            {
                Owner = MainWindow.Instance,
                ErrorTitle = Properties.Resources.ErrorMessage_ApplicationStoppedWorkingTitle,
            };

            dialog.ShowDialog();
        }

        public static void ShowValidateDownloadErrorDialog(string errorDescription)
        {
            ErrorDialog dialog = new ErrorDialog
            {
                Owner = MainWindow.Instance,
                ErrorTitle = Properties.Resources.ErrorMessage_ValidateDownloadErrorDescription,
                ErrorDescription = errorDescription,
                PossibleSolutions = true,
                FootnoteText1 = Properties.Resources.ErrorMessage_OpenInFolderSolution,
                FootnoteText2 = Properties.Resources.General_CheckAgainLater,
                FootnoteText3 = Properties.Resources.General_RestartSession
            };

            dialog.ShowDialog();
        }

        public static void ShowUrlCantBeDisplayedErrorDialog(string errorDescription, string url)
        {
            string errorMessageText = Properties.Resources.ErrorMessage_UrlCantBeDisplayedErrorDescription;

            // The resource string is used as a format pattern: placeholder {0} receives the URL
            // and {1} the error description.
            string errorDescriptionWithUrl = string.Format(errorMessageText, url, errorDescription);

            ErrorDialog dialog = new ErrorDialog
            {
                Owner = MainWindow.Instance,
                ErrorTitle = Properties.Resources.ErrorMessage_UrlCantBeDisplayedErrorTitle,
                ErrorDescription = errorDescriptionWithUrl            
            };

            dialog.ShowDialog();
        }       

        /// <summary>
        /// Close ends the ShowDialog call in whichever Show method opened this window.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }        
    }
}
