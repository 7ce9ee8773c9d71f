/*
 * Asks whether to save a panel and records which of four buttons was pressed in SaveRequestResult.
 * Save and SaveAll close with DialogResult true; No and NoAll close with false. The panel number
 * is filled into the main message.
 */
using System.Globalization;
using System.Windows;
using Bellero.Infrastructure.Services;

namespace Bellero.Infrastructure.Dialogs
{
    public partial class SaveRequestDialog
    {
        public SaveRequestDialog(Window parent, int panel_Id, int original_Id)
        {
            Owner = parent;
            // Defaults to Save, so closing without pressing a button still reports Save.
            SaveRequestResult = DialogService.SaveRequestDialogReturnValue.Save;
            InitializeComponent();
            // Runs after InitializeComponent because the format string is the text loaded from
            // XAML.
            MainMsgFormat.Text = string.Format(CultureInfo.InvariantCulture, MainMsgFormat.Text, panel_Id.ToString(CultureInfo.InvariantCulture));
            // The renumber note is hidden when original_Id is -1 or equals panel_Id. For example,
            // panel 5 with original 3 shows the note filled with 3.
            if (panel_Id == original_Id || original_Id == -1)
            {
                RenumberMsg.Visibility = Visibility.Collapsed;
            }
            else
            {
                RenumberMsg.Text = string.Format(CultureInfo.InvariantCulture, RenumberMsg.Text, original_Id.ToString(CultureInfo.InvariantCulture));
                RenumberMsg.Visibility = Visibility.Visible;
            }
        }

        public DialogService.SaveRequestDialogReturnValue SaveRequestResult { get; set; }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveRequestResult = DialogService.SaveRequestDialogReturnValue.Save;
            DialogResult = true;
        }

        private void SaveAllButton_Click(object sender, RoutedEventArgs e)
        {
            SaveRequestResult = DialogService.SaveRequestDialogReturnValue.SaveAll;
            DialogResult = true;
        }

        private void NoSaveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveRequestResult = DialogService.SaveRequestDialogReturnValue.No;
            DialogResult = false;
        }

        private void NoAllButton_Click(object sender, RoutedEventArgs e)
        {
            SaveRequestResult = DialogService.SaveRequestDialogReturnValue.NoAll;
            DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Drawing.SystemIcons.Question.Dispose();
        }

    }
}
