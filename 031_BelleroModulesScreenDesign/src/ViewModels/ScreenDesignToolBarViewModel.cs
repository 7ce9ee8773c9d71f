/*
 * Serves as the view model behind the screen design toolbar. It reacts to project lifecycle, add,
 * delete, renumber, rename, save, rebuild and language events that arrive through the Prism event
 * aggregator and the screen service's own event handler, and turns them into calls on
 * IScreenService and changes to tree models. The constructor registers the event handlers, so the
 * instance does nothing until ProjectCreatingEvent connects the service to a file and
 * ProjectCreatedEvent enables state selection. The selected screen is the main shared state:
 * assigning SelectedScreen broadcasts ScreenSelectedEvent and SelectedScreenLoadedEvent, and this
 * class also handles the latter to synchronize bindings with the target service. Long rebuild and
 * bind passes walk the element lists on a worker thread and report through a shared
 * progressStatusService, and Dispose must be called to detach the handler registered on the global
 * localization dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Services;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Microsoft.Practices.Prism.PubSubEvents;
using WPFLocalizeExtension.Extensions;
using BRASANO.MiviTia.Helpers;
namespace Bellero.Modules.ScreenDesign.ViewModels
{
    using Constants = Bellero.Infrastructure.Constants;

    /// <summary>
    /// <see cref="Microsoft.Practices.Prism.Mvvm.BindableBase">BindableBase</see>
    /// から派生した、ScreenDesignToolBarViewModelクラスです。@n
    /// 画面・フォルダの管理、状態選択、保存および再構築処理を行います。
    /// </summary>
    public sealed class ScreenDesignToolBarViewModel : FocusableBindableBase, IDisposable
    {
        #region フィールド
        /// <summary>
        /// Containerタイプのリストデータ
        /// </summary>
        private ReadOnlyObservableCollection<IPropertyObject> _ContainerModels;
        /// <summary>
        /// IsStateEnabledプロパティ値を取得します。
        /// <list type="bullet">
        /// <item>true : 状態設定使用可能</item>
        /// <item>false : 状態設定使用不可</item>
        /// </list>
        /// </summary>
        private bool _isStateEnabled;
        /// <summary>
        /// Shows the error dialog after a failed rebuild, and the yes/no confirmation when variable
        /// ID validation fails before a rebuild.
        /// </summary>
        private IMessageBoxService _messageService = null;
        /// <summary>
        /// IGraphicObjectModelFactoryオブジェクトを保持するプロパティ
        /// </summary>
        private IGraphicObjectModelFactory _modelFactory;
        /// <summary>
        /// プログレスバーへの通知用インスタンス
        /// </summary>
        private IProgressService _progressBarService;
        /// <summary>
        /// ProjectLoadedフィールド保持用プロパティの値を取得します。<para />
        /// 「Loaded中か」を保持する
        /// <list type="bullet">
        /// <item><term>true</term> : 表示中</item>
        /// <item><term>false</term> : 未表示</item>
        /// </list>
        /// </summary>
        private bool _projectLoaded;
        /// <summary>
        /// 現在画面
        /// </summary>
        private IScreenModel _selectedScreen;
        /// <summary>
        /// 選択状態
        /// </summary>
        private State _selectedState;
        /// <summary>
        /// ダイアログサービス
        /// </summary>
        private IDialogService dialogService;
        /// <summary>
        /// Eventの集約クラス
        /// </summary>
        private IEventAggregator eventAggregator;
        /// <summary>
        /// テーブルファクトリーコレクション
        /// </summary>
        private IFactoryAggregator factories;
        /// <summary>
        /// PanelTreeViewModel
        /// </summary>
        private IPanelTree panelTreeViewModel = null;
        /// <summary>
        /// 画面反映状況保持サービスオブジェクト
        /// </summary>
        private IProgressStatusService progressStatusService;
        /// <summary>
        /// 点灯・コンテンツ基板レイアウト＆画面サービス
        /// </summary>
        private IScreenService screenService;
        /// <summary>
        /// 接続先サービスオブジェクト
        /// </summary>
        private ITargetService targetService;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ScreenDesignToolBarViewModelクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">画面サービス</param>
        /// <param name="targetService">接続先サービス</param>
        /// <param name="eventAggregator">Eventの集約クラス</param>
        /// <param name="factory">モデルファクトリー</param>
        /// <param name="dialogService">ダイアログサービス</param>
        /// <param name="factoryAggregator">テーブルファクトリーコレクション</param>
        /// <param name="messageService">メッセージサービス</param>
        /// <param name="panelTreeViewModel">PanelTreeViewModel</param>
        /// <param name="progressBarService">プログレスバーサービス</param>
        public ScreenDesignToolBarViewModel(
            IScreenService service,
            ITargetService targetService,
            IEventAggregator eventAggregator,
            IGraphicObjectModelFactory factory,
            IDialogService dialogService,
            IFactoryAggregator factoryAggregator,
            IMessageBoxService messageService,
            IPanelTree panelTreeViewModel,
            IProgressService progressBarService)
        {
            // All services are stored before InitializeEvents runs, because its subscriptions call
            // screenService.EventHandler and eventAggregator directly.
            screenService = service;
            this.targetService = targetService;
            this.eventAggregator = eventAggregator;
            // Set through the property so a change notification is raised; the project counts as
            // not loaded until ProjectCreatingEvent connects the service.
            ProjectLoaded = false;
            _modelFactory = factory;
            this.dialogService = dialogService;
            _progressBarService = progressBarService;
            _messageService = messageService;
            factories = factoryAggregator;
            this.panelTreeViewModel = panelTreeViewModel;

            // Registers the aggregator and screen service handlers through which all of the
            // class's later work is triggered.
            InitializeEvents();

            // CreateStates returns 256 entries with ids 0 to 255, so the initial state is the one
            // with id 0.
            States = CreateStates();
            // Assigned through the field rather than SelectedState, so no
            // SelectedStateChangedEvent is published during construction.
            _selectedState = States.FirstOrDefault();
            // State selection stays disabled until ProjectCreatedEvent arrives; ClosedProjectEvent
            // disables it again.
            _isStateEnabled = false;

            // The localization singleton keeps this handler until Dispose removes it, and it
            // relabels States each time the dictionary raises PropertyChanged.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.PropertyChanged += this.Instance_PropertyChanged;
        }
        #endregion

        #region プロパティ-無し
        #endregion

        #region プロパティ
        /// <summary>
        /// IsStateEnabledプロパティを取得します。
        /// </summary>
        public bool IsStateEnabled
        {
            get
            {
                return _isStateEnabled;
            }

            private set
            {
                // Only the project created and closed handlers change this value; SetProperty
                // raises PropertyChanged only when the value actually differs.
                SetProperty(ref _isStateEnabled, value);
            }
        }

        /// <summary>
        /// ProjectLoadedフィールド保持用プロパティを取得または設定します。
        /// </summary>
        public bool ProjectLoaded
        {
            get
            {
                return _projectLoaded;
            }

            set
            {
                // Becomes true after the service connects to a project file, and false when the
                // project is closing.
                SetProperty(ref _projectLoaded, value);
            }
        }

        /// <summary>
        /// 現在の画面IDリストプロパティを取得します。
        /// </summary>
        public IEnumerable<int> ScreenIds
        {
            get
            {
                // Recomputed from the service on every read for the type of the selected screen;
                // this is why callers raise PropertyChanged for ScreenIds after each add, delete,
                // renumber or load instead of storing a list.
                return screenService.GetElementIds(SelectedItemType);
            }
        }

        public ScreenDesignItemType SelectedItemType
        {
            get
            {
                // With no selected screen an empty string is parsed, so the result then depends on
                // how CommonHelper.Parse treats empty input.
                return CommonHelper.Parse(SelectedScreen?.Type ?? string.Empty);
            }
        }

        /// <summary>
        /// 現在の選択状態を取得または設定をします。
        /// </summary>
        public State SelectedState
        {
            get
            {
                return _selectedState;
            }

            set
            {
                // SetProperty returns false when the new value equals the current one, so
                // selecting the same state again publishes nothing.
                if (!SetProperty(ref _selectedState, value))
                {
                    return;
                }

                // Other modules learn the new state only through its numeric Id, which is 0 to 255
                // as built by CreateStates.
                this.eventAggregator.GetEvent<SelectedStateChangedEvent>().Publish(_selectedState.Id);
            }
        }

        /// <summary>
        /// 状態設定プロパティリスト
        /// </summary>
        public IList<State> States { get; }

        /// <summary>
        /// Containerタイプのリストを取得します。
        /// </summary>
        private ReadOnlyObservableCollection<IPropertyObject> ContainerModels
        {
            get
            {
                if (_ContainerModels == null)
                {
                    IEnumerable<string> _Types = Bellero.ScriptServices.Services.ScriptAccessService.Instance.ContainerTypes;
                    ObservableCollection<IPropertyObject> _Source
                          = new ObservableCollection<IPropertyObject>();
                    foreach (var type in _Types)
                    {
                        _Source.Add(_modelFactory.CreateModel(type, ModelType.Container));
                    }
                    _ContainerModels = new ReadOnlyObservableCollection<IPropertyObject>(_Source);
                }
                return (_ContainerModels);
            }
        }

        /// <summary>
        /// 現在の選択済み画面
        /// </summary>
        private IScreenModel SelectedScreen
        {
            get
            {
                return _selectedScreen;
            }

            set
            {
                // Assigning the same non-null screen again is ignored, but null always passes, so
                // clearing the selection republishes both events every time.
                if (_selectedScreen == value && value != null)
                {
                    return;
                }

                _selectedScreen = value;
                // Both events are published in this order, even for null; the
                // SelectedScreenLoadedEvent handler in InitializeEvents passes the screen to
                // BindingOperations.Synchronize with the target service.
                this.eventAggregator.GetEvent<ScreenSelectedEvent>().Publish(_selectedScreen);
                this.eventAggregator.GetEvent<SelectedScreenLoadedEvent>().Publish(_selectedScreen);
            }
        }
        #endregion

        #region イベント-無し
        #endregion

        #region メソッド
        /// <summary>
        /// パネルの追加処理を行う。
        /// </summary>
        /// <param name="parameter">フォルダの情報</param>
        public void AddFolder(AddFolderParameter parameter)
        {
            // Forwards the four parameter values unchanged; the tree view update is published by
            // the ExecAddFolder handler, not here.
            screenService.AddFolderElement(parameter.NewFolder, parameter.RootFolder, parameter.Id, parameter.Index);
        }

        /// <summary>
        /// マスタ基板の追加処理を行う。
        /// </summary>
        /// <param name="parameter">フォルダの情報</param>
        public void AddMasterScreen(AddMasterScreenParameter parameter)
        {
            // 外部パネル・メッセージブロック系追加時はデータが存在する。
            IMasterScreen masterScreenModel = null;
            // A null Data means a new, empty master screen is built from its type; otherwise the
            // model is rebuilt from the supplied data under the given ScreenId.
            if (parameter.Data == null)
            {
                masterScreenModel = _modelFactory.CreateScreenModel(parameter.Type) as IMasterScreen;
                // If the factory does not produce an IMasterScreen, nothing is added and no event
                // is raised.
                if (masterScreenModel == null)
                {
                    return;
                }

                masterScreenModel.Id = parameter.ScreenId;
                masterScreenModel.Description = string.Empty;
            }
            else
            {
                // A failed cast here leaves the model null, and the check below then adds and
                // selects nothing.
                masterScreenModel = _modelFactory.CreateScreenModelFromData(parameter.ScreenId, parameter.Data) as IMasterScreen;
            }

            if (masterScreenModel != null)
            {
                // Every master screen gets the fixed name MasterScreen, however it was created.
                masterScreenModel.Name = "MasterScreen";
                masterScreenModel.ClearStackPanel();
                // Index 0 places the master screen first in RootFolder, before SetScreens
                // registers it with the service and the layout setting is derived from
                // ParentFolder.
                screenService.AddElement(masterScreenModel, parameter.RootFolder, 0);
                screenService.SetScreens(masterScreenModel);
                // LayoutPanelSetting属性を設定する
                ScreenHelper.UpdateMasterLayout(masterScreenModel, parameter.ParentFolder);
                // ScreenIds is refreshed before selecting, so bindings already see the new id when
                // the selection events fire.
                OnPropertyChanged(nameof(ScreenIds));
                SelectedScreen = masterScreenModel;
            }
        }

        /// <summary>
        /// パネル報の追加処理を行う。
        /// </summary>
        /// <param name="baseType"> 基板</param>
        /// <param name="id"> id</param>
        /// <param name="folder"> folder</param>
        /// <param name="type"> type</param>
        public void AddScreen(string baseType, int id, string folder, string type)
        {
            IScreenModel panelModel = _modelFactory.CreateScreenModel(type) as IScreenModel;
            // A type the factory does not turn into an IScreenModel stops here with nothing added.
            if (panelModel == null)
            {
                return;
            }

            panelModel.Id = id;
            panelModel.Description = string.Empty;

            // Content and Screen models get a generated name whose prefix is the type string, for
            // example Content2 when Content1 and Content3 exist; other types keep the name the
            // factory gave them.
            if (type == ScreenDesignItemType.Content.ToString())
            {
                panelModel.Name = GetNextAvailableScreenName(panelModel, ScreenDesignItemType.Content.ToString());
            }
            else if (type == ScreenDesignItemType.Screen.ToString())
            {
                panelModel.Name = GetNextAvailableScreenName(panelModel, ScreenDesignItemType.Screen.ToString());
            }

            // Each new screen gets one container child, built from baseType and named after it,
            // and it is added before the screen enters the service.
            IPropertyObject layout = _modelFactory.CreateModel(baseType, ModelType.Container);
            layout.Name = baseType;

            panelModel.Add(layout);
            // Added without an index, unlike AddMasterScreen, which inserts at position 0.
            screenService.AddElement(panelModel, folder);
            // Content screens also copy their generated name into the Label entry of the
            // NavigationSwitch property collection, so that property must exist on Content models.
            if (panelModel.Type == ScreenDesignItemType.Content.ToString())
            {
                ((IPropertyCollectionCore)panelModel.Properties["NavigationSwitch"])["Label"] = panelModel.Name;
            }

            OnPropertyChanged(nameof(ScreenIds));
            // Selecting the new screen publishes the selection events, so subscribers switch to it
            // right after it is added.
            SelectedScreen = panelModel;
        }

        /// <summary>
        /// パネル報の削除処理を行う。
        /// </summary>
        /// <param name="deleteId">delete対象のid</param>
        /// <param name="type">type</param>
        public void DeletePanel(int deleteId, string type)
        {
            // type is the ScreenDesignItemType name as text; the parsed value selects both the
            // element list and the tree to change.
            ScreenDesignItemType parseResult = CommonHelper.Parse(type);

            // The element leaves the service first; false is passed here, while RenamePanelId
            // passes true because it removes an element only to add it again under a new id.
            screenService.RemoveElementAt(deleteId, false, parseResult);

            // Only a tree whose root is a folder model is pruned; the matching panel node is
            // removed recursively and the root's display label is refreshed afterwards.
            if (screenService.GetTreeModel(parseResult) is IScreenFolderModel root)
            {
                DeleteScreenHierarchyData(root, deleteId);
                (root as IUniverseItem)?.UpdateDisplayLabel();
            }
        }

        /// <summary>
        /// IDisposableの解放処理を行います。
        /// </summary>
        public void Dispose()
        {
            // Detaches the handler from the LocalizeDictionary singleton, which otherwise keeps
            // this instance reachable and keeps calling Instance_PropertyChanged.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.PropertyChanged -= this.Instance_PropertyChanged;
        }

        /// <summary>
        /// 画面ビューのクリア処理
        /// </summary>
        public void RemoveScreens()
        {
            // Empties the service's element lists; on project close this runs before the service
            // disconnects.
            this.screenService.ClearElements();
        }

        /// <summary>
        /// パネル報のID更新処理を行う。
        /// </summary>
        /// <param name="sourceId">sourceId</param>
        /// <param name="renameId">renameId</param>
        /// <param name="type">type</param>
        public void RenamePanelId(int sourceId, int renameId, string type)
        {
            // Renumbering to the same id does nothing.
            if (sourceId == renameId)
            {
                return;
            }

            bool isSelected = false;
            // A selected screen is deselected before its id is removed and reselected after it is
            // added again, so the selection never points at an id that is being changed.
            if (SelectedScreen.Id() == sourceId)
            {
                isSelected = true;
                SelectedScreen = null;
            }

            ScreenDesignItemType parseResult = CommonHelper.Parse(type);
            var serviceData = this.screenService.GetElement(sourceId, parseResult) as IScreenModel;
            // When no element has sourceId the method ends here, and a selection cleared above
            // stays cleared.
            if (serviceData == null)
            {
                return;
            }

            // Removing, changing Id and adding again registers the same model object under
            // renameId.
            screenService.RemoveElementAt(sourceId, true, parseResult);

            serviceData.Id = renameId;

            // Added without a folder argument; the tree node keeps its place, and only its PanelId
            // is rewritten by SetTreeModel below.
            screenService.AddElement(serviceData);
            OnPropertyChanged(nameof(ScreenIds));

            if (isSelected)
            {
                SelectedScreen = serviceData;
            }

            var treeData = screenService.GetTreeModel(parseResult) as ITreeModel;
            if (treeData != null)
            {
                SetTreeModel(treeData, sourceId, renameId);
            }
        }

        /// <summary>
        /// 選択状相のリストを作成します。
        /// </summary>
        /// <returns>選択状態のリスト</returns>
        private static IList<State> CreateStates()
        {
            // The three localized texts are read once here; Instance_PropertyChanged reads them
            // again and relabels the same State objects after a culture change.
            var state = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "CBX_STATE_ITEM");
            var off = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "CBX_STATE_ITEM_OFF");
            var on = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "CBX_STATE_ITEM_ON");

            var s = new List<State>();
            // Ids 0 and 1 are labelled with the base text, the id and then the off or on text in
            // parentheses.
            s.Add(new State(FormattableString.Invariant($"{state} 0 ({off})"), 0));
            s.Add(new State(FormattableString.Invariant($"{state} 1 ({on})"), 1));

            // Range(2, 254) yields 2 through 255, so the list holds 256 states with ids 0 to 255,
            // and only the first two carry on or off text.
            s.AddRange(Enumerable.Range(2, 254).Select(x => new State(FormattableString.Invariant($"{state} {x}"), x)).ToList());
            return s;
        }

        /// <summary>
        /// 保存処理後に処理完了イベント処理を行います。
        /// </summary>
        /// <param name="isSuccess">保存処理成功か</param>
        /// <param name="isValidID">
        /// ID処理が正常(有効なID)か
        /// 変数IDに不整合があると<b>KickParent</b>コードを埋め込む事が出来ないので無効とする
        /// </param>
        /// <param name="errorPanelId">エラーパネルid</param>
        /// <param name="elementIds">画面IDのリスト</param>
        private void AfterSaveProcess(bool isSuccess, bool isValidID, int errorPanelId, IEnumerable<int> elementIds)
        {
            // On failure, errorPanelId is the id whose element could not be reset, and it is
            // inserted into the localized format string.
            if (!isSuccess)
            {
                var message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "INVALID_PANEL_FORMAT"), errorPanelId);
                this._messageService.ShowMessage(message, LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_ERROR"), MessageType.Error, DialogButtons.OK, DefaultMessageActionButton.First, null);
            }

            // elementIds holds the ids from both type lists, so ScreenClosedEvent covers every
            // screen removed by the clearing below.
            if (!isValidID)
            {
                /*
                 * ID要求が発生した場合には、ドキュメント自体を閉じて開きなおす事でID振り直し処理を行うための対処
                 */
                screenService.ClearElements();
                this.eventAggregator.GetEvent<ScreenClosedEvent>().Publish(elementIds);
            }

            // Ends the progress display with the shared status object and then announces the
            // finished rebuild, whether or not it succeeded.
            this.eventAggregator.GetEvent<EndProgressEvent>().Publish(this.progressStatusService);
            this.eventAggregator.GetEvent<RebuiltAllProjectEvent>().Publish(null);
        }

        /// <summary>
        /// リソースのバインド処理を行います。
        /// </summary>
        /// <param name="reporter">Indicates that new bellero progress status.</param>
        private async void BindLanguage(IProgress<IProgressStatusService> reporter)
        {
            // BeginProgressEvent and EndProgressEvent carry null here, while AfterSaveProcess ends
            // its progress with the status object.
            this.eventAggregator.GetEvent<BeginProgressEvent>().Publish(null);
            var contentIds = this.screenService.GetElementIds(ScreenDesignItemType.Content);
            var screenIds = this.screenService.GetElementIds(ScreenDesignItemType.Screen);
            // A new status object replaces any earlier one in the shared field, which RebuildAll
            // also writes.
            this.progressStatusService = new ProgressStatusService()
            {
                Minimum = 0.0,
                Value = 0.0,
                Maximum = contentIds.Count() > screenIds.Count() ? contentIds.Count() : screenIds.Count(),
                IsIndeterminate = false
            };

            var screens = new List<IScreenModel>();
            // Element lookups and progress reports run on a thread pool thread; screens is read
            // only after the await, once the task has completed.
            await Task.Run(() =>
            {
                // Content elements are collected before Screen elements, so BindLanguageEvent
                // receives them in that order; a lookup that is not an IScreenModel adds null.
                foreach (var id in contentIds)
                {
                    this.progressStatusService.Value++;
                    this.progressStatusService.Message = "Ready to bind... content:" + id;
                    reporter.Report(this.progressStatusService);
                    var screen = this.screenService.GetElement(id, ScreenDesignItemType.Content) as IScreenModel;
                    screens.Add(screen);
                }

                foreach (var id in screenIds)
                {
                    this.progressStatusService.Value++;
                    this.progressStatusService.Message = "Ready to bind... screen:" + id;
                    reporter.Report(this.progressStatusService);
                    var screen = this.screenService.GetElement(id, ScreenDesignItemType.Screen) as IScreenModel;
                    screens.Add(screen);
                }

                // Switching to indeterminate with an empty message marks the end of counting,
                // before the list is handed to BindLanguageEvent.
                this.progressStatusService.IsIndeterminate = true;
                this.progressStatusService.Message = string.Empty;
                reporter.Report(this.progressStatusService);
            });

            this.eventAggregator.GetEvent<EndProgressEvent>().Publish(null);
            this.eventAggregator.GetEvent<BindLanguageEvent>().Publish(screens);
        }

        /// <summary>
        /// 選択中の画面を再作成します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="type">screendesignitem種類</param>
        private void ChangeSelectedScreen(int id, string type)
        {
            // The selection changes even when the lookup returns null; the tree is synchronized
            // only when the selected screen's id matches.
            SelectedScreen = screenService.GetElement(id, CommonHelper.Parse(type)) as IScreenModel;
            if (SelectedScreen.Id() == id)
            {
                // Selects the matching panel node in the panel tree and clears any other selection
                // there, so the tree and the toolbar agree.
                panelTreeViewModel.ClearAndAddToSelectedItems(TreeModelHelper.GetPanel(screenService.GetTreeModel(CommonHelper.Parse(type)) as ITreeModel, id) as IUniverseItem);
            }
        }

        /// <summary>
        /// modified panel listにScreenModelを追加すべきか判定する。
        /// </summary>
        /// <param name="loadedScreens">ロード済みscreenIdリスト</param>
        /// <param name="screenDesignItemType">screendesignitem種類</param>
        /// <param name="modifiedPanels">変更のあるscrrenリスト</param>
        private void CheckAddSaveTargetPanels(
            IEnumerable<int> loadedScreens,
            ScreenDesignItemType screenDesignItemType,
            List<IScreen> modifiedPanels)
        {
            // Null or empty id lists add nothing; otherwise each loaded element flagged
            // IsSaveTarget is appended to the caller's list, which gathers both types.
            if (loadedScreens == null || !loadedScreens.Any())
            {
                return;
            }

            foreach (var loadedPanel in loadedScreens)
            {
                var serviceData = screenService.GetElement(loadedPanel, screenDesignItemType);
                if (serviceData.IsSaveTarget)
                {
                    modifiedPanels.Add(serviceData);
                }
            }
        }

        /// <summary>
        /// パネル報の削除処理を行う。
        /// </summary>
        /// <param name="tree_data">Hierarchal data</param>
        /// <param name="deleteId">delete対象のid</param>
        private void DeleteScreenHierarchyData(IScreenFolderModel tree_data, int deleteId)
        {
            // The matching node is remembered and removed after the loop, because removing from
            // Children inside the foreach would break the enumeration.
            IPanelTreeModel hierarchalData = null;

            foreach (ITreeModel treeData in tree_data.Children)
            {
                // Scanning this level stops at the first panel whose PanelId matches; subfolders
                // met before it are searched recursively and remove their own match.
                if (treeData is IPanelTreeModel && (treeData as IPanelTreeModel).PanelId == deleteId)
                {
                    hierarchalData = treeData as IPanelTreeModel;
                    break;
                }
                else if (treeData is IScreenFolderModel)
                {
                    DeleteScreenHierarchyData(treeData as IScreenFolderModel, deleteId);
                }
            }

            if (hierarchalData != null)
            {
                tree_data.Children.Remove(hierarchalData);
            }
        }

        /// <summary>
        /// 使われてない screenの名前を作り出して戻します。
        /// </summary>
        /// <param name="screen">ScreenModel</param>
        /// <param name="prefix">画面名の前につけるprefix</param>
        /// <returns>スクリーン名</returns>
        private string GetNextAvailableScreenName(IScreenModel screen, string prefix)
        {
            // Names are read from the service list for the screen's own type, while prefix decides
            // which of those names count.
            string type = screen.Type;
            var names = this.screenService.GetElementNames(CommonHelper.Parse(type));

            IList<string> screenNames = new List<string>();
            IList<int> suffixs = new List<int>();
            string suffix = null;
            int max = 1;

            foreach (var name in names)
            {
                // A name counts when the prefix followed by digits ends it; the pattern is not
                // anchored at the start of the name.
                if (Regex.Match(name, prefix + "[0-9]+$").Success)
                {
                    screenNames.Add(name);
                    var match = Regex.Match(name, "[0-9]+$");
                    int r = 1;
                    if (match.Success)
                    {
                        // A digit run too large for int fails TryParse, which sets r to 0, so 0 is
                        // recorded.
                        int.TryParse(match.Value, out r);
                        suffixs.Add(r);
                    }
                }
            }

            if (suffixs.Count > 0)
            {
                // max starts at 1, so when no name matches, the loop below tries only 1 and the
                // result is the prefix followed by 1.
                max = suffixs.Max();
            }

            // Returns the smallest missing suffix from 1 to max; Remove takes one occurrence per
            // value. Example: Screen1, Screen2 and Screen4 give suffixes 1, 2, 4 and max 4; 1 and
            // 2 are removed, 3 is missing, so Screen3 is returned.
            for (int i = 1; i <= max; i++)
            {
                if (!suffixs.Remove(i))
                {
                    suffix = i.ToString(CultureInfo.InvariantCulture);
                    return prefix + suffix;
                }
            }

            // Reached only when every number from 1 to max is taken; for example, suffixes 1 and 2
            // give max 2 with no gap, so the result ends in 3.
            if (string.IsNullOrEmpty(suffix))
            {
                max++;
                suffix = max.ToString(CultureInfo.InvariantCulture);
            }

            return prefix + suffix;
        }

        /// <summary>
        /// 次に選択する画面IDを取得します。
        /// </summary>
        /// <returns>next screen ID</returns>
        private int GetNextSelectionScreen()
        {
            int nextSelect = 0;

            var currentID = SelectedScreen.Id();

            foreach (var id in ScreenIds)
            {
                if (id == currentID)
                {
                    break;
                }

                nextSelect = id;
            }

            if (nextSelect == 0 && ScreenIds.Count() > 0)
            {
                nextSelect = ScreenIds.First();
            }

            return nextSelect;
        }

        /// <summary>
        /// 消す対象のlistと残す対象のlistを作ります。
        /// </summary>
        /// <param name="folder">screenfolder</param>
        /// <param name="ids">ID</param>
        /// <param name="ret">isSelectedFolderDelete分岐用のリストを作るためのフラグ</param>
        /// <returns>消す対象のlist</returns>
        private IList<IPanelTreeModel> GetRemoveList(IScreenFolderModel folder, IEnumerable<int> ids, ref bool ret)
        {
            IList<IPanelTreeModel> removeList = new List<IPanelTreeModel>();
            foreach (ITreeModel treeModel in folder.Children)
            {
                if (treeModel is IScreenFolderModel)
                {
                    ret = this.RemoveTreeNotScreenData(treeModel, ids);
                }
                else if (treeModel is IPanelTreeModel)
                {
                    var panel = treeModel as IPanelTreeModel;
                    if (!ids.Contains(panel.PanelId))
                    {
                        ret = true;
                        removeList.Add(panel);
                    }
                }
            }

            return removeList;
        }

        /// <summary>
        /// イベントの処理を行います。
        /// </summary>
        private void InitializeEvents()
        {
            // ProjectCreatingEvent carries the project file name that
            // SubscribeProjectCreatingEvent connects the service to.
            eventAggregator.GetEvent<ProjectCreatingEvent>().Subscribe(e => SubscribeProjectCreatingEvent(e));
            eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(e => SubscribeProjectCreatedEvent());
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(e => IsStateEnabled = false);
            eventAggregator.GetEvent<SavingProjectEvent>().Subscribe(e => SubscribeSavingProjectEvent(e));
            // The payload is cast to a progress reporter, and RebuildAll reports through it from a
            // worker thread.
            eventAggregator.GetEvent<RebuildingAllProjectEvent>().Subscribe(e => RebuildAll(e as IProgress<IProgressStatusService>));
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(e => SubscribeClosingProjectEvent());
            eventAggregator.GetEvent<UpdateScreenIDsEvent>().Subscribe(e => OnPropertyChanged(nameof(ScreenIds)));
            // The payload is an id and type name pair, used to reselect and highlight that screen.
            eventAggregator.GetEvent<ScreenIDChangedEvent>().Subscribe(e => ChangeSelectedScreen(e.Item1, e.Item2));
            eventAggregator.GetEvent<ExecAddScreen>().Subscribe(e => SubscribeExecAddScreen(e));
            // A null parameter is ignored; after adding, the tree view receives the root and new
            // folder names joined by a comma.
            eventAggregator.GetEvent<ExecAddFolder>().Subscribe(e =>
                {
                    AddFolderParameter param = e;
                    if (param != null)
                    {
                        AddFolder(param);
                        eventAggregator.GetEvent<UpdateTreeViewAddFolder>().Publish(param.RootFolder + "," + param.NewFolder);
                    }
                });

            eventAggregator.GetEvent<ExecAddMasterScreen>().Subscribe(e => SubscribeExecAddMasterScreenEvent(e));
            // ScreenDeletedEvent is published before DeletePanel, so its subscribers, called
            // synchronously by default, still find the element in the service; ScreenIds is
            // refreshed after the removal.
            eventAggregator.GetEvent<ScreenDeleteEvent>().Subscribe(e =>
            {
                this.eventAggregator.GetEvent<ScreenDeletedEvent>().Publish(e);

                DeletePanel(e.Item1, e.Item2);
                OnPropertyChanged(nameof(ScreenIds));
            });

            // Source and ChangeValue are unboxed to ints; after the renumber, the id of the
            // selected screen is stored in the parameter before it is forwarded to the tree view.
            eventAggregator.GetEvent<ScreenRenumberingEvent>().Subscribe(e =>
            {
                var param = e;
                RenamePanelId((int)param.Source, (int)param.ChangeValue, e.Type);
                param.CurrentOpenScreenID = SelectedScreen.Id();
                eventAggregator.GetEvent<UpdateTreeViewRenumber>().Publish(param);
            });

            // Source is the folder's full path and ChangeValue the new name; the parameter is
            // forwarded with the current screen id, as in renumbering.
            eventAggregator.GetEvent<FolderRenameEvent>().Subscribe(e =>
            {
                var param = e;
                RenameFolder((string)param.Source, (string)param.ChangeValue, CommonHelper.Parse(param.Type));
                param.CurrentOpenScreenID = SelectedScreen.Id();
                eventAggregator.GetEvent<UpdateTreeViewFolderRename>().Publish(param);
            });
            // Name changes from the service reselect the affected non-master screen by looking it
            // up again; if it is the object already selected, the SelectedScreen setter returns
            // without publishing.
            screenService.EventHandler.Subscribe<ScreenNameChanged>(e =>
            {
                if (CommonHelper.Parse(e.EventArgs.Source.Type) != ScreenDesignItemType.MasterScreen)
                {
                    // Only sources that are IScreen are handled.
                    var iplan = e.EventArgs.Source as IScreen;
                    if (iplan != null)
                    {
                        this.SelectedScreen = screenService.GetElement(iplan.Id, CommonHelper.Parse(e.EventArgs.Source.Type)) as IScreenModel;
                    }
                }
            });
            screenService.EventHandler.Subscribe<IdChangedEvent>(e =>
            {
                if (CommonHelper.Parse(e.EventArgs.Type) != ScreenDesignItemType.MasterScreen)
                {
                    // Non-master screens are looked up again by their NewId and selected.
                    this.SelectedScreen = screenService.GetElement(e.EventArgs.NewId, CommonHelper.Parse(e.EventArgs.Type)) as IScreenModel;
                }
            });
            eventAggregator.GetEvent<BindingLanguageEvent>().Subscribe(e => this.BindLanguage(e));
            // Every selection change, including clearing to null, passes the screen to
            // BindingOperations.Synchronize together with the target service.
            eventAggregator.GetEvent<SelectedScreenLoadedEvent>().Subscribe(
                e =>
                {
                    BindingOperations.Synchronize(e, this.targetService);
                });
            screenService.EventHandler.Subscribe<NavigationTypeChangeEvent>(e => this.SubscribeNavigationChangeEvent(e));
            screenService.EventHandler.Subscribe<ReplaceFreeBlockStatementsProgressValueEvent>(e => this.SubscribeRelaceFreeBlockStatementsProgressValueEvent(e));
        }

        /// <summary>
        /// LocalizeDictionaryのCurrentCultureを更新に伴って発生するイベントをハンドルする
        /// </summary>
        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs for any property change on the dictionary, not only culture changes, and
            // relabels the existing State objects in place, so SelectedState keeps the same
            // reference.
            var state = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "CBX_STATE_ITEM");
            var off = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "CBX_STATE_ITEM_OFF");
            var on = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "CBX_STATE_ITEM_ON");

            this.States?.ForEach(x => x.UpdateStateNameOnLanguageChange(on, off, state));
        }

        /// <summary>
        /// 保存確認ダイアログを表示
        /// </summary>
        /// <param name="modifiedPanels">modified screenリスト</param>
        private void QuestionSaveDialog(List<IScreen> modifiedPanels)
        {
            // No dialog is shown; Save is passed as the result, and every modified panel has its
            // UserCancelSave flag cleared.
            var dlgRet = DialogService.SaveRequestDialogReturnValue.Save;

            ShowSaveDialog(dlgRet, modifiedPanels);
        }

        /// <summary>
        /// 保存前に保存促進ダイアログを表示するかの判定を行う処理
        /// </summary>
        /// <remarks>
        /// 要件
        /// ロードした点灯・コンテンツ基板を(前回保存した)現データと比較し、
        /// 変化があるかをチェックし、ある場合は保存促進ダイアログを表示して
        /// Yesが選択された場合には保存を行うようにする
        /// </remarks>
        [CoverageExcludeAttribute]
        private void QuestionScreenSave()
        {
            // Flags are reset first, then loaded Content and Screen elements marked IsSaveTarget
            // are gathered, and the dialog step runs only when at least one exists.
            var serviceData = this.screenService;
            if (serviceData == null)
            {
                return;
            }

            ResetScreenSaveFlag();

            var loadedContentScreenIds = serviceData.GetLoadedElementIds(ScreenDesignItemType.Content);
            var loadedScreenIds = serviceData.GetLoadedElementIds(ScreenDesignItemType.Screen);

            var modifiedPanels = new List<IScreen>();

            CheckAddSaveTargetPanels(loadedContentScreenIds, ScreenDesignItemType.Content, modifiedPanels);
            CheckAddSaveTargetPanels(loadedScreenIds, ScreenDesignItemType.Screen, modifiedPanels);

            if (modifiedPanels.Any())
            {
                QuestionSaveDialog(modifiedPanels);
            }
        }

        /// <summary>
        /// 画面の再保存。他パネル等に変化があった場合の処置のため
        /// </summary>
        /// <param name="reporter">Progress reporter</param>
        private async void RebuildAll(IProgress<IProgressStatusService> reporter)
        {
            // Invalid variable IDs require confirmation; any result other than true cancels the
            // rebuild before any progress starts.
            bool isValidID = targetService.VariableService.ValidateID();
            if (!isValidID)
            {
                var message = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_SCREEN_CLOSE");
                var ret = this._messageService.ShowMessage(message, LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.Error, DialogButtons.YesNo, DefaultMessageActionButton.Second, null);
                if (ret != true)
                {
                    return;
                }
            }

            // screenIds holds the Content ids and contentIds the Screen ids; each loop below looks
            // elements up with the type that matches its list, Screen first and then Content.
            var screenIds = screenService.GetElementIds(ScreenDesignItemType.Content);
            var contentIds = screenService.GetElementIds(ScreenDesignItemType.Screen);

            this.progressStatusService = new ProgressStatusService()
            {
                Minimum = 0.0,
                Value = 0.0,
                Maximum = screenIds.Count() > contentIds.Count() ? screenIds.Count() : contentIds.Count(),
                IsIndeterminate = false
            };

            var isSuccess = true;
            var errorPanelId = default(int);
            // The reset pass runs on a worker thread; an exception ends the whole pass, records
            // the failing id, and skips the remaining ids and the final indeterminate report.
            await Task.Run(() =>
            {
                foreach (var id in contentIds)
                {
                    try
                    {
                        this.progressStatusService.Value++;
                        this.progressStatusService.Message = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_REBUILD_PANEL") + id;
                        reporter.Report(this.progressStatusService);

                        var info = this.screenService.GetElement(id, ScreenDesignItemType.Screen);
                        // The stored serialized form of each element is emptied before the single
                        // save below.
                        info.OriginalSerializeData = string.Empty;
                    }
                    catch (Exception)
                    {
                        isSuccess = false;
                        errorPanelId = id;
                        return;
                    }
                }

                foreach (var id in screenIds)
                {
                    try
                    {
                        this.progressStatusService.Value++;
                        this.progressStatusService.Message = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_REBUILD_PANEL") + id;
                        reporter.Report(this.progressStatusService);

                        var info = this.screenService.GetElement(id, ScreenDesignItemType.Content);
                        info.OriginalSerializeData = string.Empty;
                    }
                    catch (Exception)
                    {
                        isSuccess = false;
                        errorPanelId = id;
                        return;
                    }
                }

                this.progressStatusService.IsIndeterminate = true;
                this.progressStatusService.Message = LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_SAVING");
                reporter.Report(this.progressStatusService);
            });

            // Runs only when validation failed and the user answered yes, after the reset pass and
            // before saving.
            if (!isValidID)
            {
                //保存前にIDを振り直しておく
                this.targetService.VariableService.ReNumberID();
            }

            // The save runs even when the reset pass failed; AfterSaveProcess then reports the
            // error with the recorded id.
            await Task.Run(() =>
            {
                // 再保存
                this.screenService.Save(string.Empty);
            });

            // Called once with both type lists, so progress end and the rebuild event are
            // published once and the error message appears at most once.
            AfterSaveProcess(isSuccess, isValidID, errorPanelId, contentIds.Concat(screenIds));
        }

        /// <summary>
        /// 階層データ内に画面処理を行います。
        /// </summary>
        /// <param name="tree">tree data</param>
        /// <param name="ids">ID</param>
        /// <returns>階層データ内に画面処理の結果</returns>
        private bool RemoveTreeNotScreenData(ITreeModel tree, IEnumerable<int> ids)
        {
            bool ret = false;

            if (!(tree is IScreenFolderModel))
            {
                return false;
            }

            var folder = tree as IScreenFolderModel;
            IList<IPanelTreeModel> removeList = this.GetRemoveList(folder, ids, ref ret);

            foreach (var remove in removeList)
            {
                folder.Children.Remove(remove);
            }

            return ret;
        }

        /// <summary>
        /// フォルダ名の変更処理を行います。
        /// </summary>
        /// <param name="sourceFullPath">変更する旧フォルダ名</param>
        /// <param name="newName">新しいフォルダ名</param>
        /// <param name="screenDesignItemtype">画面の種類</param>
        private void RenameFolder(string sourceFullPath, string newName, ScreenDesignItemType screenDesignItemtype)
        {
            // A missing tree or a missing folder at that path leaves everything unchanged; only
            // the tree node's Name changes, and the elements are not touched.
            var treeData = screenService.GetTreeModel(screenDesignItemtype) as ITreeModel;
            if (treeData == null)
            {
                return;
            }

            var rename = TreeModelHelper.GetFolder(treeData, sourceFullPath);
            if (rename != null)
            {
                rename.Name = newName;
            }
        }

        /// <summary>
        /// 点灯・コンテンツ基板を保存したかのフラグをリセットする
        /// </summary>
        private void ResetScreenSaveFlag()
        {
            // Clears UserCancelSave on every loaded Content and Screen element; it runs before
            // save targets are gathered and again after saving.
            var serviceData = this.screenService;

            if (serviceData == null)
            {
                return;
            }

            var loadedContentScreenIds = serviceData.GetLoadedElementIds(ScreenDesignItemType.Content);
            var loadedScreenIds = serviceData.GetLoadedElementIds(ScreenDesignItemType.Screen);

            foreach (var loadedTargetPanelID in loadedContentScreenIds)
            {
                screenService.GetElement(loadedTargetPanelID, ScreenDesignItemType.Content).UserCancelSave = false;
            }

            foreach (var loadedTargetPanelID in loadedScreenIds)
            {
                screenService.GetElement(loadedTargetPanelID, ScreenDesignItemType.Screen).UserCancelSave = false;
            }
        }

        /// <summary>
        /// treeModelの修正処理を行います。
        /// </summary>
        /// <param name="treeModel">treeModel</param>
        /// <param name="sourceId">sourceId</param>
        /// <param name="renameId">renameId</param>
        private void SetTreeModel(ITreeModel treeModel, int sourceId, int renameId)
        {
            // Only the tree node's PanelId changes; the element itself was already registered
            // again under renameId in RenamePanelId.
            var rename = TreeModelHelper.GetPanel(treeModel, sourceId);

            if (rename != null)
            {
                rename.PanelId = renameId;
                OnPropertyChanged(nameof(ScreenIds));
            }
        }

        /// <summary>
        /// 変更された基板のUserCancelSaveフラグをリセットします。
        /// </summary>
        /// <param name="dlgRet">Popupから取得したボタン値</param>
        /// <param name="modifiedPanels">変更された基板リスト</param>
        private void ShowSaveDialog(DialogService.SaveRequestDialogReturnValue dlgRet, List<IScreen> modifiedPanels)
        {
            // A null or empty list does nothing; otherwise each listed panel has UserCancelSave
            // cleared.
            if (modifiedPanels == null || modifiedPanels.Count == 0)
            {
                return;
            }

            foreach (var modifiedTargetPanelID in modifiedPanels)
            {
                modifiedTargetPanelID.UserCancelSave = false;
            }
        }

        /// <summary>
        /// ClosingProjectEventイベントの処理を行います。
        /// </summary>
        private void SubscribeClosingProjectEvent()
        {
            // Elements are cleared before the service disconnects; then clearing the selection
            // publishes null to the selection subscribers, and IsDirty is reset last.
            RemoveScreens();
            screenService.Disconnect();
            ProjectLoaded = false;

            SelectedScreen = null;
            OnPropertyChanged(() => ScreenIds);
            screenService.IsDirty = false;
        }

        /// <summary>
        /// AddMasterScreenイベントの処理を行います。
        /// </summary>
        /// <param name="e">AddMasterScreenParameter(<see cref="Bellero.Modules.ScreenDesign.Module_Controler">Module_Controler</see>)</param>
        private void SubscribeExecAddMasterScreenEvent(AddMasterScreenParameter e)
        {
            var param = e;
            if (param != null)
            {
                // ListUpdateOnly only refreshes ScreenIds: no model is created and no tree view
                // event is published.
                if (param.ListUpdateOnly)
                {
                    OnPropertyChanged(nameof(ScreenIds));
                    return;
                }

                AddMasterScreen(e);
                this.eventAggregator.GetEvent<UpdateTreeViewAddMasterScreen>().Publish(e.ScreenId);
            }
        }

        /// <summary>
        /// 画面の再追加処理を行います。
        /// </summary>
        /// <param name="e">AddScreenParameter(<see cref="Bellero.Modules.ScreenDesign.Module_Controler">Module_Controler</see>)</param>
        private void SubscribeExecAddScreen(AddScreenParameter e)
        {
            var param = e;
            if (param != null)
            {
                // ListUpdateOnly selects an existing screen by id and type and publishes that pair
                // on UpdateScreenSelectionOnUndoRedo instead of creating a screen.
                if (param.ListUpdateOnly)
                {
                    OnPropertyChanged(nameof(ScreenIds));
                    SelectedScreen = screenService.GetElement(param.ScreenId, CommonHelper.Parse(param.Type)) as IScreenModel;
                    this.eventAggregator.GetEvent<UpdateScreenSelectionOnUndoRedo>().Publish(new Tuple<int, string>(param.ScreenId, param.Type));
                    return;
                }

                // Container becomes the base type of the screen's layout child, and RootFolder
                // becomes its folder.
                AddScreen(param.Container, param.ScreenId, param.RootFolder, param.Type);
                this.eventAggregator.GetEvent<UpdateTreeViewAddScreen>().Publish(new Tuple<int, string>(param.ScreenId, param.Type));
            }
        }

        /// <summary>
        /// 画面タイプ変更
        /// </summary>
        /// <param name="e">NavigationTypeChangeEvent</param>
        private void SubscribeNavigationChangeEvent(NavigationTypeChangeEvent e)
        {
            // EventArgs holds the master screen's id; the screen is looked up among master screens
            // and selected.
            ChangeSelectedScreen(e.EventArgs, ScreenDesignItemType.MasterScreen.ToString());

            // The default visibility event is published only when the lookup found a screen.
            if (SelectedScreen != null)
            {
                this.eventAggregator.GetEvent<SetMasterScreenDefaultVisibilityEvent>().Publish(SelectedScreen);
            }
        }

        /// <summary>
        /// ProjectCreatedイベントの処理を行います。
        /// </summary>
        private void SubscribeProjectCreatedEvent()
        {
            // The panel tree is initialized with this instance first; SelectedState is reset to id
            // 0 while selection is disabled, which publishes SelectedStateChangedEvent only if
            // another state was selected.
            this.eventAggregator.GetEvent<PanelTreeViewInitializeEvent>().Publish(this);

            IsStateEnabled = false;

            SelectedState = States.FirstOrDefault();
            IsStateEnabled = true;
        }

        /// <summary>
        /// ProjectCreatingイベントの処理を行います。
        /// </summary>
        /// <param name="e">ファイル名</param>
        private void SubscribeProjectCreatingEvent(string e)
        {
            // Connects the service to the file named by e, then refreshes ScreenIds and marks the
            // project as loaded.
            screenService.Connect(e);

            OnPropertyChanged(nameof(ScreenIds));

            ProjectLoaded = true;
        }

        /// <summary>
        /// RelaceFreeBlockStatementsProgressValueEventイベントの処理を行います。
        /// </summary>
        /// <param name="e">ReplaceFreeBlockStatementsProgressValueEvent</param>
        [CoverageExcludeAttribute]
        private void SubscribeRelaceFreeBlockStatementsProgressValueEvent(ReplaceFreeBlockStatementsProgressValueEvent e)
        {
            // A null event is ignored; otherwise the status text is the localized replacing
            // message followed by the event's Key, and nothing is shown when no progress service
            // was injected.
            if (e == null)
            {
                return;
            }
            _progressBarService?.ChangeStatusMessage(LocExtension.GetLocalizedValue<string>(Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_STATUS_REPLACING") + e.Key);
        }

        /// <summary>
        /// SavingProjectEventイベントの処理を行います。
        /// </summary>
        /// <param name="e">System.String</param>
        private void SubscribeSavingProjectEvent(object e)
        {
            // Save targets are handled and flags reset before Save; tree names are copied from the
            // saved elements after it, and the flags and IsDirty are cleared last.
            QuestionScreenSave();

            // A null or whitespace argument is passed on as an empty string; otherwise its text
            // becomes the save argument.
            screenService.Save((e != null && !string.IsNullOrWhiteSpace(e.ToString())) ? e.ToString() : string.Empty);
            UpdateScreenName(ScreenDesignItemType.Content);
            UpdateScreenName(ScreenDesignItemType.Screen);

            ResetScreenSaveFlag();

            screenService.IsDirty = false;
        }

        /// <summary>
        /// 保存時に画面名のツリー上での更新を行います。
        /// </summary>
        /// <param name="screenDesignItemType">スクリーンデザインアイテムタイプ</param>
        private void UpdateScreenName(ScreenDesignItemType screenDesignItemType)
        {
            // Each loaded id of this type gets its tree node's PanelName refreshed, then the tree
            // is written back to the service and the tree view is told which screen is selected.
            var ids = screenService.GetLoadedElementIds(screenDesignItemType);
            var tree = screenService.GetTreeModel(screenDesignItemType) as ITreeModel;
            if (tree == null)
            {
                return;
            }

            foreach (var screenId in ids)
            {
                UpdateScreenName(tree, screenId);
            }

            screenService.SetTreeModel(tree);

            this.eventAggregator.GetEvent<PanelTreeViewUpdateTreeEvent>().Publish(SelectedScreen.Id());
        }

        /// <summary>
        /// 保存時に画面名のツリー上での更新を行います。
        /// </summary>
        /// <param name="tree">データ</param>
        /// <param name="id">画面ID</param>
        private void UpdateScreenName(ITreeModel tree, int id)
        {
            // Depth first: a matching panel node copies the element's Name and ends that branch,
            // while folders pass the id to all their children, so every node with that id is
            // updated.
            if (tree is IPanelTreeModel)
            {
                var pTree = tree as IPanelTreeModel;

                if (pTree.PanelId == id)
                {
                    var screenDesignItemtype = CommonHelper.Parse(pTree.Type);
                    var element = screenService.GetElement(id, screenDesignItemtype);
                    pTree.PanelName = element.Name;
                    return;
                }
            }
            else if (tree is IScreenFolderModel)
            {
                var fTree = tree as IScreenFolderModel;
                foreach (var child in fTree.Children)
                {
                    UpdateScreenName(child, id);
                }
            }
        }
        #endregion
    }
}
