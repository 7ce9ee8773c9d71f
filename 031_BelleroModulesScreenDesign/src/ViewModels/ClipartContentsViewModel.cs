using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.ViewModels;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.ScriptServices.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// クリップアートを格納するViewModel
    /// </summary>
    public sealed class ClipartContentsViewModel : GraphicObjectContentsViewModel
    {
        /// <summary>
        /// クリップアートを格納するViewModelクラス
        /// </summary>
        /// <param name="name">オブジェクト名</param>
        /// <param name="contents">コンテント</param>
        /// <param name="_theme">表示するテーマ</param>
        /// <param name="modelFactory">XAMLオブジェクトのファクトリ</param>
        /// <param name="eventAggregator">プリズムのイベント集約サービス</param>
        /// <param name="settingAccessor">設定アクセスサービス</param>
        /// <param name="_scriptAccessor">スクリプトアクセスサービス</param>
        public ClipartContentsViewModel(string name, object contents, string _theme, ISettingsAccessService settingAccessor, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService _scriptAccessor)
			: base(name, contents, _theme, settingAccessor, modelFactory, eventAggregator, _scriptAccessor)
		{
			// The model must exist before SetBelleroBehaviorScript runs, since the script setup
			// follows from the created model.
			this.model = modelFactory.CreateModel(Name, ModelType.Clipart);
			SetBelleroBehaviorScript();
        }

        /// <summary>
        /// グラフィックオブジェクトの種類を取得
        /// </summary>
        protected override ModelType ModelType
        {
            get
            {
                // Must match the ModelType passed to CreateModel in the constructor so both
                // describe the same kind of object.
                return ModelType.Clipart;
            }
        }
    }
}
