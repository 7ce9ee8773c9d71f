/*
 * Explorer root for the language module, holding a single LanguageExplorerItem child that LoadData
 * creates with a language service for the parent manager's store. AfterLoad passes the parent's
 * view composition key to LanguageTableScreenController through a static property. Navigation to
 * the language table editor or explorer views resolves to that child, and object modification
 * notices are forwarded to it. Delete, copy and paste are reported as unavailable, and their
 * operations do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.LanguageTable.UndoRedo;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;
using Domain.Core.PropertySystem;

#nullable enable

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class LanguageExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Holds one child once LoadData has run and is empty before that.
        /// </summary>
        private readonly ObservableCollection<ExplorerItemBase> _children;
        private readonly IDomainServiceProvider? _domainServiceProvider;

        public LanguageExplorerItemViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider? domainServiceProvider) : base(uiServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider;
            _children = new ObservableCollection<ExplorerItemBase>();
        }

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.LanguageTable.Localization", "TAB_LANGUAGETABLE_TITLE");

        public override string IconName => "LanguageTable";

        public override IList<ExplorerItemBase> Children => _children;

        /// <summary>
        /// Read from the LanguageUniverseOrder app setting on every access.
        /// </summary>
        public int OrderId => GetOrderId();

        public override StoreInfo? StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        private static int GetOrderId() => ConfigurationManager.AppSettings["LanguageUniverseOrder"].TryParseToInt32OrDefault();

        public override Task AfterLoad()
        {
            // The key is stored in a static member, so the controller sees the key of whichever
            // instance loaded last.
            LanguageTableScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;
            return Task.CompletedTask;
        }

        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            // Ids are not checked. Any id list of language tables or texts is treated as existing,
            // and every other type as missing.
            return Task.FromResult(objectType == ObjectType.LanguageTable || objectType == ObjectType.LanguageText);
        }

        protected override NavigateToViewEventArgs? CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            // Only the language child navigates, always to the explorer view.
            if (explorerItem is not LanguageExplorerItem)
            {
                return null;
            }

            return new NavigateToViewEventArgs("LanguageTableExplorer");
        }

        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg)
        {
            IList<ExplorerItemBase> explorerItems = new List<ExplorerItemBase>(1);
            // Both the editor view, which undo navigation targets, and the explorer view map to
            // the first child. First throws if LoadData has not added it yet.
            if (arg.ViewKey is "LanguageTableEditor" or "LanguageTableExplorer")
            {
                explorerItems.Add(_children.First());
            }

            return Task.FromResult(explorerItems);
        }

        public override Task LoadData()
        {
            var service = _domainServiceProvider?.GetService<IServiceFactory>();
            // The service factory and language service come from the domain provider and the
            // current StoreInfo. The null-forgiving operators pass the result on as is.
            _children.Add(new LanguageExplorerItem(this, this, service?.GetService<ILanguageService>(StoreInfo!)!));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copy, delete and paste are all disabled for this root, and their operations return
        /// without effect.
        /// </summary>
        public override bool CanDelete() => false;

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        public override bool CanCopy() => false;

        public override Task<BackupData?> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<BackupData?>(null);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo) => false;

        public override bool BeforePaste(ClipboardInfo clipboardInfo) => false;

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
        }

        protected override Task<IList<PropertyObject>?> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            return Task.FromResult<IList<PropertyObject>?>(null);
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Forwarding happens only when exactly one child exists and that child takes
            // notifications.
            if (_children?.Count == 1 && _children[0] is IRequiresObjectModifiedNotification child)
            {
                return child.OnObjectModifiedAsync(objectModifiedEventArgs);
            }

            return Task.CompletedTask;
        }
    }
}
