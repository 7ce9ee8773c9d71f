/*
 * Provides a toolbox entry for a container object. The constructor requires a factory, an
 * aggregator and contents that are an IPropertyObject. It hides all menu items, creates a
 * Container model under Name and sets up the behavior script. The script comes from the
 * BelleroScript override, which builds a "Layout" script path from the model's type. Adding
 * creates a new Container model named by the contents' Type and publishes it through
 * RequestToCreateObjectEvent.
 */
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Interfaces;
using Bellero.Modules.ScreenDesign.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows;
using BRASANO.MiviTia.Interfaces.ViewModels;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Defines;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	/// <summary>
	/// コンテナーを格納するViewModel
	/// </summary>
	public class ContainerContentsViewModel : AbstractToolChestContentsViewModel
	{
		/// <summary>
		/// コンテナーを格納するViewModelクラス
		/// </summary>
		/// <exception cref="System.ArgumentNullException">modelFactoryがnull,eventAggregatorがnull</exception>
		/// <exception cref="System.InvalidCastException">contentsがIPropertyObjectでない</exception>
		/// <param name="name">オブジェクト名</param>
		/// <param name="contents">オブジェクト</param>
		/// <param name="modelFactory">XAMLオブジェクトのファクトリ</param>
		/// <param name="eventAggregator">プリズムのイベント集約サービス</param>
		/// <param name="settingAccessor">設定アクセスサービス</param>
		/// <param name="_scriptAccessor">スクリプトアクセスサービス</param>
		public ContainerContentsViewModel(string name, object contents, ISettingsAccessService settingAccessor, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService _scriptAccessor)
			: base (name, contents, settingAccessor, _scriptAccessor, eventAggregator)
		{
			if (modelFactory == null)
			{
				throw new ArgumentNullException("modelFactory");
			}
			if (eventAggregator == null)
			{
				throw new ArgumentNullException("eventAggregator");
			}
			// The `is` test is false for null as well, so null contents raise InvalidCastException
			// here rather than ArgumentNullException.
			if (!(contents is IPropertyObject))
			{
				throw new InvalidCastException("contents");
			}

			ContextMenuVisibility = System.Windows.Visibility.Collapsed;
			AddFavoriteVisibility = System.Windows.Visibility.Collapsed;
			RemoveFavoriteVisibility = System.Windows.Visibility.Collapsed;

			ModelFactory = modelFactory;
			EventAggregator = eventAggregator;
			// The model must be assigned before SetBelleroBehaviorScript, because the
			// BelleroScript getter reads model.Type.
			model = ModelFactory.CreateModel(Name,ModelType.Container);
            SetBelleroBehaviorScript();
        }

		/// <summary>
		/// タイトル
		/// </summary>
		public override string DisplayText
		{
			get {
				// Falls back to the raw Name when the localized lookup returns null.
				return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Name) ?? Name;
			}
		}

		private IGraphicObjectModelFactory ModelFactory { get; set; }

        protected override Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable BelleroScript
        {
            get
            {
                // The path is built from the model's Type plus "Layout" on every read, with
                // nothing cached. A null path means no script, so the getter returns null without
                // asking the ScriptAccessor.
                var belleroBehaviorScriptFilePath = Bellero.DomainLayer.Helpers.ScriptFilePathHelper.GetBelleroScriptFilePath(model.Type, new string[] { "Layout" });
                if (belleroBehaviorScriptFilePath == null)
                {
                    return null;
                }

                var scriptTable = this.ScriptAccessor.Get(belleroBehaviorScriptFilePath, false);
                return scriptTable;
            }
        }

        /// <summary>
        /// 表示言語変更通知時の処理
        /// </summary>
        public override void OnLanguageChanged()
		{
			OnPropertyChanged(nameof(DisplayText));
		}

		/// <summary>
		/// オブジェクト追加処理
		/// </summary>
		override protected void AddObjectCore()
		{
			// The new model is named by the contents' Type, not by Name as in the constructor.
			// When Contents is not an IPropertyObject, nothing is created or published.
			IPropertyObject container = Contents as IPropertyObject;
			if (container != null)
			{
				IPropertyObject model = ModelFactory.CreateModel(container.Type,ModelType.Container);
				EventAggregator.GetEvent<RequestToCreateObjectEvent>().Publish(model);
			}
		}
	}
}
