/*
 * Turns another tool-chest entry, held in Origin, into a favorite entry that draws and initializes
 * itself through named functions in its behavior script. On construction it builds a base-element
 * model from the entry's name with the supplied factory, and it shows a context menu that offers
 * only removal. Selecting the entry and adding an object are both passed on to Origin. Removing
 * the favorite refreshes Origin's AddedFavorite value. Disposing the entry clears the Origin
 * reference.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.Practices.Prism.PubSubEvents;

using BRASANO.MiviTia.Interfaces.ViewModels;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Models;
using Localization = Bellero.Infrastructure.Constants.Localization;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	public class FavoriteContentsViewModel : AbstractToolChestContentsViewModel
	{

		/// <summary>
		/// Origin must not be null. ModelFactory has to be assigned before CreateModel is called,
		/// so moving the factory line below the model line would fail.
		/// </summary>
		public FavoriteContentsViewModel(string name, object contents, string _theme, ISettingsAccessService settingAccessor, IToolChestContentsViewModel origin, IScriptAccessService _scriptAccessor, IGraphicObjectModelFactory _modelFactory, IEventAggregator eventAggregator)
			: base(name, contents, settingAccessor, _scriptAccessor, eventAggregator)
		{
			if (origin == null) {
				throw new ArgumentNullException("orign");
			}

			this.theme = _theme;
			this.ModelFactory = _modelFactory;

			this.ContextMenuVisibility = Visibility.Visible;
			this.AddFavoriteVisibility = Visibility.Collapsed;
			this.RemoveFavoriteVisibility = Visibility.Visible;
			this.Origin = origin;

			this.model = this.ModelFactory.CreateModel(Name, ModelType.BaseElement);

			SetBelleroBehaviorScript();
		}

		/// <summary>
		/// The lookup key is the localization assembly prefix joined to Name, and Name itself is
		/// shown when no localized value exists.
		/// </summary>
		public override string DisplayText => WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Name) ?? Name;

		public IToolChestContentsViewModel Origin { get; set; }

		private IGraphicObjectModelFactory ModelFactory { get; set; }

		private string theme;

		public override void Draw(System.Windows.Media.DrawingContext dc)
		{
			// Without a "View" script function nothing is drawn, and ActualWidth and ActualHeight
			// keep their earlier values.
			if (!Script.ContainsKey("View")) {
				return;
			}

			// The 100 by 50 defaults are used as they stand when Settings is null; otherwise they
			// go to GetDesiredSize with the DesiredWidth and DesiredHeight keys.
			var width = 100;
			var height = 50;

			var settings = this.Settings;

			if (settings != null)
			{
				width = GetDesiredSize(settings, width, "DesiredWidth");
				height = GetDesiredSize(settings, height, "DesiredHeight");
			}

			this.ActualWidth = width;
			this.ActualHeight = height;

			// BRASANOGraphic のオブジェクトモデルを一括で呼び出す
			var gr = new GraphicRenderer(new Graphic2D(dc), null);

			Script.Invoke("View", this, gr);
		}

		public override void Init()
		{
			// The "Init" script function is optional, and without it initialization does nothing.
			if (!Script.ContainsKey("Init")) return;

			Script.Invoke("Init", this);
		}

		public override void OnLanguageChanged()
		{
			OnPropertyChanged("DisplayText");
		}

		public override void RemoveFavorite()
		{
			base.RemoveFavorite();
			if (Origin != null) {
				// AddedFavorite is recomputed only after the base removal has run, so Origin sees
				// the state after removal.
				Origin.AddedFavorite = Origin.GetAddedFavorite();
			}
		}

		public override void Select()
		{
			// The favorite has no selection state of its own, so it copies IsSelected from Origin
			// after selecting it and then raises the change.
			this.Origin.Select();

			this.IsSelected = Origin.IsSelected;
			this.OnPropertyChanged(() => this.IsSelected);
		}
		public override void Update()
		{
			// An empty property name tells WPF bindings that every property has changed.
			this.OnPropertyChanged(string.Empty);
		}

		protected override void AddObjectCore()
		{
			// Adding from a favorite adds the origin entry's object, not one built from this
			// entry's model.
			this.Origin.AddObject();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// Disposing this entry drops its reference to Origin without disposing it.
			if (disposing) {
				this.Origin = null;
			}
		}
	}
}
