/*
 * Defines an attached bool property. Setting it to true on a ContentControl makes that control the
 * "ProjectExplorerToolbarHostRegion" Prism region, using the region manager resolved from
 * UIServiceProvider.Instance. Setting it back to false detaches the manager.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.UI.Shared.Common;
using Prism.Regions;

namespace Bellero.Modules.Project.Views
{
    /// <summary>
    /// Handles attaching region manager to the hosting region.
    /// </summary>
    /// <seealso cref="System.Windows.DependencyObject" />
    public class RegisterRegionWithRegionManager : DependencyObject
    {
        #region [Fields]
        /// <summary>
        /// The default is false, so nothing is registered until the property is set to true.
        /// </summary>
        public static readonly DependencyProperty RegisterWithRegionManagerProperty =
            DependencyProperty.RegisterAttached("RegisterWithRegionManager", typeof(bool),
                typeof(RegisterRegionWithRegionManager),
                new FrameworkPropertyMetadata(false, OnRegisterWithRegionManagerValueChanged));
        #endregion

        #region [Properties]
        #endregion
        #region [Getters]
        /// <summary>
        /// For a non-ContentControl this returns false whatever value is stored.
        /// </summary>
        public static bool GetRegisterWithRegionManager(DependencyObject control)
        {
            var ctrl = control as ContentControl;
            return ctrl != null && (bool)ctrl.GetValue(RegisterWithRegionManagerProperty);
        }
        #endregion
        #region [Setters]
        /// <summary>
        /// A target that is not a ContentControl is silently ignored.
        /// </summary>
        public static void SetRegisterWithRegionManager(DependencyObject control, bool value)
        {
            var ctrl = control as ContentControl;
            ctrl?.SetValue(RegisterWithRegionManagerProperty, value);
        }
        #endregion
        #region [Private]
        #region [Methods]
        /// <summary>
        /// Called when setting the region manager.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnRegisterWithRegionManagerValueChanged
            (DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var container = target as ContentControl;
            if (container == null)
            {
                return;
            }
            // With no provider or no resolvable manager, the value change has no effect. The
            // property still holds its new value.
            var regionManager = UIServiceProvider.Instance?.Resolve<IRegionManager>();
            if (regionManager == null)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                RegionManager.SetRegionName(container, "ProjectExplorerToolbarHostRegion");
                RegionManager.SetRegionManager(container, regionManager);
            }
            else
            {
                // Only the manager is cleared. The region name set earlier stays on the control.
                RegionManager.SetRegionManager(container, null);
            }
        }
        #endregion
        #endregion
    }
}
