/*
 * Routes double-clicks on tool chest entries to the active view model's item double-click command,
 * passing the data of the clicked tree item.
 */
using System.Windows.Controls;
using Bellero.Modules.ScreenDesign.ViewModels;
using System.Windows.Input;
using Bellero.Core.Controls;
using Bellero.ThemesShared.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for ToolChestView.xaml
    /// </summary>
    public partial class ToolChestView : UserControl
    {
        public ToolChestView()
        {
            InitializeComponent();
        }

        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = GetItem(e);
            if (item != null)
            {
                // The DataContext must be a ToolChestHostViewModel; the cast throws for anything
                // else.
                var toolChestHostViewModel = (ToolChestHostViewModel) DataContext;
                toolChestHostViewModel.ActiveViewModel.ItemDoubleClickCommand.Execute(item);
            }
        }

        private static object GetItem(MouseButtonEventArgs e)
        {
            var d = e.OriginalSource as System.Windows.DependencyObject;
            // Clicks outside a TreeViewItem, or on one with no DataContext, run no command.
            var item = d?.GetVisualParent<TreeViewItem>();
            return item?.DataContext;
        }
    }
}
