/*
 * Code-behind for a device picker that hands its tree to the DeviceSelectorViewModel once the tree
 * has loaded.
 */
using Bellero.Modules.Variables.ViewModels.Symbol;
using System.Windows;
using System.Windows.Controls;
using SE.Swf.CommonControls.Tree;

namespace Bellero.Modules.Variables.Views
{
    public partial class DeviceSelector : UserControl
    {
        public DeviceSelector() => InitializeComponent();

        /// <summary>
        /// The DataContext must be a DeviceSelectorViewModel, or the cast throws.
        /// </summary>
        private void Tree_OnLoaded(object sender, RoutedEventArgs e) => ((DeviceSelectorViewModel)DataContext).OnTreeLoadedExecute(((DeviceSelector)sender).Tree);
    }
}
