namespace Bellero.Modules.ScreenDesign.Views
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using Infrastructure.Interfaces.Screens;
	using Modules.ScreenDesign.ViewModels;
	using Modules.ScreenDesign.ViewModels.Dialogs;
	using Microsoft.Practices.Prism.Mvvm;

	/// <summary>
	/// Interaction logic for ScreenToolBarView.xaml
	/// </summary>
	public partial class ScreenToolBarView : UserControl, IView, IDisposable
	{
		/// <summary>
		/// Defines the ruler visible dependency property
		/// </summary>
		public static readonly DependencyProperty RulerVisibleProperty = DependencyProperty.Register("RulerVisible", typeof(bool), typeof(ScreenToolBarView), new FrameworkPropertyMetadata(true));

		/// <summary>
		/// Initializes a new instance of the ScreenToolBarView class.
		/// </summary>
		public ScreenToolBarView()
		{
			this.InitializeComponent();
			this.DataContextChanged += this.ScreenToolBarView_DataContextChanged;

			// The zoom bar gets its own view model at construction. The first toolbar view model
			// that arrives through DataContext then adopts it.
			this.SetZoombar();
		}

		/// <summary>
		/// implement for IView
		/// </summary>
		object IView.DataContext
		{
			get
			{
				return DataContext;
			}
			set
			{
				DataContext = value;
			}
		}

		/// <summary>
		/// Intercept the data context changing to pass down the zoombar viewmodel
		/// </summary>
		/// <param name="sender">Event Sender</param>
		/// <param name="e">Event arguments</param>
		private void ScreenToolBarView_DataContextChanged(object sender,
			DependencyPropertyChangedEventArgs e)
		{
			// After the first toolbar view model is wired up, the handler detaches itself. Later
			// DataContext changes therefore do not reassign the zoom bar view model.
			if (this.DataContext is IScreenToolBarViewModel viewModel)
			{
				viewModel.ZoomBarViewModel = this.ZoomBar.DataContext as IZoomBarViewModel;

				// Unsubscirbe from the event
				this.DataContextChanged -= this.ScreenToolBarView_DataContextChanged;
			}
		}

		#region IDisposable
		/// <inheritdoc />
		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// This code added to correctly implement the disposable pattern.
		/// </summary>
		/// <param name="disposing">Is it disposing from managed resource</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Free managed resources.
				this.parentZoomBar.Children.Remove(this.ZoomBar); 
				// The zoom bar is removed from the grid first, then disposed, which also disposes
				// its view model.
				this.ZoomBar?.Dispose();
			}
		}
		#endregion

		/// <summary>
		/// Change Ruler visibility on the drawing control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void BtnToolbarRuler_Click(object sender, RoutedEventArgs e)
		{
			// Only toggle buttons carry a checked state. A null IsChecked counts as hidden.
			if (!(sender is ToggleButton btn))
			{
				return;
			}

			((ScreenToolBarViewModel)this.DataContext).RulerVisible = btn.IsChecked ?? false;
		}

		/// <summary>
		/// Set the zoombar ViewModel
		/// </summary>
		private void SetZoombar()
		{
			Func<ZoomBarViewModel> makeZoomBarViewModel = () => new ZoomBarViewModel();
			this.ZoomBar.DataContext = makeZoomBarViewModel();
		}

		/// <summary>
		/// Show the clicked button's context menu
		/// </summary>
		/// <param name="sender">clicked button</param>
		private void ShowPopUp(object sender)
		{
			// Buttons without a context menu are ignored. The menu is anchored below the button
			// that was clicked.
			if (sender is Button { ContextMenu: { } menu } button)
			{
				menu.IsEnabled = true;
				menu.PlacementTarget = button;
				menu.Placement = PlacementMode.Bottom;
				menu.IsOpen = true;
			}
		}

		/// <summary>
		/// When the shortcut key (Enter) on a focused button was pressed, show the context menu.
		/// </summary>
		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter opens the menu, giving keyboard users the same result as a left click.
			if (e.Key == Key.Return)
			{
				ShowPopUp(sender);
			}
		}

		/// <summary>
		/// Opens the context menu when the button is left-clicked
		/// </summary>
		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			ShowPopUp(sender);
		}
	}
}
