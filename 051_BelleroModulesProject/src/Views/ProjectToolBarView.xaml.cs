/*
 * Hooks the project toolbar view into Prism regions and global keyboard shortcuts. The constructor
 * adds a KeyDown handler to the main window, so shortcuts work wherever focus is inside that
 * window. If the view's resources hold a "CrossReferenceView" entry that is a DependencyObject,
 * the constructor also registers it as a region with the injected region manager. Key presses go
 * to commands on the ProjectViewModel held in DataContext. Alt+Ctrl combinations and Ctrl-only
 * combinations map to separate command sets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.Core.Annotations;
using Bellero.Modules.Project.ViewModels;
using Bellero.Shared.Helpers;
using Bellero.UI.Shared.Helpers;
using Prism.Regions;

namespace Bellero.Modules.Project.Views
{
    public partial class ProjectToolBarView
    {
        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectToolBarView" /> class.
        /// </summary>
        /// <param name="regionManager">The <see cref="IRegionManager" /> instance to be used for navigating
        /// to region views.</param>
        public ProjectToolBarView(IRegionManager regionManager)
        {
            InitializeComponent();
            // When the main window does not exist yet, no shortcut handler is attached for this
            // view.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.KeyDown += ApplicationKeyDown;
            }
            if (!Resources.Contains("CrossReferenceView"))
            {
                return;
            }

            // A resource that is not a DependencyObject cannot carry region attached properties,
            // so it is left alone.
            if (!(Resources["CrossReferenceView"] is DependencyObject region))
            {
                return;
            }

            // Both attached properties are needed for Prism to register the resource as the
            // "CrossReferenceView" region in the injected manager.
            RegionManager.SetRegionName(region, "CrossReferenceView");
            RegionManager.SetRegionManager(region, regionManager);
        }
        #endregion
        [CoverageExclude("No need for test case as this code is already tested. Only added keyboard shortcut")]
        void ApplicationKeyDown(object sender, KeyEventArgs e)
        {
            // Any other DataContext, including null, means every key press is ignored.
            var vm = DataContext as ProjectViewModel;
            if (vm == null)
                return;
            // Alt+Ctrl is tested before Ctrl-only. For example, Alt+Ctrl+S runs
            // SaveProjectAsCommand, while Ctrl+S alone reaches the second switch and runs
            // SaveProjectCommand.
            if (KeyboardHelper.IsOnlyAltControl())
            {
                switch (e.Key)
                {
                    case Key.S:
                        e.Handled = true;
                        vm.SaveProjectAsCommand.Execute(null);
                        break;
                    case Key.C:
                        e.Handled = true;
                        vm.CloseProjectCommand.Execute(null);
                        break;
                    case Key.L:
                        e.Handled = true;
                        // Only this command is null-checked. The key is marked handled even when
                        // the command is null.
                        vm.ApplicationLimitChangedCommand?.Execute(null);
                        break;
                    case Key.O:
                        e.Handled = true;
                        vm.OpenSystemProjectExplorerCommand.Execute(null);
                        break;
                    case Key.R:
                        e.Handled = true;
                        vm.SaveToRepositoryCommand.Execute(null);
                        break;
                    // P and Q leave e.Handled false, so these keys pass on to later handlers.
                    case Key.P:
                    case Key.Q:
                        // reserved keyboard shortcuts
                        break;
                    default:
                        break;
                }
            }
            else if (KeyboardHelper.IsOnlyControl())
            {
                switch (e.Key)
                {
                    case Key.N:
                        e.Handled = true;
                        vm.CreateProjectCommand.Execute(null);
                        break;
                    case Key.O:
                        e.Handled = true;
                        vm.OpenProjectCommand.Execute(null);
                        break;
                    case Key.S:
                        e.Handled = true;
                        vm.SaveProjectCommand.Execute(null);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
