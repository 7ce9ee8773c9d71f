/*
 * Project-explorer entry for converters. LoadData adds a single folder child and fills in its
 * count from the converter service, which is found through the project's store info. Later
 * object-modified notifications about converters trigger a recount, and ClearData empties the
 * children. Navigation to either converter view key resolves to that folder. AfterLoad publishes
 * the parent's explorer composition key to ConvertersScreenController. Cut, copy, paste and delete
 * are all refused at this level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;
using static Bellero.Shared.Exceptions;

namespace Bellero.Modules.Converters.ViewModels
{
  public class ConverterExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel, ISupportsClearDataOnProjectClose, IRequiresObjectModifiedNotification
  {
    #region Fields

    private readonly IServiceClientFactory _serviceClientFactory;
    private readonly ObservableCollection<ExplorerItemBase> _children;

    #endregion

    #region Constructors

    public ConverterExplorerItemViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider)
    {
      _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
      _children = new ObservableCollection<ExplorerItemBase>();
    }

    #endregion

    #region Properties

    public int OrderId => GetOrderId();
    public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Converters.Localization", "TXT_CONVERTERS");
    public override string IconName => "Converter";

    public override IList<ExplorerItemBase> Children => _children;
    /// <summary>
    /// Null when the parent is not a project explorer manager; the service lookup below then passes
    /// null store info.
    /// </summary>
    public override StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

    #endregion

    #region Methods

    #region Navigation

    protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
    {
      // Answers by object type alone; the ids are not looked up.
      return Task.FromResult(objectType is ObjectType.Converter);
    }

    protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
    {
      // Only the converter folder produces navigation args, and they target the explorer view key.
      return explorerItem is not ConverterExplorerItem ? null : new NavigateToViewEventArgs(ViewKeys.UserDefinedConverterExplorer);
    }

    protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(NavigateToViewEventArgs arg)
    {
      IList<ExplorerItemBase> foundExplorerItems = new List<ExplorerItemBase>(1);

      // nameof yields the same text as the key constants, so this matches either converter view
      // key. The folder is the only match, and First throws if LoadData has not added it yet; any
      // other key returns an empty list.
      if (arg.ViewKey is nameof(ViewKeys.UserDefinedConverterEditor) or nameof(ViewKeys.UserDefinedConverterExplorer))
      {
        foundExplorerItems.Add(_children.First());
      }

      return Task.FromResult(foundExplorerItems);
    }

    #endregion

    #region Events

    private IConverterService GetConverterService()
    {
      var service = _serviceClientFactory.GetInstance<IConverterService>(StoreInfo);
      // A missing service is raised as an invalid-operation error right here.
      if (service == null)
      {
        throw InvalidOperation("ConverterService is not initialized.");
      }

      return service;
    }

    public override async Task LoadData()
    {
      // The folder must exist before the count is fetched, because UpdateConverterCountAsync
      // writes into the first child.
      _children.Add(new ConverterExplorerItem(this, this));

      await UpdateConverterCountAsync().ConfigureAwait(true);
    }

    public override Task AfterLoad()
    {
      // This is the key that GetExplorerViewKey on the screen controller returns.
      ConvertersScreenController.ExplorerViewCompositionKey = Parent.ExplorerViewCompositionKey;

      return Task.CompletedTask;
    }

    #endregion

    #region CutCopyPaste

    /// <summary>
    /// Every clipboard and delete operation is disabled: the Can methods return false, and the
    /// actions do nothing or return null backup data.
    /// </summary>
    public override bool CanDelete()
    {
      return false;
    }

    public override Task Delete(UndoableAction undoableAction, System.Threading.CancellationToken cancellationToken = default)
    {
      return Task.CompletedTask;
    }

    public override bool CanCopy()
    {
      return false;
    }

    public override Task<BackupData> Copy(UndoableAction undoableAction, System.Threading.CancellationToken cancellationToken = default)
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

    public override Task Paste(ClipboardInfo clipboardInfo, System.Threading.CancellationToken cancellationToken = default)
    {
      return Task.CompletedTask;
    }

    #endregion CutCopyPaste

    #region Selected item

    public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
    {
    }

    #endregion Selected item

    private static int GetOrderId()
    {
      // Parsed with the TryParseToInt32OrDefault extension from the ConverterUniverseOrder app
      // setting on each access.
      return ConfigurationManager.AppSettings["ConverterUniverseOrder"].TryParseToInt32OrDefault();
    }

    #endregion Methods

    public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
    {
      // Ignores null arguments, a null type list, and notifications that name no converter type.
      if (objectModifiedEventArgs?.ObjectTypes == null || objectModifiedEventArgs.ObjectTypes.All(x => x != ObjectType.Converter))
      {
        return;
      }

      var addedConverters = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Added);
      var deletedConverters = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Deleted);

      // Recounts when either change set is non-null, even if it is empty. The total is fetched
      // again rather than adjusted by the changes.
      if (addedConverters != null || deletedConverters != null)
      {
        await UpdateConverterCountAsync().ConfigureAwait(true);
      }
    }

    private async Task UpdateConverterCountAsync()
    {
      // Counts all converters in the store. The result reaches the folder only if the first child
      // is a ConverterExplorerItem.
      var count = await GetConverterService().GetAllCountAsync<Converter>().ConfigureAwait(true);

      (_children[0] as ConverterExplorerItem)?.UpdateConverterCount(count);
    }

    public void ClearData()
    {
      // After this, the folder is gone until LoadData runs again.
      _children.Clear();
    }
  }
} // namespace Bellero.Modules.Converters.ViewModels.ConverterExplorerItemViewModel.cs
