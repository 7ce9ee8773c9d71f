/*
 * Holds the screen service's project limits, its validation refresh when the target device
 * changes, and two nested helpers for unloading screen models in the background. ScreenDisposer
 * keeps a queue of screen models handed to RegisterDispose. After Initialize starts its
 * long-running worker, the worker saves each queued model, updates its binding data through
 * UpdateUnloadedPanelBindingInfo, and then disposes it. DictionaryWrapper presents one type's
 * loaded screens together with that type's queued ones. Reading a key through it pulls a queued
 * screen back before the worker disposes it. Initialize must run before RegisterDispose or
 * ForceSaveAndDispose, and Shutdown stops the worker loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WPFLocalizeExtension.Extensions;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Helper;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Infrastructure.Constants;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using System.IO;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal, IScreenServiceNavigationHelper
    {
        public void DirtyTracking(bool tracking)
        {
            // Passing true sets the skip flag, so true turns dirty tracking off rather than on.
            skipDirtyTracking = tracking;
        }

        /// <summary>
        /// 取得專案中指定物件的總數。
        /// </summary>
        /// <param name="topLevel">開始搜尋的根物件</param>
        /// <param name="screenDesignItemType">要搜尋的物件類型。</param>
        /// <returns>類型為screenDesignItemType的物件的總數。</returns>
        public int GetTotalNumberOfBy(ScreenDesignItemType topLevel, ScreenDesignItemType screenDesignItemType)
        {
            // The recursive walk adds to this counter by reference, so a root that is null or has
            // no matching panels yields 0.
            var number = 0;
            // Panels are matched by comparing their Type string with the enum name. For example, a
            // folder holding two matching panels and a subfolder with one more gives 3.
            UpdateNodeCount(GetTreeModel(topLevel) as ITreeModel, screenDesignItemType.ToString(), ref number);
            return number;
        }

        /// <summary>
        /// 取得最大Content數量。
        /// </summary>
        /// <returns>Content最大数量。</returns>
        public int GetMaxContents()
        {
            return maxContents;
        }


        /// <summary>
        /// 指定總數。
        /// </summary>
        /// <param name="screenCount">Screen项目總數。</param>
        /// <param name="noOfContents">Content项目總數。</param>
        /// <param name="objectsCount">Object项目總數。</param>
        /// <param name="contentsCount">Content项目總數。</param>
        public void SetMaxScreenItems(int screenCount, int noOfContents, int objectsCount, int contentsCount)
        {
            // Parameters are mapped by position, not by name: noOfContents becomes maxContents and
            // contentsCount becomes maxContentsObjects.
            maxScreens = screenCount;
            maxContents = noOfContents;
            maxObjects = objectsCount;
            maxContentsObjects = contentsCount;
            // Every item is revalidated against the new limits, and incremental generation is then
            // switched off.
            ValidateAll(this);
            UpdateScreenGenerate(false);
        }

        public void TargetChanged(ITarget target)
        {
            // Only screens that are currently loaded are revisited; type names are compared as
            // exact, case-sensitive strings.
            foreach (var screen in loadedNavigationScreens)
            {
                screen.Value.Descendants().ForEach(propertyObject =>
                    {
                        if (propertyObject.Type == "PictureDisplay")
                            ValidateDataDriveLocationProperty(target, propertyObject);

                        if (propertyObject.Type == "FileManager")
                        {
                            // A FileManager has two storage slots, so each one is checked against
                            // the new target and flagged separately.
                            ValidateStorageLocationProperty(target, propertyObject, "Storages.0.Storage");
                            ValidateStorageLocationProperty(target, propertyObject, "Storages.1.Storage");
                        }
                    });
            }
        }

        public void UpdateChildrenErrors(IScreen screen)
        {
            // The null test below is on screen, so the validation call relies on every non-null
            // screen also implementing IModelValidate.
            IModelValidate screenValidate = screen as IModelValidate;
            if (screen != null)
            {
                screenValidate.ValidateAll();
                screen.Descendants().OfType<IModelValidate>().ForEach(x =>
                {
                    // Containers are checked first and use ValidateAllProperties instead of
                    // ValidateAll.
                    if (x is IContainerValidate)
                    {
                        ((IContainerValidate)x).ValidateAllProperties();
                    }
                    else
                    {
                        x.ValidateAll();
                    }
                });
            }
        }

        public void UpdateScreenGenerate(bool generate)
        {
            incrementalBuild = generate;
        }

        bool IScreenServiceNavigationHelper.ValidateOneItem(KeyValuePair<int, IScreenModel> item)
        {
            return ValidateOneItem(item);
        }

        public void SetProjectFilePath(string path)
        {
            ProjectFileName = path;
        }

        public void UpdateFeedbackMessage(IScreen screen)
        {
            // Republishes the screen's current name so listeners refresh; nothing is sent when no
            // publisher is set.
            EventPublisher?.Publish<PropertyObjectNameChanged>(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(screen, screen.Name)));
        }

        public void UpdateUnloadedPanelBindingInfo(IScreenModel screenModel)
        {
            if (screenModel != null)
            {
                var screenSvPath = GetSavePath(screenModel);

                // The save folder is created on demand, so the binding data for an unloaded panel
                // always has a folder to go to.
                if (!_serviceFileHelper.IsFolderExist(screenSvPath))
                {
                    _serviceFileHelper.CreateDirectory(screenSvPath);
                }

                Path.ChangeExtension(Path.Combine(screenSvPath, "panel" + screenModel.Id.ToString(CultureInfo.InvariantCulture)), BindingDataFileExtension);
                // The binding info is built from the model's save dictionary. The binding service
                // is called only when at least one entry results.
                var savedDict = screenModel.GetSaveDictionary() as Dictionary<string, object>;
                Dictionary<string, object> dataDict = this.PrepareBindingInfo(savedDict, screenModel);
                if (dataDict.Count > 0)
                {
                    this._bindingService.UpdateDataAfterUnload(screenModel.Id, screenModel.Type, dataDict);
                }
            }
        }

        private void OnDisposerStateChanged(object sender, ScreenDisposerStateChangedArgs e)
        {

        }

        private void UpdateNodeCount(ITreeModel model, string type, ref int count)
        {
            // Panels are leaves and folders are recursed. Any other model, or a null one, matches
            // neither case and adds nothing.
            switch (model)
            {
                case IPanelTreeModel panelTreeModel:
                    if (panelTreeModel.Type == type)
                    {
                        count++;
                    }

                    return;
                case IScreenFolderModel screenFolderModel:
                    foreach (var child in screenFolderModel.Children.OfType<ITreeModel>())
                    {
                        UpdateNodeCount(child, type, ref count);
                    }

                    break;
            }
        }

        /// <summary>
        /// 執行ScreenServicesNavigationHelper記錄器的動作。
        /// </summary>
        /// <param name="id">螢幕編號</param>
        /// <param name="screenDesignItemType">螢幕類型</param>
        /// <param name="action">動作</param>
        void IScreenServiceNavigationHelper.DoAction(int id, ScreenDesignItemType screenDesignItemType, Action<IScreen> action)
        {
            DoAction(id, screenDesignItemType, action);
        }

        private void AddErrorToObject(bool addError, string propertyName, IPropertyObject propertyObject)
        {
            // Objects that do not implement IModelValidate are silently skipped.
            var modelObject = propertyObject as IModelValidate;
            if (modelObject != null)
            {
                ErrorIdentifier errId = null;
                // The same identifier is recorded in both cases, at Error level when the check
                // fails and at NoError level when it passes.
                if (addError)
                {
                    errId = new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_STORAGE", string.Empty);
                }
                else
                {
                    errId = new ErrorIdentifier(ErrorLevels.NoError, "ERROR_INVALID_STORAGE", string.Empty);
                }

                modelObject.AddErrorOnModel(propertyName, errId);
            }
        }

        private void ValidateDataDriveLocationProperty(ITarget target, IPropertyObject prop)
        {
            var pro = prop.Properties.GetProperty("DataDriveInRuntime");
            var showError = ValidationHelper.ValidateDataDriveLocationProperty(target, prop, pro);
            AddErrorToObject(showError, "DataDriveInRuntime", prop);
        }

        private void ValidateStorageLocationProperty(ITarget target, IPropertyObject prop, string properytName)
        {
            // A dotted path such as "Storages.0.Storage" is split into "Storages", "0" and
            // "Storage" to reach the nested property. The error is still filed under the full
            // dotted name.
            var pro = prop.Properties.GetProperty(properytName.Split('.'));
            var showError = ValidationHelper.ValidateStorageLocationProperty(target, prop, pro);
            AddErrorToObject(showError, properytName, prop);
        }

        /// <summary>
        /// A plain data holder for a panel's file path, id and design item type.
        /// </summary>
        internal class PanelIndex : IPanelIndex
        {
            public string FilePath
            {
                get;
                set;
            }

            public int Id
            {
                get;
                set;
            }

            public ScreenDesignItemType Type
            {
                get;
                set;
            }
        }

        internal class ScreenDisposer : IScreenDisposer, IDisposable
        {
            /// <summary>
            /// These bound the worker's idle wait, which grows one second per idle pass up to a
            /// ten-second ceiling.
            /// </summary>
            private const int MAXIMUM_SLEEP_TIME = 10000;
            private const int MINIMUM_SLEEP_TIME = 1000;
            /// <summary>
            /// The key pairs a screen id with the output name of its type, so equal ids of
            /// different types are queued separately.
            /// </summary>
            private ConcurrentDictionary<Tuple<int, string>, IScreenModel> dict = new ConcurrentDictionary<Tuple<int, string>, IScreenModel>();
            private Task backgroundworker;
            /// <summary>
            /// This is true while the worker is saving one item, so waiters can tell an in-flight
            /// save from an empty queue.
            /// </summary>
            private bool isDisposing;
            private bool isRunning;
            private CancellationTokenSource tokenSourceOfSleep;

            private bool disposedValue;

            public event ScreenDisposerStateChanged StateChanged;

            public bool ContainsScreen(ScreenDesignItemType type, int id)
            {
                var key = new Tuple<int, string>(id, ScreenService.ConvertDesignItemType2OutputNameDefinition(type));
                return this.dict.ContainsKey(key);
            }

            public int CountOfCandidate(ScreenDesignItemType type)
            {
                // Counts the queued screens whose key carries the output name of the given type.
                return this.dict.Keys.Where(x => x.Item2 == ScreenService.ConvertDesignItemType2OutputNameDefinition(type)).Count();
            }

            public bool ForceSaveAndDispose()
            {
                //利用強制大家休眠來做清洗，一般情況而言這一個迴圈是不會跑的，除非有大量的資料被加入到這一個list，這意味著至少
                //tokensource被使用了。
                if (this.tokenSourceOfSleep == null)
                    throw new InvalidOperationException();

                //1. Cancel tokensource
                this.tokenSourceOfSleep.Cancel();
                this.tokenSourceOfSleep = new CancellationTokenSource();

                //防止無限迴圈。
                var count = this.dict.Count;

                // The loop also waits out an in-flight save after the queue has emptied, because
                // the worker removes an item only after saving it.
                while (this.dict.Count != 0 || this.isDisposing)
                {
                    if (this.backgroundworker.IsFaulted && this.backgroundworker.Exception != null)
                    {
                        // A failed worker can never drain the queue, so its exception is rethrown
                        // instead of waiting forever.
                        throw this.backgroundworker.Exception;
                    }

                    Task.Delay(10).Wait();

                    if (this.dict.Count <= count)
                    {
                        count = this.dict.Count;
                    }
                    else
                    {
                        //突然間多了項目，不是只有我的項目，表示有問題，因此結束等待迴圈。
                        return false;
                    }
                }

                // Returns true only once the queue is empty and no save is running.
                return true;
            }

            public void Initialize(SynchronizationContext callbackcontext, IScreenService screenservice)
            {
                this.isRunning = true;
                this.tokenSourceOfSleep = new CancellationTokenSource();

                // LongRunning gives the polling loop its own thread rather than holding a pool
                // thread.
                this.backgroundworker = Task.Factory.StartNew(
                    () =>
                    {
                        this.backgroundworkMain(screenservice, callbackcontext, new SendOrPostCallback(this.callback));
                    },
                   TaskCreationOptions.LongRunning);
            }

            public IEnumerable<int> KeysOfCandidate(ScreenDesignItemType type)
            {
                // Returns a materialised list of ids, so callers get a snapshot that later queue
                // changes do not affect.
                return this.dict.Keys.Where(x => x.Item2 == ScreenService.ConvertDesignItemType2OutputNameDefinition(type)).Select(x => x.Item1).ToList();
            }

            public bool RegisterDispose(IScreenModel screen)
            {
                //服務已經停止。
                if (!this.isRunning)
                {
                    return false;
                }

                if (screen == null)
                {
                    return false;
                }

                if (this.backgroundworker.IsFaulted && this.backgroundworker.Exception != null)
                {
                    throw this.backgroundworker.Exception;
                }

                IScreenModel removed = null;
                var key = new Tuple<int, string>(screen.Id, ScreenService.ConvertDesignItemType2OutputNameDefinition(CommonHelper.Parse(screen.Type)));
                // A screen already queued under the same id and type is kept; the new instance is
                // not stored, yet the call still reports success.
                if (this.dict.TryGetValue(key, out removed))
                {
                    return true;
                }

                this.dict.TryAdd(key, screen);
                return true;
            }

            public void Shutdown()
            {
                this.isRunning = false;

                // Clearing the queue drops the waiting models without saving or disposing them.
                this.dict.Clear();

                if (this.tokenSourceOfSleep != null)
                {
                    // Cancelling before disposing wakes a sleeping worker so that it can see
                    // isRunning is false and leave its loop.
                    this.tokenSourceOfSleep.Cancel();
                    this.tokenSourceOfSleep.Dispose();
                    this.tokenSourceOfSleep = null;
                }

                if (this.backgroundworker != null)
                {
                    this.backgroundworker = null;
                }
            }

            /// <summary>
            /// 碰到Screen被選取時，Screen在Disposer裡面，先拿回來丟給Invoker。
            /// </summary>
            public IScreenModel TryRemoveScreen(ScreenDesignItemType type, int id)
            {
                IScreenModel removed = null;
                var key = new Tuple<int, string>(id, ScreenService.ConvertDesignItemType2OutputNameDefinition(type));

                // Removing the entry here means the worker can no longer find it, so the returned
                // model is not disposed.
                if (this.dict.TryRemove(key, out removed))
                {
                    return removed;
                }

                return null;
            }

            private void backgroundworkMain(IScreenService screenservice, SynchronizationContext context, SendOrPostCallback callback)
            {
                // idlecount starts at 0, so the first idle wait is 0 ms and the loop rechecks the
                // queue at once.
                var idlecount = 0;

                while (this.isRunning)
                {
                    //已經沒有東西了。
                    if (this.dict.Count == 0)
                    {
                        // The wait is one second times the idle count, capped at ten seconds. For
                        // example, a count of 3 waits 3000 ms and a count of 12 gives 12000, which
                        // is capped to 10000.
                        var sleep = ScreenDisposer.MINIMUM_SLEEP_TIME * idlecount > ScreenDisposer.MAXIMUM_SLEEP_TIME ? ScreenDisposer.MAXIMUM_SLEEP_TIME : ScreenDisposer.MINIMUM_SLEEP_TIME * idlecount; //最多等10秒讓他休息。
                        try
                        {
                            // Cancelling the token source signals this handle, so
                            // ForceSaveAndDispose or Shutdown end the wait early.
                            this.tokenSourceOfSleep.Token.WaitHandle.WaitOne(sleep);
                        }
                        catch (TaskCanceledException)
                        {
                            //Swallow the exception
                        }
                        catch (Exception)
                        {
                            //Ignore the exception
                        }
                        idlecount++;
                    }
                    else
                    {
                        this.isDisposing = true;
                        // Resetting to 1 makes the first idle wait after some work last one
                        // second, not zero.
                        idlecount = 1;  //重來算。
                        // Only one queued item is handled per pass, and the queue is checked again
                        // after each save.
                        var first = this.dict.FirstOrDefault();
                        var model = first.Value;

                        if (model != null)
                        {
                            this.SaveAndDispose(screenservice, first.Key, model);
                        }
                        this.isDisposing = false;
                    }
                }
            }

            private void callback(object state)
            {
                if (state != null)
                {
                    // A state of any other type becomes null arguments for the handlers.
                    ScreenDisposerStateChangedArgs args = state as ScreenDisposerStateChangedArgs;
                    this.StateChanged?.Invoke(this, args);
                }
            }

            private void SaveAndDispose(IScreenService screenservice, Tuple<int, string> key, IScreenModel model)
            {
                //儲存
                screenservice.SaveScreen(model);

                //解決掉。
                IScreenModel removed = null;
                this.dict.TryRemove(key, out removed);

                // If the screen was reclaimed during the save, the removal finds nothing, and the
                // model is neither rebound nor disposed.
                if (removed != null)
                {
                    screenservice.UpdateUnloadedPanelBindingInfo(removed);
                    removed.Dispose();
                }
            }

            #region destruction pattern

            // This code added to correctly implement the disposable pattern.
            public void Dispose()
            {
                this.Dispose(true);
            }

            // Protected implementation of Dispose pattern.
            protected virtual void Dispose(bool disposing)
            {
                // The flag makes repeated Dispose calls run Shutdown only once.
                if (!this.disposedValue)
                {
                    if (disposing)
                    {
                        this.Shutdown();
                    }

                    this.disposedValue = true;
                }
            }
            #endregion destruction pattern
        }

        /// <summary>
        /// 代表場景資料字典的資料結構，依照情況，字典實作將會有：
        /// <list type="bullet">
        /// <item>主執行緒字典實作。</item>
        /// <item>摧毀中字典實作。</item>
        /// </list>
        /// 本實作就是兩種實作的橋接器字典，當然實際資料來源會來自上面兩種之一。
        /// </summary>
        internal class DictionaryWrapper : IDictionary<int, IScreenModel>
        {
            /// <summary>
            /// This is the shared queue of screens waiting to be disposed; the wrapper only sees
            /// entries of its own type.
            /// </summary>
            private IScreenDisposer _disposer;
            /// <summary>
            /// Holds the screens that are live; queued screens are moved in here whenever a key
            /// lookup reclaims them.
            /// </summary>
            private IDictionary<int, IScreenModel> innerdictionary = new Dictionary<int, IScreenModel>();
            private ScreenDesignItemType _type;

            /// <summary>
            /// 實例化包裹器。
            /// </summary>
            /// <param name="disposer">創造出來的摧毀中代理人。</param>
            /// <param name="type">要代理的內部目標。</param>
            public DictionaryWrapper(IScreenDisposer disposer, ScreenDesignItemType type)
            {
                this._disposer = disposer;
                this._type = type;
            }

            public int Count
            {
                get
                {
                    // The two sources are summed; a screen is never in both, because reclaiming
                    // moves it out of the queue.
                    var count = this._disposer.CountOfCandidate(this._type);
                    return this.innerdictionary.Count + count;
                }
            }

            public bool IsReadOnly => this.innerdictionary.IsReadOnly;

            public ICollection<int> Keys
            {
                get
                {
                    // The queued ids come from a snapshot list, and the union removes any overlap
                    // with the live keys.
                    var disposerkeys = this._disposer.KeysOfCandidate(this._type);
                    if (disposerkeys.Count() == 0)
                    {
                        return this.innerdictionary.Keys;
                    }
                    else
                    {
                        return this.innerdictionary.Keys.Union(disposerkeys).ToList();
                    }
                }
            }

            /// <summary>
            /// Values and enumeration cover only live screens, not those still queued for disposal.
            /// </summary>
            public ICollection<IScreenModel> Values => this.innerdictionary.Values;

            public IScreenModel this[int key]
            {
                get
                {
                    // Reading by key first reclaims a queued screen, so it comes back undisposed.
                    // A key found in neither place throws KeyNotFoundException.
                    this.TryGetFromDisposer(key);
                    return this.innerdictionary[key];
                }

                set { this.innerdictionary[key] = value; }
            }

            public void Add(int key, IScreenModel value)
            {
                this.innerdictionary.Add(key, value);
            }

            public void Add(KeyValuePair<int, IScreenModel> item)
            {
                this.innerdictionary.Add(item);
            }

            public void Clear()
            {
                this.innerdictionary.Clear();
            }

            public bool Contains(KeyValuePair<int, IScreenModel> item)
            {
                return this.innerdictionary.Contains(item);
            }

            public bool ContainsKey(int key)
            {
                // This has a side effect: a queued screen with this key is moved back and will no
                // longer be disposed.
                this.TryGetFromDisposer(key);
                return this.innerdictionary.ContainsKey(key);
            }

            public bool ContainsScreen(int id, ScreenDesignItemType type)
            {
                // Unlike ContainsKey, this checks both places without reclaiming the screen, so a
                // queued screen stays queued.
                return this.innerdictionary.ContainsKey(id) || this._disposer.ContainsScreen(type, id);
            }

            public void CopyTo(KeyValuePair<int, IScreenModel>[] array, int arrayIndex)
            {
                this.innerdictionary.CopyTo(array, arrayIndex);
            }

            public IEnumerator<KeyValuePair<int, IScreenModel>> GetEnumerator()
            {
                return this.innerdictionary.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.innerdictionary.GetEnumerator();
            }

            public bool Remove(KeyValuePair<int, IScreenModel> item)
            {
                return this.innerdictionary.Remove(item);
            }

            public bool Remove(int key)
            {
                // The screen is reclaimed before removal, so removing a key also withdraws it from
                // the disposal queue without disposing it.
                this.TryGetFromDisposer(key);
                return this.innerdictionary.Remove(key);
            }

            public bool TryGetValue(int key, out IScreenModel value)
            {
                this.TryGetFromDisposer(key);
                return this.innerdictionary.TryGetValue(key, out value);
            }

            private bool TryGetFromDisposer(int key)
            {
                var result = false;
                // The queue is consulted only on a miss, so a live entry always takes precedence
                // over a queued one.
                if (!this.innerdictionary.ContainsKey(key))
                {
                    var screen = this._disposer.TryRemoveScreen(this._type, key);
                    if (screen != null)
                    {
                        this.innerdictionary[key] = screen;
                        result = true;
                    }
                }
                return result;
            }
        }
    }
}
