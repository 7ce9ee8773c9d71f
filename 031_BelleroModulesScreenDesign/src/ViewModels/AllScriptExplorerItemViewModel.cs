/*
 * Acts as the script folder node in the project explorer, showing one child, a
 * GlobalScriptsExplorerItem, which LoadData adds and ClearData removes. Delete, copy and paste are
 * all turned off. Property objects are fetched from the screen design service, with one request
 * per object type. Navigation to a script opens the text or block editor, depending on the script
 * mode setting. A navigation request is matched to the child when it targets the global script,
 * and selection changes are passed on to the screen design mediator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed class AllScriptExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, ISupportsClearDataOnProjectClose, IScreenDesignMediatorComponent, IScreenAssociated
    {
        private readonly IScreenDesignService _service;

        private readonly ObservableCollection<ExplorerItemBase> _children;

        /// <summary>
        /// Both checks run before _children is created, so a missing factory or a service that
        /// cannot be resolved stops construction at once.
        /// </summary>
        public AllScriptExplorerItemViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            if (serviceClientFactory == null)
            {
                throw new ArgumentNullException(nameof(serviceClientFactory));
            }

            _service = serviceClientFactory.GetInstance<IScreenDesignService>();

            if (_service == null)
            {
                throw Bellero.Shared.Exceptions.InvalidOperation("ScreenDesignService is not initialized.");
            }

            _children = new ObservableCollection<ExplorerItemBase>();
        }

        public override string DisplayName
        {
            get { return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_SCRIPTS"); }
        }

        public override string IconName
        {
            get { return ScreenExplorerIcons.Scripts; }
        }

        public override IList<ExplorerItemBase> Children

        {
            get { return _children; }
        }

        /// <summary>
        /// This is null unless Parent implements IProjectExplorerViewModelManager.
        /// </summary>
        public override StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        public override bool CanDelete()
        {
            return false;
        }

        /// <summary>
        /// CanDelete returns false, so callers that check it first never reach this throw.
        /// </summary>
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            throw new System.NotSupportedException();
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult<BackupData>(null);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The null check sits in this method, which is not async, so the ArgumentNullException is
        /// thrown when the call is made rather than being stored in the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();
            // Grouping by Type means one service call per object type. For example, two Source
            // infos and one Block info give two calls, and their results are appended in group
            // order.
            foreach (var ug in objectInfo.GroupBy(o => o.Type))
            {
                var ids = ug.Select(g => g.UniqueId).ToList();
                await propertyObjects.AddRangeAsync(_service.GetPropertyObjectsAsync(ids, ug.Key, cancellationToken)).ConfigureAwait(true);
            }

            return propertyObjects;
        }

        /// <summary>
        /// Reports every object as existing without looking at the ids.
        /// </summary>
        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<System.Guid> ids)
        {
            return Task.FromResult(true);
        }

        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            if (!(explorerItem is IScreenDesignExplorerItem screenDesignExplorerItem))
            {
                return null;
            }

            // An item with no ObjectId navigates with Guid.Empty as the script id.
            var scriptUid = screenDesignExplorerItem.ObjectId ?? default(System.Guid);

            // The editor view key is chosen by ScriptModeConfiguration.IsTextScriptMode, and the
            // same scriptUid serves as both the view argument and the identifiers of the Source
            // navigation object.
            return new NavigateToViewEventArgs(
                ScriptModeConfiguration.IsTextScriptMode
                    ? "TextScriptEditorView"
                    : "BlockEditorView",
                scriptUid)
            {
                ObjectsToNavigate =
                {
                    new NavigationObjectIdentifier(ObjectType.Source, null, scriptUid, scriptUid)
                }
            };
        }

        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg)
        {
            // The first child is the GlobalScriptsExplorerItem that LoadData adds.
            var screenExplorerItem = Children?.FirstOrDefault();
            IList<ExplorerItemBase> matchingItems = new List<ExplorerItemBase>(1);

            // A request matches if its view key is "GlobalScriptExplorer", or if any Source or
            // Block object in it has a ScreenUniqueId equal to the global script id or lists that
            // id among its ParentIds.
            if (arg.ViewKey == "GlobalScriptExplorer" ||
                arg.ObjectsToNavigate.Any(x => (x.ObjectType == ObjectType.Source || x.ObjectType == ObjectType.Block) &&
                                               ((x.ScreenUniqueId.HasValue && x.ScreenUniqueId == ScriptBlockHelper.GlobalScriptId) || x.ParentIds.Contains(ScriptBlockHelper.GlobalScriptId))))
            {
                matchingItems.Add(screenExplorerItem);
            }

            return Task.FromResult(matchingItems);
        }

        public override Task LoadData()
        {
            // Each call appends a new child, so ClearData must run before loading again to avoid
            // duplicates.
            var explorerItem = new GlobalScriptsExplorerItem(this, this);
            _children.Add(explorerItem);
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public override Task AfterLoad()
        {
            // Copies the parent's composition key into static state on
            // ScreenDesignScreenController, so Parent must already be set when this runs.
            ScreenDesignScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }

        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
            if (explorerItem is IScreenDesignExplorerItem screenDesignMediatorItem)
            {
                // Only IScreenDesignExplorerItem selections reach the mediator, with this node as
                // the sender.
                ScreenDesignConcreteMediator.Send(this, screenDesignMediatorItem);
            }
        }

        public int OrderId
        {
            get
            {
                return GetOrderId();
            }
        }

        private static int GetOrderId()
        {
            // The app setting is read again on every OrderId access, and 0 is passed as the
            // default for when parsing fails.
            return ConfigurationManager.AppSettings["ScriptsUniverseOrder"].TryParseToInt32OrDefault(0);
        }

        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            var resultArg = new SelectedObjectArgs();
            // ConvertToPropertyObjects here always returns an empty list, so SelectedObjects ends
            // up empty.
            resultArg.SelectedObjects = await ConvertToPropertyObjects(selectedItems).ConfigureAwait(true);

            return resultArg;
        }

        protected override Task<IList<PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            return Task.FromResult((IList<PropertyObject>)new List<PropertyObject>());
        }

        public void ClearData()
        {
            _children?.Clear();
        }

        public void ScreenDesignMessageFromMediator(object message)
        {
            //no op
        }

        /// <summary>
        /// Links this node to the global script id that the navigation matching also checks.
        /// </summary>
        public System.Guid ScreenUniqueId => ScriptBlockHelper.GlobalScriptId;
    }
}
