/*
 * Adds zoom gestures and size syncing to the system architecture view when its data context is a
 * TargetViewModel. Ctrl with plus or minus steps the topology scale by 0.05 within bounds, Ctrl+0
 * fits the topology to the screen, and Ctrl with the mouse wheel scales by 0.05 per notch. Size
 * changes report the scroll viewer's size to the topology view model, and a data-context change
 * hands the storage grid's selected ranges to the view model. Every handler does nothing when the
 * data context is not a TargetViewModel.
 */
namespace Bellero.Modules.SystemArchitecture.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.PropertyInspector;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.Shared.Extensions;

    using Domain.Core.Common;

    /// <summary>
    /// Interaction logic for SystemArchitectureView.xaml
    /// </summary>
    public partial class SystemArchitectureView : Bellero.Core.Controls.StoreSpecificView
    {
        public SystemArchitectureView()
        {
            this.InitializeComponent();
            this.SizeChanged += this.SystemArchitectureView_SizeChanged;
            this.PreviewMouseWheel += this.SystemArchitectureView_MouseWheel;
            this.KeyDown += this.SystemArchitectureView_KeyDown;
        }

        private void SystemArchitectureView_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses without Ctrl, or with another data context, are ignored. This handler
            // never marks the key event as handled.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || !(this.DataContext is TargetViewModel targetViewModel))
            {
                return;
            }

            ApplyZoomFromKeyBoard(e, targetViewModel);
        }

        private static void ApplyZoomFromKeyBoard(KeyEventArgs e, TargetViewModel targetViewModel)
        {
            var currentZoom = targetViewModel.TopologyViewModel.SelectedScaleValue;

            switch (e.Key)
            {
                case Key.D0:
                case Key.NumPad0:
                    targetViewModel.TopologyViewModel.PerformFitToScreen();
                    break;

                case Key.Add:
                case Key.OemPlus:
                    // The bound is checked before stepping, so the scale can pass it by up to one
                    // step: 3.99 becomes 4.04.
                    if (currentZoom < 4)
                    {
                        targetViewModel.TopologyViewModel.SelectedScaleValue += 0.05;
                    }

                    break;
                case Key.Subtract:
                case Key.OemMinus:
                    // Same pattern at the lower end: 0.12 becomes 0.07.
                    if (currentZoom > 0.1)
                    {
                        targetViewModel.TopologyViewModel.SelectedScaleValue -= 0.05;
                    }

                    break;
            }
        }

        private void SystemArchitectureView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta == 0 || !Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || !(this.DataContext is TargetViewModel targetViewModel))
            {
                return;
            }

            // A standard notch has Delta 120, which gives 120 / 120 / 20 = 0.05, the same step as
            // the keys. Unlike the keyboard path, no bounds are applied here.
            targetViewModel.TopologyViewModel.SelectedScaleValue += (e.Delta / 120.0) / 20.0;

            // Marking the preview event as handled stops the following MouseWheel event, so the
            // view does not also scroll.
            e.Handled = true;
        }

        private void SystemArchitectureView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.DataContext is TargetViewModel targetViewModel)
            {
                // Reports the scroll viewer's actual size, not the view's own size.
                targetViewModel.TopologyViewModel.SetActualSize(this.ScrollViewer.ActualWidth, this.ScrollViewer.ActualHeight);
            }
        }

        private void FrameworkElement_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext is TargetViewModel targetViewModel)
            {
                // Runs on each data-context change and links the new TargetViewModel to the
                // storage grid's current SelectedRanges.
                targetViewModel.SelectedStorageRange = this.StorageGrid.SelectedRanges;
            }
        }
    }
}
