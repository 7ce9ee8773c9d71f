/*
 * Toolbar view that ties its view model's mediator registration to the view's own lifetime,
 * registering when loaded and unregistering when unloaded.
 */
using Bellero.Modules.AlarmManagement.ViewModels.Editors;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.AlarmManagement.Views.Editors
{
    /// <summary>
    /// AlarmToolBarView.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmToolBarView : UserControl
    {
        public AlarmToolBarView()
        {
            InitializeComponent();
            // Because both events are wired in the constructor, a view that is loaded and unloaded
            // repeatedly registers and unregisters each time.
            Loaded += new RoutedEventHandler(AlarmToolBarViewLoaded);
            Unloaded += new RoutedEventHandler(AlarmToolBarViewUnloaded);
        }

        private void AlarmToolBarViewUnloaded(object sender, RoutedEventArgs e)
        {
            // The type check makes both handlers do nothing when the DataContext is not an
            // AlarmToolBarViewModel.
            if (DataContext is AlarmToolBarViewModel vm)
            {
                vm.UnRegisterMediator();
            }
        }

        private void AlarmToolBarViewLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is AlarmToolBarViewModel vm)
            {
                vm.RegisterMediator();
            }
        }
    }
}
