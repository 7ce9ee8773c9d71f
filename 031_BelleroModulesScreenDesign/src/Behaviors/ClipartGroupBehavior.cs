/*
 * Fills a clip-art asset group with one view model for each PNG file in a folder named after the
 * group, and empties the group on unload. The constructor stores five services, and each created
 * ClipartContentsViewModel receives them unchanged. Dispose drops those references. Load only
 * queues the folder scan on the application's UI dispatcher, so it returns before any item is
 * added. The scan reads the service fields when it runs, not when Load is called.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;

using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Services;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.Behaviors
{
    /// <summary>
    /// クリップアートの資産グループへのビヘイビアを提供するクラス
    /// </summary>
    public sealed class ClipartGroupBehavior : IAssetGroupBehavior, IDisposable
    {
        /// <summary>
        /// Only the theme's Name is used: it is read at scan time and passed to each view model.
        /// </summary>
        private ITheme _theme;

        private ISettingsAccessService _accessService;

        private IGraphicObjectModelFactory _modelFactory;

        private IEventAggregator _eventAggregator;

        private IScriptAccessService _scriptService;

        /// <summary>
        /// クリップアートの資産グループへのビヘイビアの新しい instance を作成する constructor
        /// </summary>
        /// <param name="theme">テーマ</param>
        /// <param name="accessService">生成サービス</param>
        /// <param name="modelFactory">グラフィックオブジェクトモデルファクトリ</param>
        /// <param name="eventAggregator">イベント集約オブジェクト</param>
        /// <param name="scriptService">スクリプトサービス</param>
        public ClipartGroupBehavior(ITheme theme, ISettingsAccessService accessService, IGraphicObjectModelFactory modelFactory, IEventAggregator eventAggregator, IScriptAccessService scriptService)
        {
            _theme = theme;
            _accessService = accessService;
            _modelFactory = modelFactory;
            _eventAggregator = eventAggregator;
            _scriptService = scriptService;
        }

        /// <summary>
        /// 資産グループが読み込みされるときに呼ばれるメソッド
        /// </summary>
        /// <param name="assetGroup">資産グループ</param>
        /// <seealso cref="IAssetGroup"/>
        public void Load(IAssetGroup assetGroup)
        {
            // Onload is async void, so neither its completion nor any exception from the scan
            // reaches the caller of Load.
            Onload(assetGroup);
        }

        /// <summary>
        /// 資産グループがアンロードされるときに呼ばれるメソッド
        /// </summary>
        /// <param name="assetGroup">資産グループ</param>
        /// <seealso cref="IAssetGroup"/>
        public void Unload(IAssetGroup assetGroup)
        {
            // Removes every item in the group, including items added by an earlier Load. The
            // folder on disk is not touched.
            assetGroup.Clear();
        }

        /// <summary>
        /// このオブジェクトが使っていたすべてのリソースを解放するメソッド
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// There are no unmanaged resources. With disposing true, this releases the five service
        /// references and does nothing else.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _theme = null;
                _accessService = null;
                _modelFactory = null;
                _eventAggregator = null;
                _scriptService = null;
            }
        }

        private async void Onload(IAssetGroup group)
        {
            // BeginInvoke queues the lambda on the UI thread with no arguments. Awaiting the
            // returned operation resumes after the lambda has run, but nothing follows the await.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The relative path resolves against the process working directory, and only
                // top-level .png files are listed. A missing folder adds no clip art.
                var folder = "./BelleroData/Cliparts/" + group.Name;
                if (!Directory.Exists(folder))
                {
                    return;
                }

                // Each name is the file name without folder or extension, so
                // ./BelleroData/Cliparts/Arrows/left.png gives left. That name is passed as both
                // of the first two constructor arguments.
                foreach (var filename in Directory.EnumerateFiles(folder, "*.png", SearchOption.TopDirectoryOnly).Select(f => Path.GetFileNameWithoutExtension(f)))
                {
                    group.Add(new ClipartContentsViewModel(filename, filename, _theme.Name, _accessService, _modelFactory, _eventAggregator, _scriptService));
                }
            }), null);
        }
    }
}
