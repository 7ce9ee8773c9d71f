/*
 * Builds the password dialog's content in code from a PasswordViewModel each time the DataContext
 * changes. The view model's flags decide which password boxes, hint box and check boxes appear.
 * Password boxes push their SecurePassword into the view model on every change. The hint, the
 * check boxes and the error text are bound. PasswordViewModelFactory pairs a new view with a new
 * view model built from the options.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Core.Password
{
    /// <summary>
    /// The password dialog's content: the boxes its view model asks for (current password, new password twice, hint),
    /// the choice to go on without a password, and the message of a failed check. Password boxes hand their text to
    /// the view model as they change, since WPF does not bind them.
    /// </summary>
    public class PasswordView : UserControl
    {
        /// <summary>
        /// The one panel is reused: Build clears it first, so a new DataContext replaces the
        /// content instead of adding to it.
        /// </summary>
        private readonly StackPanel _panel = new StackPanel { Margin = new Thickness(12), MinWidth = 320 };

        public PasswordView()
        {
            Content = _panel;
            // A null DataContext, or one that is not a PasswordViewModel, leaves the panel empty.
            DataContextChanged += (_, _) => Build(DataContext as PasswordViewModel);
        }

        private void Build(PasswordViewModel viewModel)
        {
            _panel.Children.Clear();
            if (viewModel == null)
            {
                return;
            }

            if (viewModel.AsksCurrentPassword)
            {
                // Change shows the "current password" label; Verify, Disable and File show the
                // plain "enter password" label.
                AddPasswordBox(viewModel.AsksNewPassword ? "TBL_CURRENT_PASSWORD" : "TBL_ENTER_PASSWORD", box => viewModel.CurrentPassword = box.SecurePassword);
            }

            if (viewModel.AsksNewPassword)
            {
                // AsksNewPassword is true for Create, Enable, DownloadOnly, SaveOrTransfer and
                // Change, so these get the new and confirm boxes.
                AddPasswordBox("TBL_ENTER_NEW_PASSWORD", box => viewModel.NewPassword = box.SecurePassword);
                AddPasswordBox("TBL_CONFIRM_NEW_PASSWORD", box => viewModel.ConfirmPassword = box.SecurePassword);
            }

            if (viewModel.ShowHint)
            {
                AddLabel("TBL_HINT_WITH_OPTIONAL");
                // The hint is editable only when a new password is asked. ShowHint is always true
                // then, and otherwise only when the options ask for it, in which case the box is
                // read-only.
                var hint = new TextBox { IsReadOnly = !viewModel.AsksNewPassword, Margin = new Thickness(0, 0, 0, 8) };
                hint.SetBinding(TextBox.TextProperty, new Binding(nameof(PasswordViewModel.PasswordHint)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                _panel.Children.Add(hint);
            }

            if (viewModel.OffersToGoOnWithout)
            {
                // SaveOrTransfer gets the save text, and DownloadOnly the transfer text.
                AddCheckBox(viewModel.DialogType == PasswordDialogType.SaveOrTransfer ? "TBL_USER_AGREED_SAVE_WITHOUTPASSWORD" : "TBL_USER_AGREED_TRANSFER_WITHOUTPASSWORD", nameof(PasswordViewModel.ExecuteWithoutPassword));
                AddCheckBox("TBL_DONT_SHOW", nameof(PasswordViewModel.DoNotShowAgain));
            }

            // Added last for every dialog kind; it is empty while ErrorMessage is null and opens
            // with the options' ErrorMessage.
            var error = new TextBlock { Foreground = Brushes.Red, TextWrapping = TextWrapping.Wrap };
            error.SetBinding(TextBlock.TextProperty, new Binding(nameof(PasswordViewModel.ErrorMessage)));
            _panel.Children.Add(error);
        }

        private void AddLabel(string key) => _panel.Children.Add(new TextBlock { Text = PasswordViewModel.LocalizedText(key), Margin = new Thickness(0, 0, 0, 2) });

        private void AddPasswordBox(string labelKey, System.Action<PasswordBox> onChanged)
        {
            AddLabel(labelKey);
            var box = new PasswordBox { Margin = new Thickness(0, 0, 0, 8) };
            // The closure captures its own box, so each box writes only the view model property it
            // was given.
            box.PasswordChanged += (_, _) => onChanged(box);
            _panel.Children.Add(box);
        }

        private void AddCheckBox(string key, string path)
        {
            var checkBox = new CheckBox { Content = PasswordViewModel.LocalizedText(key), Margin = new Thickness(0, 0, 0, 8) };
            // IsChecked binds two-way by default, so ticking the box sets the named view model
            // property.
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(path));
            _panel.Children.Add(checkBox);
        }
    }

    /// <summary>Gives the password dialog its view and view model for the kind of dialog asked.</summary>
    public static class PasswordViewModelFactory
    {
        /// <summary>
        /// Every dialog kind gets the same view; Build picks the content from the view model.
        /// </summary>
        public static FrameworkElement GetView(PasswordDialogType dialogType) => new PasswordView();

        /// <summary>
        /// The PasswordViewModel constructor throws ArgumentNullException when the options are
        /// null.
        /// </summary>
        public static Bellero.Core.ApplicationServices.DialogViewModelBase GetViewModel(PasswordDialogOptions passwordDialogOptions, UI.Shared.Common.IUIServiceProvider uiServiceProvider) =>
            new PasswordViewModel(passwordDialogOptions);
    }
}
