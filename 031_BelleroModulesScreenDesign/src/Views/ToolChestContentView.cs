namespace Bellero.Modules.ScreenDesign.Views
{
	using Infrastructure.Interfaces.Screens;
	using BRASANO.MiviTia.Interfaces.ViewModels;
	using System.Windows;
	using System.Windows.Media;
	using System.ComponentModel;

	/// <summary>
	/// A base class for views that need to be shown in the ToolChest
	/// </summary>
	public class ToolChestContentView : FrameworkElement
	{
		/// <summary>
		/// The data context of the view.
		/// </summary>
		private static readonly DependencyProperty ContextProperty =
			DependencyProperty.Register
			(
				"Context",
				typeof(object),
				typeof(ToolChestContentView),
				new PropertyMetadata(OnContextChanged)
			);

		/// <summary>
		/// This is the call where the drawing control actually results in being shown.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			// Init and Draw run on every render, and the size is then taken from the view model.
			if (this.Context is IToolChestContentsViewModel viewModel)
			{
				viewModel.Init();
				viewModel.Draw(drawingContext);
				this.Width = viewModel.ActualWidth;
				this.Height = viewModel.ActualHeight;
			}

			base.OnRender(drawingContext);
		}

		#region Public Properties
		/// <summary>
		/// Gets or sets the data context for the view.
		/// </summary>
		public object Context
		{
			get { return this.GetValue(ContextProperty); }
			set { this.SetValue(ContextProperty, value); }
		}
		#endregion

		/// <summary>
		/// Called when [context changed].
		/// </summary>
		/// <param name="d">The dependency object.</param>
		/// <param name="e">The dependency property changed event args.</param>
		private static void OnContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only the new context is subscribed. A previous context keeps its handler, so it can
			// still invalidate this view.
			if (d is ToolChestContentView view && view.Context is { })
			{
				// Add to the Property Changed handler.
				if (view.Context is INotifyPropertyChanged viewModel)
				{
					viewModel.PropertyChanged += new PropertyChangedEventHandler(view.context_PropertyChanged);
				}
			}
		}

		private void context_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change on the view model triggers a redraw.
			this.InvalidateVisual();
		}
	}
}
