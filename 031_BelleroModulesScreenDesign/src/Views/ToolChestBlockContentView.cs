namespace Bellero.Modules.ScreenDesign.Views
{
	using Infrastructure.Interfaces.Screens;
	using BRASANO.MiviTia.Interfaces.ViewModels;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// A view that allows for a block to be displayed on a part of a screen.
	/// </summary>
	public class ToolChestBlockContentView : StackPanel, IDragDropContent
	{
		/// <summary>
		/// The data context of the view.
		/// </summary>
		private static readonly DependencyProperty ContextProperty =
			DependencyProperty.Register
			(
				"Context",
				typeof(object),
				typeof(ToolChestBlockContentView),
				new PropertyMetadata(OnContextChanged)
			);

		/// <summary>
		/// The content control most recently adopted from the view model. It is clamped to the
		/// view's size during rendering.
		/// </summary>
		private Control block;

		/// <summary>
		/// Initializes a new instance of the ToolChestBlockContentView class.
		/// </summary>
		public ToolChestBlockContentView()
		{
			this.Orientation = Orientation.Horizontal;
		}

		#region Properties
		/// <summary>
		/// Gets or sets the data context of the view.
		/// </summary>
		public object Context
		{
			get { return this.GetValue(ContextProperty); }
			set { this.SetValue(ContextProperty, value); }
		}

		/// <summary>
		/// Gets the desired height of the view.
		/// </summary>
		public double DesiredHeight
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the desired width of the view.
		/// </summary>
		public double DesiredWidth
		{
			get;
			private set;
		}

		#endregion

		/// <summary>
		/// Gets the drawing object.
		/// </summary>
		/// <returns>The object that is used when dragging the view.</returns>
		public object GetDrawingObject()
		{
			// Returns the hosted content control, or null before any context supplied one.
			if (this.Children.Count > 0)
			{
				return this.Children[0];
			}

			return null;
		}

		/// <summary>
		/// This is the call where the drawing control actually results in being shown.
		/// </summary>
		/// <param name="dc">The drawing context.</param>
		protected override void OnRender(DrawingContext dc)
		{
			if (this.Context is IToolChestContentsViewModel viewModel)
			{
				// The view takes its size from the view model on each render. The block is then
				// shrunk, never grown, to fit. For example, a 200x50 block in a 150x80 view
				// becomes 150x50.
				this.Width = viewModel.ActualWidth;
				this.Height = viewModel.ActualHeight;
				if (this.block is { })
				{
					AdjustBlockSize(block, this.Width, this.Height);
				}
			}
			base.OnRender(dc);
		}

		private static void AdjustBlockSize(Control control, double width, double height)
		{
			if (control.Width > width)
			{
				control.Width = width;
			}
			if (control.Height > height)
			{
				control.Height = height;
			}
		}

		/// <summary>
		/// Called when [context changed].
		/// </summary>
		/// <param name="d">The dependency object.</param>
		/// <param name="e">The dependency property changed event args.</param>
		private static void OnContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Content that is not a Control is ignored, and the previous block stays.
			if (d is ToolChestBlockContentView view
				&& view.Context is IToolChestContentsViewModel viewModel
				&& viewModel.Contents is Control message)
			{
				if (view.block is { })
				{
					view.Children.Remove(view.block);
				}
				view.block = message;
				message.VerticalAlignment = VerticalAlignment.Top;
				// Disabled so the preview does not react to input.
				message.IsEnabled = false;
				// The desired size is taken from the content's own size before any clamping.
				view.DesiredWidth = message.Width;
				view.DesiredHeight = message.Height;
				// Remove any previous parent of the content
				(message.Parent as ToolChestBlockContentView)?.Children?.Remove(message);
				// A WPF element can have only one logical parent. Removing it from a previous view
				// first keeps Add from throwing when the same content is shown again.
				view.Children.Add(message);
			}
		}
	}
}
