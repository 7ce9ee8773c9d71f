/*
 * Builds a tree of view models that mirrors a tree of property-object models. GetObject asks
 * ContainerTypeHelper to classify each model's Type against the container, clipart and
 * compound-object type lists, then passes the model to one private builder for that kind. The
 * container and group builders call GetObject again for every child model, so nesting of any depth
 * is built depth-first. All view models from one factory share its undo/redo group, language info
 * provider and script access service.
 */
using System.Windows.Media;

namespace BRASANO.GalbeNor.ViewModels
{
	using Bellero.DomainLayer.Interface;
	using Bellero.DomainLayer.Interface.Services.Language;
	using Bellero.DomainLayer.Interface.Services.ScreenDesign;
	using Bellero.DomainLayer.Services.ScreenDesign.GraphicObject;
	using Bellero.ScriptServices.Interfaces;
	using Bellero.ScriptServices.Services;
	using Interfaces;
	using Interfaces.Models;

	using BRASANO.MiviTia.Interfaces;
	using BRASANO.MiviTia.Interfaces.Internal;
	using BRASANO.GalbeNor.Models;

	public class GraphicObjectViewModelFactory : IGraphicObjectViewModelFactory
	{
		private IScreenService dataAccessService;
		private ICompoundAccessService compoundAccessor;
		private readonly IUndoRedoGroup undoRedoGroup;
		private ILanguageInfoProvider languageInfoProvider;
		private IScriptAccessService scriptAccessService;

		public GraphicObjectViewModelFactory(IScreenService _dataAccessService, ICompoundAccessService _compoundAccessor, ILanguageService _languageService, IUndoRedoGroup undoRedoGroup)
		{
			this.dataAccessService = _dataAccessService;
			this.compoundAccessor = _compoundAccessor;
			this.undoRedoGroup = undoRedoGroup;
			// The script service is not injected; the shared ScriptAccessService instance is used
			// for every view model this factory builds.
			this.scriptAccessService = ScriptAccessService.Instance;
			// One provider wraps the language service here and is handed to every view model that
			// takes one.
			languageInfoProvider = new LanguageInfoProvider(_languageService);
			
		}

		/// <summary>
		/// Returns null for a null model; otherwise the result depends only on how model.Type is
		/// classified, and the type lists are read from the services on every call rather than
		/// cached.
		/// </summary>
		public IGraphicObjectViewModel GetObject(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			if (model == null) return null;

			IGraphicObjectViewModel vm;

			var containerTypes = scriptAccessService.ContainerTypes;
			var clipartTypes = scriptAccessService.ClipartTypes;
			var coumpoundObjectTypes = compoundAccessor.CompoundObjectTypes;

			var objectType = ContainerTypeHelper.GetObjectType(model.Type, containerTypes, coumpoundObjectTypes, clipartTypes);
			switch (objectType)
			{
				case ObjectType.Container:
					vm = this.GetContainer(model);
					break;

				case ObjectType.Group:
					vm = this.GetGroupObject(model);
					break;

				case ObjectType.GraphicObject:
					vm = this.GetGraphicObject(model);
					break;

				case ObjectType.Screen:
				// Screen, Cell, Row and StatusPage models all go to the same screen builder.
				case ObjectType.Cell:
				case ObjectType.Row:
				case ObjectType.StatusPage:
					vm = this.GetScreen(model);
					break;

				case ObjectType.Frame:
					vm = this.GetFrame(model);
					break;

				case ObjectType.Slider:
					vm = this.GetSlider(model);
					break;

				case ObjectType.CompoundObject:
					vm = GetCompoundObject(model);
					break;

				// Any kind not listed above falls back to a plain graphic object view model, the
				// same as ObjectType.GraphicObject.
				default:
					vm = this.GetGraphicObject(model);
					break;
			}

			return vm;
		}
		
		private IGraphicObjectViewModel GetCompoundObject(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			return new CompoundObjectViewModel(model, this, scriptAccessService, compoundAccessor, languageInfoProvider);
		}

		private IGraphicObjectViewModel GetContainer(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			var container = new ContainerViewModel(model, this.scriptAccessService, this, this.undoRedoGroup, this.languageInfoProvider);
			foreach (var c in model.PropertyObjects)
			{
				// create child as container or graphic object
				var child = this.GetObject(c);
				// Each child is linked three ways: Parent points back to this container, it takes
				// a visual slot in Children, and it is listed in GraphicObjectViewModels.
				child.Parent = container;
				this.AddContainerChild(container, child);

				container.GraphicObjectViewModels.Add(child);
			}
			return container;
		}

		private IGraphicObjectViewModel GetFrame(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			return new ContentDisplayViewModel(model, this, this.scriptAccessService, this.dataAccessService, this.undoRedoGroup, this.languageInfoProvider);
		}

		private IGraphicObjectViewModel GetGraphicObject(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			return new GraphicObjectViewModel(model, this.scriptAccessService, this.languageInfoProvider);
		}

		private IGraphicObjectViewModel GetGroupObject(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			var container = new GroupObjectViewModel(model, scriptAccessService, this, this.undoRedoGroup, this.languageInfoProvider);
			foreach (var c in model.PropertyObjects)
			{
				// create child as container or graphic object
				var child = this.GetObject(c);
				child.Parent = container;
				this.AddContainerChild(container, child);

				container.GraphicObjectViewModels.Add(child);
			}
			return container;
		}

		/// <summary>
		/// Inserts before the current last entry rather than appending, so whatever is last in
		/// Children stays last: with [A, B], adding C gives [A, C, B]; only an empty collection
		/// gets a plain Add.
		/// </summary>
		private void AddContainerChild(ContainerViewModel container, IGraphicObjectViewModel c)
		{
			if (container.Children.Count > 0)
				container.Children.Insert(container.Children.Count - 1, c as Visual);
			else
				container.Children.Add(c as Visual);
		}

		/// <summary>
		/// Screen-like models get a view model that cannot be moved or removed and receives neither
		/// the factory nor the script or language services, so no children are built for it here.
		/// </summary>
		private IGraphicObjectViewModel GetScreen(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			return new ScreenViewModel(model as Bellero.SharedInterfaces.Interfaces.IScreen, this.undoRedoGroup)
			{
				IsMovable = false,
				IsRemovable = false,
			};
		}

		private IGraphicObjectViewModel GetSlider(Bellero.SharedInterfaces.Interfaces.IPropertyObject model)
		{
			return new SlideContentDisplayViewModel(model, this, this.scriptAccessService, this.dataAccessService, this.undoRedoGroup, this.languageInfoProvider);
		}
	}
}
