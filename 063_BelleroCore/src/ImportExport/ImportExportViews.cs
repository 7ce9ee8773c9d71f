/*
 * Builds the shared content of the import and export dialogs in code: a label, a path box with a
 * browse button, and two delimiter radio buttons. Their bindings name members of
 * FileTransferDialogViewModelBase and resolve against whatever DataContext holds. The radio
 * buttons are not bound. Checking one writes its delimiter to the view model, and a DataContext
 * change sets both buttons from the view model's Delimiter. The two subclasses differ only in the
 * localization key of the path label.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Bellero.Core.Localization;

namespace Bellero.Core.ImportExport
{
    /// <summary>
    /// The content of the import and export dialogs: the path with its browse button, and the delimiter (comma or tab).
    /// </summary>
    public abstract class FileTransferDialogView : UserControl
    {
        /// <summary>
        /// pathLabelKey is looked up in the main localization module, so a key it does not hold is
        /// shown as the key itself.
        /// </summary>
        protected FileTransferDialogView(string pathLabelKey)
        {
            var panel = new StackPanel { Margin = new Thickness(12), MinWidth = 360 };
            panel.Children.Add(new TextBlock { Text = Text(pathLabelKey) });

            var pathRow = new DockPanel { Margin = new Thickness(0, 2, 0, 8) };
            var browse = new Button { Content = "...", MinWidth = 28, Margin = new Thickness(4, 0, 0, 0) };
            browse.SetBinding(Button.CommandProperty, new Binding(nameof(FileTransferDialogViewModelBase.BrowseCommand)));
            // The browse button is docked right and added before the text box, so the text box, as
            // the DockPanel's last child, fills the remaining width.
            DockPanel.SetDock(browse, Dock.Right);
            pathRow.Children.Add(browse);
            var path = new TextBox();
            // PropertyChanged writes every keystroke to Path, not only when the box loses focus.
            path.SetBinding(TextBox.TextProperty, new Binding(nameof(FileTransferDialogViewModelBase.Path)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            pathRow.Children.Add(path);
            panel.Children.Add(pathRow);

            panel.Children.Add(new TextBlock { Text = Text("DLG_IMPORT_EXPORT_TEXT_DELIMITER") });
            var comma = new RadioButton { Content = Text("DLG_IMPORT_EXPORT_COMMA"), GroupName = "Delimiter" };
            // Only the comma choice can be disabled by the view model; the tab choice is always
            // enabled.
            comma.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(FileTransferDialogViewModelBase.IsCommaDelimiterSupported)));
            // Checked also fires when the DataContext handler below sets IsChecked, which writes
            // that same delimiter back to the view model.
            comma.Checked += (_, _) => SetDelimiter(FileTransferDialogViewModelBase.Comma);
            var tab = new RadioButton { Content = Text("DLG_IMPORT_EXPORT_TAB"), GroupName = "Delimiter" };
            tab.Checked += (_, _) => SetDelimiter(FileTransferDialogViewModelBase.Tab);
            panel.Children.Add(comma);
            panel.Children.Add(tab);
            DataContextChanged += (_, _) =>
            {
                // A null or other DataContext, or any Delimiter other than Comma, gives false. For
                // example, a view model with Delimiter null gets the tab button checked, and its
                // Checked handler then sets Delimiter to Tab.
                var isComma = (DataContext as FileTransferDialogViewModelBase)?.Delimiter == FileTransferDialogViewModelBase.Comma;
                comma.IsChecked = isComma;
                tab.IsChecked = !isComma;
            };

            Content = panel;
        }

        /// <summary>
        /// Does nothing while the DataContext is not a FileTransferDialogViewModelBase.
        /// </summary>
        private void SetDelimiter(string delimiter)
        {
            if (DataContext is FileTransferDialogViewModelBase viewModel)
            {
                viewModel.Delimiter = delimiter;
            }
        }

        private static string Text(string key) => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", key);
    }

    public class ExportDialog : FileTransferDialogView
    {
        public ExportDialog()
            : base("DLG_IMPORT_EXPORT_TEXT_DESTINATION")
        {
        }
    }

    public class ImportDialog : FileTransferDialogView
    {
        public ImportDialog()
            : base("DLG_IMPORT_EXPORT_TEXT_SOURCE")
        {
        }
    }
}
