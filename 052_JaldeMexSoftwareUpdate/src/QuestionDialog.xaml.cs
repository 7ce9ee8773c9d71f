using System;
using System.Windows;

namespace JaldeMex.SoftwareUpdate {
   public partial class QuestionDialog : Window {
      #region fields

      /// <summary>
      /// Stays false unless the left button is clicked, so closing the window with the title-bar
      /// button also yields false.
      /// </summary>
      private string _questionDescription;

      private string _questionTitle;

      private string _leftButtonContent;

      private string _rightButtonContent;

      private bool   _questionDialogResult;

      #endregion

      #region constructors

      /// <summary>
      /// Constructor for creating a question window
      /// </summary>
      public QuestionDialog() {
         // Every control starts hidden. The property setters below reveal one only when given
         // non-empty text, so any part left unset, or set to null or empty, stays hidden.
         InitializeComponent();

         // ----------------------------
         // Initialize control visibility

         QuestionDialogTitle.Visibility       = Visibility.Hidden;
         QuestionDialogDescription.Visibility = Visibility.Hidden;
         QuestionDialogLeftButton.Visibility  = Visibility.Hidden;
         QuestionDialogRightButton.Visibility = Visibility.Hidden;
      }

      #endregion

      #region properties

      /// <summary>
      /// Is true if accepted; otherwise, false.
      /// </summary>
      private bool QuestionDialogResult {
         get {
            return this._questionDialogResult;
         }
         set {
            this._questionDialogResult = value;
            // Assigning DialogResult ends ShowDialog and closes the window. WPF throws
            // InvalidOperationException if the window was not opened with ShowDialog, so this
            // setter only works from the button handlers of the modal dialog.
            this.DialogResult = this.QuestionDialogResult;
         }
      }

      /// <summary>
      /// Text displayed in the description under the question window title.
      /// </summary>
      private string QuestionDescription {
         get {
            return this._questionDescription;
         }
         set {
            this._questionDescription = value;

            // Non-empty text shows the description. Assigning an empty value later neither hides
            // it again nor clears the old text.
            if (!String.IsNullOrEmpty(this._questionDescription)) {
               QuestionDialogDescription.Visibility = Visibility.Visible;
               QuestionDialogDescription.Text       = this.QuestionDescription;
            }
         }
      }

      /// <summary>
      /// Text displayed as header title of the question window.
      /// </summary>
      private string QuestionTitle {
         get {
            return this._questionTitle;
         }
         set {
            _questionTitle = value;

            if (!String.IsNullOrEmpty(this._questionTitle)) {
               QuestionDialogTitle.Visibility = Visibility.Visible;
               QuestionDialogTitle.Text       = this.QuestionTitle;
            }
         }
      }

      /// <summary>
      /// Text displayed on button with left position.
      /// </summary>
      private string LeftButtonContent {
         get {
            return this._leftButtonContent;
         }
         set {
            this._leftButtonContent = value;

            if (!String.IsNullOrEmpty(this._leftButtonContent)) {
               QuestionDialogLeftButton.Visibility = Visibility.Visible;
               QuestionDialogLeftButton.Content    = this.LeftButtonContent;
            }
         }
      }

      /// <summary>
      /// Text displayed on button with right position.
      /// </summary>
      private string RightButtonContent {
         get {
            return this._rightButtonContent;
         }
         set {
            this._rightButtonContent = value;

            if (!String.IsNullOrEmpty(this._rightButtonContent)) {
               QuestionDialogRightButton.Visibility = Visibility.Visible;
               QuestionDialogRightButton.Content    = this.RightButtonContent;
            }
         }
      }

      #endregion

      #region methods

      #region open question dialogs

      /// <summary>
      /// Creates and open question window for stopping all active downloads.
      /// </summary>
      /// <returns>The result from the window: true for accepted or false for aborted.</returns>
      public static bool ShowStopAllDownloadsQuestionDialog() {
         // The initializer runs after the constructor, so the controls are already hidden when
         // these setters reveal them. CenterOwner centres the dialog over MainWindow.Instance.
         QuestionDialog questionDialogWindow = new QuestionDialog {
                                                                     // set owner of window to MainWindow
                                                                     Owner              = MainWindow.Instance,
                                                                     // set window title
                                                                     QuestionTitle      = Properties.Resources.UpdatesTab_StopDownload,
                                                                     // set title description
                                                                     QuestionDescription = Properties.Resources.QuestionMessage_StopAllQuestion,
                                                                     // set left Button text
                                                                     LeftButtonContent  = Properties.Resources.QuestionMessage_All,
                                                                     // set right button text
                                                                     RightButtonContent = Properties.Resources.QuestionMessage_ThisOne
                                                                  };
         questionDialogWindow.ShowDialog();

         // True means stop all (left button). False means only this one, and is also returned when
         // the window is closed without choosing.
         return (questionDialogWindow.QuestionDialogResult);
      }
      
      /// <summary>
      /// Creates and opens question window for cancelling downloads.
      /// </summary>
      /// <returns>The result from the window: true for accepted or false for aborted.</returns>
      public static bool ShowCancelCurrentDownloadQuestionDialog() {
         QuestionDialog questionDialogWindow = new QuestionDialog {
                                                                     // set owner of window to MainWindow
                                                                     Owner              = MainWindow.Instance,
                                                                     // set window title
                                                                     QuestionTitle      = Properties.Resources.QuestionMessage_CancelDownload,
                                                                     // set title description
                                                                     QuestionDescription = Properties.Resources.QuestionMessage_CancelDownloadQuestion,
                                                                     // set left Button text
                                                                     LeftButtonContent  = Properties.Resources.General_Yes,
                                                                     // set right button text
                                                                     RightButtonContent = Properties.Resources.General_No
                                                                  };
         questionDialogWindow.ShowDialog();

         // True means cancel. Closing without choosing returns false, the same as No.
         return (questionDialogWindow.QuestionDialogResult);
      }

      /// <summary>
      /// Creates and open question window for deleting downloaded files.
      /// </summary>
      /// <returns>The result from the window: true for accepted or false for aborted.</returns>
      public static bool ShowKeepFilesQuestionDialog() {
         QuestionDialog questionDialogWindow = new QuestionDialog {
                                                                     // set owner of window to MainWindow
                                                                     Owner              = MainWindow.Instance,
                                                                     // set window title
                                                                     QuestionTitle      = Properties.Resources.QuestionMessage_KeepFiles,
                                                                     // set title description
                                                                     QuestionDescription = Properties.Resources.QuestionMessage_KeepFilesQuestion,
                                                                     // set left Button text
                                                                     LeftButtonContent  = Properties.Resources.General_Yes,
                                                                     // set right button text
                                                                     RightButtonContent = Properties.Resources.General_No
                                                                  };
         questionDialogWindow.ShowDialog();

         // True comes only from the left (Yes) button of the keep-files question. False comes from
         // No or from closing the window.
         return (questionDialogWindow.QuestionDialogResult);
      }

      #endregion

      #region button clicks

      /// <summary>
      /// Is called if the user clicked on the right button, sets false as result to disable the action and closes the question window.
      /// </summary>
      private void RightButton_Click(object sender, RoutedEventArgs e) {
         // Goes through the property so DialogResult is set as well, which ends ShowDialog.
         QuestionDialogResult = false;

         Close();
      }

      /// <summary>
      /// Is called if the user clicked on the left button, sets true as result to enable the action and closes the question window.
      /// </summary>
      private void LeftButton_Click(object sender, RoutedEventArgs e) {
         QuestionDialogResult = true;

         Close();
      }

      #endregion

      #endregion
   }
}
