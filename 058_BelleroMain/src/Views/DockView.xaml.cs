using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.Core;
using Bellero.Core.AttachedProperty;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Main.ViewModels;
using Bellero.TextScriptAgent.Control;
using Bellero.ThemesShared.Controls;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using UserControl = System.Windows.Controls.UserControl;

namespace Bellero.Main.Views
{
	/// <summary>
	/// Interaction logic for DockView.xaml.
	/// </summary>
	public partial class DockView : UserControl
    {
        #region Dependency properties

        public DockingManager DockingManager
        {
            get { return (DockingManager)GetValue(DockingManagerProperty); }
            set { SetValue(DockingManagerProperty, value); }
        }

        public static readonly DependencyProperty DockingManagerProperty = DependencyProperty.Register(nameof(DockingManager), typeof(DockingManager), typeof(DockView), new PropertyMetadata(default(DockingManager)));

        #endregion

        #region Constructor

        public DockView()
        {
            InitializeComponent();

            // Exposes the XAML-named docking manager through a dependency property so outside code
            // such as the shell's layout save and load can reach it.
            DockingManager = _dockingManager;

            var dependencyPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(DockingManager.AutoHideWindowProperty, DockingManager.GetType());
            // AutoHideWindow is replaced over the manager's lifetime, so its changes are watched
            // rather than read once.
            dependencyPropertyDescriptor.AddValueChanged(DockingManager, OnAutoHideWindowChanged);

            WebViewOverlappingController.SetOverlappingWindowHost(DockingManager.AutoHideWindow);
        }

        #endregion

        #region Methods

        static DockView()
        {
            // Class handlers are registered once per type in the static constructor and apply to
            // every document and anchorable control in the app.
            EventManager.RegisterClassHandler(typeof(LayoutDocumentControl), PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPreviewMouseDown));
            EventManager.RegisterClassHandler(typeof(LayoutAnchorableControl), PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPreviewMouseDown));
            EventManager.RegisterClassHandler(typeof(LayoutDocumentControl), PreviewDropEvent, new DragEventHandler(OnPreviewDrop));
        }

        private static async void OnPreviewDrop(object sender, DragEventArgs e)
        {
            await ActivateViewAsync(sender, e);
        }

        private static async void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            await ActivateViewAsync(sender, e);
        }

        private static async Task ActivateViewAsync(object sender, RoutedEventArgs e)
        {
            var model = GetModel(sender);
            // Only panes whose content is a ViewInfo take part in activation.
            if (!(model?.Content is ViewInfo viewInfo))
            {
                return;
            }

            if (!model.IsActive)
            {
                // Title-bar clicks on an inactive anchorable are left to AvalonDock so auto-hidden
                // content still shows.
                if (!IsClickedOnAnchorControlTitle(sender, e))
                {
                    await ActivateAsync(model, viewInfo).ConfigureAwait(true);
                }
            }
            else
            {
                // An already active pane is re-activated only when its editable view model is not
                // the current editor, keeping the editor in sync with the focused pane.
                if (viewInfo.ViewModel is IEditable editableViewModel &&
                    !ReferenceEquals(AppContextProvider.CurrentEditor, editableViewModel))
                {
                    await ActivateAsync(model, viewInfo).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Checks if the mouse click occurrs on the auto-hidden anchor control (either pinned or floating).
        /// Normally when you click on the tap (document) the content will be shown according to anchor control's title clicked event,
        /// but on the condition there is something wrong with timing(duration between click and window width change), the content will be invisible (only pinned mode works).
        /// This will occurr mostly if you click on the title bar of the floating window.
        /// </summary>
        private static bool IsClickedOnAnchorControlTitle(object sender, RoutedEventArgs e)
        {
            if (sender is LayoutAnchorableControl)
            {
                var anchorablePaneTitle = (e?.OriginalSource as DependencyObject)?.GetVisualParent<AnchorablePaneTitle>();
                return anchorablePaneTitle != null;
            }

            return false;
        }

        private static async Task ActivateAsync(LayoutContent model, ViewInfo viewInfo)
        {
            // Does nothing when the pane is not attached to a manager whose DataContext is a
            // DockViewModel.
            var viewModel = model.Root?.Manager?.DataContext as DockViewModel;
            if (viewModel != null)
            {
                await viewModel.SetActive(viewInfo.StoreInfo, viewInfo.ViewModel, true).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// In the case of auto-hide function,
        /// when AutoHideWindow is changed for the second time, WebView won't be overlapped as intended.
        /// This is due to library's inner hook is unhooked from the previous AutoHideWindow.
        /// </summary>
        private void OnAutoHideWindowChanged(object sender, System.EventArgs e)
        {
            // Re-registers the host on every change, so the overlap keeps working after the window
            // has been replaced.
            WebViewOverlappingController.SetOverlappingWindowHost(DockingManager.AutoHideWindow);
        }

        #endregion
    }
}
