/*
 * Turns a string into a frame tool-chest entry that has no context menu. When an object is added,
 * it builds a Frame model named by that string and publishes it as a request to create an object.
 * Listeners to that event receive the model.
 */
using System;
using System.Windows;

using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	public class FrameContentsViewModel : AbstractToolChestContentsViewModel
	{
		/// <summary>
		/// Contents must be a string, and a non-string value throws InvalidCastException rather
		/// than an argument exception.
		/// </summary>
		public FrameContentsViewModel(string name, object contents, ISettingsAccessService settingAccessor, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService _scriptAccessor) 
			: base(name, contents, settingAccessor, _scriptAccessor, eventAggregator)
		{
			if (modelFactory == null) {
				throw new ArgumentNullException("modelFactory");
			}
			if (eventAggregator == null) {
				throw new ArgumentNullException("eventAggregator");
			}

			if (!(contents is string)) {
				throw new InvalidCastException("contents");
			}

			this.ContextMenuVisibility = Visibility.Collapsed;
			this.AddFavoriteVisibility = Visibility.Collapsed;
			this.RemoveFavoriteVisibility = Visibility.Collapsed;

			this.ModelFactory = modelFactory;
			this.EventAggregator = eventAggregator;
		}

		/// <summary>
		/// Falls back to Name when no localized string is found under the prefixed key.
		/// </summary>
		public override string DisplayText => WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Name) ?? Name;

		private IGraphicObjectModelFactory ModelFactory { get; set; }

		public override void OnLanguageChanged()
		{
			OnPropertyChanged("DisplayText");
		}

		protected override void AddObjectCore()
		{
			// ToString returns the string the constructor checked for, and that string names the
			// Frame model.
			IPropertyObject model = this.ModelFactory.CreateModel(Contents.ToString(), ModelType.Frame);

			// オブジェクトの作成要求を送る
			EventAggregator.GetEvent<RequestToCreateObjectEvent>().Publish(model);
		}
	}
}
