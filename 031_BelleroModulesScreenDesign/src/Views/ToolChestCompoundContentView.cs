namespace Bellero.Modules.ScreenDesign.Views
{
	using BRASANO.MiviTia.Interfaces.ViewModels;
	using System;
	using System.Windows.Media;

	/// <summary>
	/// A view that allows for a compound to be displayed on a part of a screen.
	/// </summary>
	public sealed class ToolChestCompoundContentView : ToolChestContentView
	{
		/// <summary>
		/// The child visuals
		/// </summary>
		private VisualCollection children;

		/// <summary>
		/// Initializes a new instance of the ToolChestCompoundContentView class.
		/// </summary>
		public ToolChestCompoundContentView()
		{
			// The collection is owned by this element, so added visuals become its visual
			// children.
			this.children = new VisualCollection(this);
		}

		/// <summary>
		/// Gets the number of child visuals.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return this.children.Count; }
		}

		#region Protected Methods
		/// <summary>
		/// Gets the visual at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the visual.</param>
		/// <returns>The visual.</returns>
		protected override Visual GetVisualChild(int index)
		{
			if (index < 0 || index >= this.children.Count)
			{
				throw new ArgumentOutOfRangeException("index", "GetVisualChild of HostContainerCore");
			}

			return this.children[index];
		}

		/// <summary>
		/// Called to render the displayable object.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			// Arrange runs before GetVisual on every render.
			if (this.Context is ICompoundObjectContentsViewModel viewModel)
			{
				viewModel.Arrange();
				Visual visual = viewModel.GetVisual();

				// The view model may return the same visual on each render. The Contains check
				// keeps it from being added twice, which would throw.
				if (visual is { } && !this.children.Contains(visual))
				{
					this.children.Clear();
					this.children.Add(visual);
				}
			}

			base.OnRender(drawingContext);
		}
		#endregion
	}
}
