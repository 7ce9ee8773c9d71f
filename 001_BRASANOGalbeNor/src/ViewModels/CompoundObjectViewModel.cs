/*
 * Builds a graphic view model for a compound model. On construction it asks the factory for one
 * view model per compound property object, makes itself their parent, and adds them as visual
 * children, followed by the select layer. It then turns off design paint for containers under the
 * first child. Drawing draws every child and then repaints the select layer. Hiding spreads to all
 * descendants, and layout arranges only the first child.
 */
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.GalbeNor.Interfaces.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace BRASANO.GalbeNor.ViewModels
{
	/// <summary>
	/// Graphic view model for compound objects.
	/// </summary>
	public sealed class CompoundObjectViewModel : AbstractGraphicObjectViewModel
	{
		private readonly ICompoundAccessService compoundAccessor;
		private readonly IScriptAccessService scriptAccessor;
		private readonly IGraphicObjectViewModelFactory viewModelFactory;

		/// <summary>
		/// Creates a new compound object.
		/// </summary>
		public CompoundObjectViewModel(Bellero.SharedInterfaces.Interfaces.IPropertyObject model,
			IGraphicObjectViewModelFactory factory,
			IScriptAccessService scriptService,
			ICompoundAccessService compoundService, 
			ILanguageInfoProvider _languageInfoProvider = null) :
			base(scriptService, _languageInfoProvider)
		{
			GraphicObjectViewModels = new ObservableCollection<IGraphicObjectViewModel>();
			viewModelFactory = factory;
			scriptAccessor = scriptService;
			compoundAccessor = compoundService;
			Model = model;
			// The layer is created here but added to Children only after all model children, so it
			// comes last.
			selectLayer = new ObjectSelectLayer(this);
			ActualWidth = 100;
			ActualHeight = 80;

			// Must run after Model, the factory and selectLayer are assigned, because it reads all
			// three.
			InitializeChildren();
		}

		private IObjectSelectLayer selectLayer;

		/// <inheritdoc />
		public override bool IsHidden
		{
			get => base.IsHidden;
			set
			{
				base.IsHidden = value;
				// Skip(1) leaves out this object itself, which the base setter has already
				// updated.
				this.DescendantsAndSelf().Skip(1).ForEach(x1 => { x1.IsHidden = value; });
			}
		}

		/// <summary>
		/// Gets the <see cref="ICompoundObject.Settings"/> of the model.
		/// </summary>
		public override IDictionary<string, object> Settings
		{
			get
			{
				var m = Model as ICompoundObject;
				return m?.Settings;
			}
		}

		/// <summary>
		/// Gets the type of the model.
		/// </summary>
		public string Type => Model.Type;

		/// <summary>
		/// Arranges the first child view model at its position with the given width and height.
		/// </summary>
		public override void ArrangeOverride(int width, int height, IGraphicObjectViewModel child = null)
		{
			var visualChild = GraphicObjectViewModels.FirstOrDefault();
			// Keeps the child's current x and y. Any other children and the child argument are
			// ignored.
			visualChild?.Arrange(visualChild.x, visualChild.y, width, height);
		}

		protected override void DrawOverride()
		{
			GraphicObjectViewModels.ForEach(x1 => { x1.Draw(); });

			var layerVisual = selectLayer as DrawingVisual;
			if (layerVisual == null)
			{
				return;
			}

			using (var renderContext = layerVisual.RenderOpen())
			{
				// Returning inside the using still closes the context, so the layer is left with
				// empty content while hidden or collapsed.
				if (IsHidden || IsCollapsed)
				{
					return;
				}

				var renderPen = new Pen(Brushes.Transparent, 0.0);
				// A transparent fill over the full ActualWidth × ActualHeight area gives WPF a
				// hit-testable surface while drawing nothing visible.
				renderContext.DrawRectangle(Brushes.Transparent, renderPen, new Rect(0, 0, ActualWidth, ActualHeight));
			}
		}

		private void DisableVisibleDesignPaint()
		{
			var parentObject = GraphicObjectViewModels.FirstOrDefault();
			if (parentObject == null)
			{
				return;
			}

			// Only the first child and its descendants that are containers are changed. Later
			// children keep their setting.
			parentObject.DescendantsAndSelf().Where(o => o.IsContainer).ForEach(o => { o.VisibleDesignPaint = false; });
		}

		private void InitializeChildren()
		{
			// A non-compound model gets no children, and the select layer is not added to Children
			// either.
			if (!(Model is ICompoundObject compoundModel))
			{
				return;
			}

			compoundModel.CompoundPropertyObjects.ForEach(x1 =>
			{
				var child = viewModelFactory.GetObject(x1);
				child.Parent = this;
				Children.Add(child as Visual);
				GraphicObjectViewModels.Add(child);
			});
			Children.Add(selectLayer as Visual);
			DisableVisibleDesignPaint();
		}
	}
}
