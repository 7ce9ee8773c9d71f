/*
 * Provides a toolbox entry for a compound graphic object. The constructor checks its arguments,
 * creates a Compound model under the entry's Name, keeps the content as an IGraphicObjectViewModel
 * and then sets up the behavior script, which relies on that model. Arrange sizes both this entry
 * and the wrapped graphic from the compound model's desired-size settings, then lays out only the
 * graphic's first child. Draw and GetVisual delegate to the wrapped graphic. Each add publishes a
 * newly created Compound model through RequestToCreateObjectEvent.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WPFLocalizeExtension.Extensions;
using Bellero.ScriptServices.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	/// <summary>
	/// 複合オブジェクトのコンテンツの基底ビューモデルクラス
	/// </summary>
	public class CompoundObjectContentsViewModel : AbstractToolChestContentsViewModel, ICompoundObjectContentsViewModel
	{
		/// <summary>
		/// 複合オブジェクトのコンテンツの基底ビューモデルクラス
		/// </summary>
		/// <exception cref="System.ArgumentNullException">modelFactoryがnull,eventAggregatorがnull,contentがnull</exception>
		public CompoundObjectContentsViewModel(string name, object content, ISettingsAccessService settingAccessor, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService _scriptAccessor)
			: base(name, name, settingAccessor, _scriptAccessor, eventAggregator)
		{
			// The arguments are checked in the order factory, aggregator, content, so when several
			// are null, the exception names the first of them.
			if (modelFactory == null)
			{
				throw new ArgumentNullException("modelFactory");
			}
			if (eventAggregator == null)
			{
				throw new ArgumentNullException("eventAggregator");
			}
			if (content == null)
			{
				throw new ArgumentNullException("content");
			}

			// Compound entries show the context menu with add-favorite, and hide remove-favorite.
			ContextMenuVisibility = System.Windows.Visibility.Visible;
			AddFavoriteVisibility = Visibility.Visible;
			RemoveFavoriteVisibility = Visibility.Collapsed;

			ModelFactory = modelFactory;
			EventAggregator = eventAggregator;
			
			// Created before SetBelleroBehaviorScript below, which depends on the model being
			// set.
			this.model = ModelFactory.CreateModel(Name, ModelType.Compound);
			// The `as` cast leaves Contents null when the content is not an
			// IGraphicObjectViewModel, even though it passed the null check. Arrange and Draw then
			// return early, and GetVisual returns null.
			Contents = content as IGraphicObjectViewModel;            

            SetBelleroBehaviorScript();
        }

		/// <summary>
		/// タイトル
		/// </summary>
		public override string DisplayText
		{
			get
			{
				// Falls back to the raw Name when the localized lookup returns null.
				return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Name) ?? Name;
			}
		}

		private IGraphicObjectModelFactory ModelFactory { get; set; }

		/// <summary>
		/// 配置処理を行う
		/// </summary>
		public void Arrange()
		{
			if (this.Contents == null)
			{
				return;
			}

			var m_graphicObject = Contents as IGraphicObjectViewModel;

			if (m_graphicObject == null)
			{
				return;
			}

			// These defaults of 100 by 50 apply when the wrapped model is not an ICompoundObject
			// or has no Settings; otherwise each default is passed into GetDesiredSize along with
			// its settings key.
			var m_width = 100;
			var m_height = 50;
			var m_compoundObject = m_graphicObject.Model as ICompoundObject;

			//サイズ取得
			if (m_compoundObject != null && m_compoundObject.Settings != null)
			{
				//希望幅 
				m_width = this.GetDesiredSize(m_compoundObject.Settings, m_width, "DesiredWidth");
				//希望高さ
				m_height = this.GetDesiredSize(m_compoundObject.Settings, m_height, "DesiredHeight");
			}

			//サイズ変更
			this.ActualWidth = m_width;
			// The entry and the wrapped graphic get the same size; for example, with no settings,
			// both become 100 by 50.
			this.ActualHeight = m_height;
			m_graphicObject.ActualWidth = m_width;
			m_graphicObject.ActualHeight = m_height;

			//配置処理を呼び出す
			//子オブジェクトのレイアウトは親側の仕事 ViewModel に持たせており、全ての子オブジェクトに配置させると子をレイアウトしてしまう
			//仕方が無いのでView の物理参照をせずにもっとも子の GraphicObject のみの幅を保存して
			//それを利用して配置位置をレイアウトするように変更
			if (m_graphicObject.GraphicObjectViewModels != null)
			{
				// Only the first child is arranged, at the graphic's x and y and with the size set
				// above; any other children are not touched here.
				IGraphicObjectViewModel m_viewModel = m_graphicObject.GraphicObjectViewModels.FirstOrDefault();
				if (m_viewModel != null)
				{
					m_viewModel.Arrange(m_graphicObject.x, m_graphicObject.y, m_graphicObject.ActualWidth, m_graphicObject.ActualHeight, null);
				}
			}
		}

		/// <summary>
		/// 描画処理を行う
		/// </summary>
		public override void Draw(DrawingContext dc)
		{
			var m_graphicObject = Contents as IGraphicObjectViewModel;

			if (m_graphicObject == null)
			{
				return;
			}
			// Drawing is left entirely to the wrapped graphic's own Draw; nothing is drawn into
			// the passed context here.
			m_graphicObject.Draw(); //Viewの描画メソッドを呼び出す
		}

		/// <summary>
		/// Visualを取得する
		/// </summary>
		public System.Windows.Media.Visual GetVisual()
		{
			var m_graphicObject = Contents as IGraphicObjectViewModel;

			if (m_graphicObject != null)
			{
				// The result is null when the wrapped graphic view model is not also a Visual.
				return m_graphicObject as Visual;
			}

			return null;
		}

		/// <summary>
		/// 表示言語変更通知時の処理
		/// </summary>
		public override void OnLanguageChanged()
		{
			OnPropertyChanged(nameof(DisplayText));
		}

		/// <summary>
		/// 描画プロパティの更新(更新を通知する)
		/// </summary>
		public override void Update()
		{
			// An empty property name tells WPF bindings that every property of this object may
			// have changed, so all of them are read again.
			OnPropertyChanged("");
		}

		/// <summary>
		/// 描画オブジェクトの生成処理を行う
		/// </summary>
		protected override void AddObjectCore()
		{
			// A new Compound model is created on each add, separate from the one the constructor
			// stored in model, so repeated adds never share one model.
			IPropertyObject model = ModelFactory.CreateModel(Name, ModelType.Compound);
			EventAggregator.GetEvent<RequestToCreateObjectEvent>().Publish(model);
		}
    }
}
