using System;
using System.Windows;
using WPFLocalizeExtension.Extensions;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	/// <summary>
	/// Gets the contents of a slider toolchest item.
	/// </summary>
	public class SliderContentsViewModel : AbstractToolChestContentsViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SliderContentsViewModel"/> class.
		/// </summary>
		/// <param name="name">The custom toolchest name.</param>
		/// <param name="contents">The custom toolchest contents.</param>
		/// <param name="settingAccessor">The setting acccessor.</param>
		/// <param name="modelFactory">The model factory.</param>
		/// <param name="eventAggregator">The PubSub service.</param>
		public SliderContentsViewModel(string name, object contents, ISettingsAccessService settingAccessor, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService _scriptAccessor)
			: base(name, contents, settingAccessor, _scriptAccessor, eventAggregator)
		{
			if (modelFactory == null)
			{
				throw new ArgumentNullException("modelFactory");
			}

			if (eventAggregator == null)
			{
				throw new ArgumentNullException("eventAggregator");
			}

			// Contents must be a string because AddObjectCore passes Contents.ToString() as the
			// model key.
			if (!(contents is string))
			{
				throw new InvalidCastException("contents");
			}

			// Slider entries hide the context menu and both favorite items.
			ContextMenuVisibility = Visibility.Collapsed;
			AddFavoriteVisibility = Visibility.Collapsed;
			RemoveFavoriteVisibility = Visibility.Collapsed;
			ModelFactory = modelFactory;
			EventAggregator = eventAggregator;
		}

		/// <summary>
		/// Gets the display text that shown in custom toolchest contents.
		/// </summary>
		public override string DisplayText
		{
			get
			{
				return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Name) ?? Name;
			}
		}

		private IGraphicObjectModelFactory ModelFactory
		{
			get;
			set;
		}

		public override void OnLanguageChanged()
		{
			OnPropertyChanged("DisplayText");
		}

		/// <summary>
		/// Publishes event to create a new object, draggable object, based on the content of this view-model instance.
		/// </summary>
		protected override void AddObjectCore()
		{
			// Always creates a slider model regardless of the key; a null Contents would throw
			// here.
			IPropertyObject newObject = ModelFactory.CreateModel(Contents.ToString(), ModelType.Slider);
			EventAggregator.GetEvent<Bellero.Infrastructure.Events.RequestToCreateObjectEvent>().Publish(newObject);
		}
	}
}
