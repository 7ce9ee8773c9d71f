namespace Bellero.Modules.ScreenDesign.Views
{
	using Infrastructure.Interfaces.Screens;
	using Modules.ScreenDesign.ViewModels;
	using System;
    using System.Windows;
    using System.Windows.Controls;
	using Microsoft.Practices.Prism.Mvvm;

	/// <summary>
	/// Interaction logic for ZoomBarView.xaml
	/// </summary>
	public partial class ZoomBarView : UserControl, IView, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the ZoomBarView class.
        /// </summary>
        public ZoomBarView()
        {
            InitializeComponent();
        }

		object IView.DataContext { get => this.DataContext; set => this.DataContext = value; }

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
			// Only a ZoomBarViewModel is disposed. Any other DataContext is left as it is.
			if (disposing && this.DataContext is { })
			{
				(this.DataContext as ZoomBarViewModel)?.Dispose();
			}
		}
		#endregion

		private void ZoomBarPredefinedValues_Click(object sender, RoutedEventArgs e)
		{
			// Nothing happens if no context menu is set. The menu opens below the whole zoom bar,
			// not below the button.
			if (this.ContextMenu is { })
			{
				this.ContextMenu.IsEnabled = true;
				this.ContextMenu.PlacementTarget = this;
				this.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
				this.ContextMenu.IsOpen = true;
			}
		}
	}
}
