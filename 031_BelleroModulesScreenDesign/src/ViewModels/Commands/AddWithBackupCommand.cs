/*
 * Adds graphic objects to a screen as an undoable command whose backup data records the objects'
 * unique ids. On its first run, AddAsync can give the objects fresh ids and names, or keep them
 * for a duplicate, and it rewrites embedded resources for paste and duplicate. It then checks the
 * screen limits, applies default values for a plain add, and passes the objects to
 * UndoHelper.AddAsync with the backup folder path. DeleteAsync removes them again by id through
 * UndoHelper. The one-shot flag _updateIdNameAndResources and PropertyObjectBackupData.Ids are the
 * state shared between the constructor and these steps.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Core.Localization;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.ScreenDesign.Helpers;
    using Bellero.Shared;
    using Bellero.Shared.Extensions;
    using BelleRo.ScreenDesigner.Core.Editor;
    using Domain.Core.BindingSystem;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.ScreenDesign;

    /// <summary>
    /// Adds a graphic objects to a  screen with backup.
    /// </summary>
    internal partial class AddWithBackupCommand : AddPropertyObjectUndoCommandByBackup<GraphicObject>
    {
        /// <summary>
        /// Passed unchanged to UndoHelper on both add and delete, so both operations target the
        /// same container.
        /// </summary>
        private readonly Guid? _parentContainerId;
        /// <summary>
        /// True only for body-only commands, and cleared on the first AddAsync, so a later add of
        /// the same models keeps the ids and names assigned the first time.
        /// </summary>
        private bool _updateIdNameAndResources;

        /// <summary>
        /// Gets a string value which describes a command.
        /// </summary>
        public sealed override string CommandDescription => GetDescription();

        /// <summary>
        /// Used to open the screen, find its editor view model and canvas, and build the navigation
        /// target.
        /// </summary>
        protected readonly Guid ScreenId;

        /// <summary>
        /// Adds <paramref name="graphicObjects"/> to the screen, into the container <paramref name="parentContainerId"/>;
        /// with <paramref name="isBodyOnly"/> the objects get new ids, names and resources when they are first added.
        /// </summary>
        public AddWithBackupCommand(Guid screenId, Guid? parentContainerId, IList<GraphicObject> graphicObjects, UndoableAction undoableAction, bool isBodyOnly)
            : base(null, graphicObjects, new GraphicObjectBackupData(AppContextProvider.CurrentContext.CurrentStoreInfo, screenId, graphicObjects.Select(x => x.UniqueId).ToList()), undoableAction)
        {
            // The backup ids captured by the base call are the objects' current ids;
            // UpdateNameIdAndResources replaces that list when new ids are assigned.
            this.ScreenId = screenId;
            this._parentContainerId = parentContainerId;
            this._updateIdNameAndResources = isBodyOnly;
        }

        protected override async Task<ChangeInfoCollection> AddAsync(IList<GraphicObject> models, CancellationToken cancellationToken = default)
        {
            if (this._updateIdNameAndResources)
            {
                // The flag is cleared before the update runs, so an exception thrown from it still
                // leaves the flag off for the next call.
                this._updateIdNameAndResources = false;
                this.UpdateNameIdAndResources(models);
            }
            
            // The limit check sees the already renamed models; if it fails, nothing is added and
            // an empty change collection is returned.
            if (!LimitValidator.ValidateLimits(await ScreenDesignContext.Instance.OpenScreenAsync(this.ScreenId, cancellationToken).ConfigureAwait(true), models, true))
            {
                return ChangeInfoCollection.Empty;
            }

            // Default values are applied only for a plain Add; Paste and Duplicate keep the values
            // of the copied objects.
            if (UndoActionType == UndoableAction.Add)
            {
                await this.SetDefaultValuesOnAddAsync(models).ConfigureAwait(true);
            }
            // When there is no backup provider, a null folder path is passed on.
            return await UndoHelper.AddAsync(this.ScreenId, this._parentContainerId, models, this.BackupProvider?.BackupFolderPath, cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// A duplicate keeps its incoming ids, while every other action gets a new id and name from
        /// a generator built from the screen canvas.
        /// </summary>
        private void UpdateNameIdAndResources(IList<GraphicObject> models)
        {
            IResourceProviderFactory resourceProviderFactory = ScreenDesignContext.Instance.ServiceClientFactory.GetInstance<IResourceProviderFactory>();
            ScreenViewModel screenViewModel = ScreenDesignContext.Instance.GetScreenEditorViewModel(this.ScreenId);
            IResourceProviderService resourceProviderService = resourceProviderFactory.GetProvider(screenViewModel.StoreInfo);

            if (UndoActionType == UndoableAction.Duplicate)
            {
                this.PrepareResourcesAndBackUpIdsForDuplicate(models, resourceProviderService);
                return;
            }

            ScreenCanvas screenCanvas = ScreenDesignContext.Instance.GetScreenCanvas(this.ScreenId);
            UniqueNameGenerator nameGenerator = ScreenViewModel.GetNameGenerator(screenCanvas);
            // The list is rebuilt so the backup holds the newly assigned ids instead of the ids
            // captured in the constructor.
            this.PropertyObjectBackupData.Ids = new List<Guid>(models.Count);
            models.ForEach(x =>
            {
                ScreenViewModel.SetNewIdAndName(nameGenerator, x, false);
                this.PropertyObjectBackupData.Ids.Add(x.UniqueId);

                // Only Paste rewrites resources here; a plain Add gets new ids but keeps its
                // resource values as they are.
                if (UndoActionType == UndoableAction.Paste)
                {
                    PrepareResourcesForPaste(x, resourceProviderService);
                }
            });
        }

        private void PrepareResourcesAndBackUpIdsForDuplicate(ICollection<GraphicObject> models, IResourceProviderService resourceProviderService)
        {
            // Ids are recorded unchanged, because a duplicate does not go through SetNewIdAndName.
            this.PropertyObjectBackupData.Ids = new List<Guid>(models.Count);
            models.ForEach(x =>
            {
                this.PropertyObjectBackupData.Ids.Add(x.UniqueId);
                PrepareResourcesForPaste(x, resourceProviderService);
            });
        }

        /// <summary>
        /// Walks the object and all of its children. A navigation switch at any depth throws and
        /// aborts the preparation, and each embedded resource value is replaced by a map from the
        /// provider's resource path to its display value.
        /// </summary>
        private static void PrepareResourcesForPaste(GraphicObject graphicObject, IResourceProviderService resourceProviderService)
        {
            foreach (var item in graphicObject.EnumerateSelfAndAllChildren())
            {
                if (item.SubType == "NavigationSwitch")
                {
                    throw Bellero.Shared.Exceptions.InvalidOperation("navigation switch can not be pasted", null);
                }
                item.EnumerateLeafProperties().ForEach(property =>
                {
                    ResourceValue resourceValue = property.GetValue() as ResourceValue;
                    // Non-resource values and resources that are not embedded are left untouched.
                    if (resourceValue == null || resourceValue.Type != ResourceType.Embedded)
                    {
                        return;
                    }
                    item.SetValue(property.FullName, new ResourceFileNameMap(resourceProviderService.GetResourcePath(resourceValue), resourceValue.DisplayValue));
                });
            }
        }

        private Task SetDefaultValuesOnAddAsync(IList<GraphicObject> models)
        {
            // Font values are updated on all models, but the alarm group binding goes only to
            // objects of subtype AlarmSummary.
            ResourceValueUpdateHelper.UpdateFontValue(models);
            return this.SetAlarmGroupsBindingInAlarmSummary(models.Where(x => x.SubType == "AlarmSummary"));
        }

        /// <summary>
        ///  Sets all alarm groups as binding on added alarm summary objects.
        /// </summary>
        private async Task SetAlarmGroupsBindingInAlarmSummary(IEnumerable<GraphicObject> alarmSummaryObjects)
        {
            // Both values are built lazily on the first alarm summary and reused for the rest, so
            // the alarm service is queried at most once and not at all when there are no alarm
            // summaries.
            List<string> alarmGroups = null;
            BindingValue bindingValue = null;
            foreach (GraphicObject model in alarmSummaryObjects)
            {
                alarmGroups ??= await ScreenDesignContext.Instance.ServiceClientFactory
                            .GetInstance<Domain.Core.AlarmManagement.IAlarmService>(this.StoreInfo)
                            .GetByFilterAsync<Domain.Core.AlarmManagement.AlarmGroup, string>(selector: x => x.Name)
                            .ToListAsync();

                if (!alarmGroups.Any())
                {
                    // With no alarm groups, the loop ends and no alarm summary gets a binding.
                    break;
                }

                // Each group name is joined with "$AlarmGroup" through JoinPropertyNames, and the
                // results are comma-separated; for groups A and B this gives the joined A path, a
                // comma, then the joined B path.
                bindingValue ??= new BindingValue(BindingType.Explicit, string.Join(",", alarmGroups.Select(groupName => PropertyExtensions.JoinPropertyNames(new[] { "$AlarmGroup", groupName }))), BindingMode.OneWay);

                model.SetValue(nameof(Domain.Core.ScreenDesign.AlarmSummary.AlarmGroups), bindingValue);
            }
        }

        protected override Task<ChangeInfoCollection> DeleteAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            return UndoHelper.DeleteAsync(this.ScreenId, this._parentContainerId, ids, cancellationToken);
        }

        private string GetDescription()
        {
            // For more than one object, Duplicate gets its own text, and every other action,
            // including Add, uses the paste text.
            if (this.Count > 1)
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", UndoActionType == UndoableAction.Duplicate ? "CMB_UNDO_STACK_DUPLICATE_OBJECTS" : "CMB_UNDOSTACK_PASTEOBJECTS");
            }

            // For a single object, the text is the action verb followed by the object's name.
            return $"{this.GetActionLocalizedText()} {this.ObjectName}";
        }

        private string GetActionLocalizedText()
        {
            string localizationKey;
            // Any action other than Paste or Duplicate falls back to the Add label.
            switch (UndoActionType)
            {
                case UndoableAction.Paste:
                    localizationKey = "BTN_PASTE_LABEL";
                    break;
                case UndoableAction.Duplicate:
                    localizationKey = "TXT_DUPLICATE";
                    break;
                default:
                    localizationKey = "BTN_ADD_LABEL";
                    break;
            }

            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", localizationKey);
        }

        /// <inheritdoc />
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetGraphicObjectNavigationArgs(this.ScreenId);
        }

        /// <inheritdoc />
        protected override ObjectType ObjectType => ObjectType.GraphicObject;

        /// <inheritdoc />
        protected override void InternalCleanUp() { }

        /// <inheritdoc />
        protected override void UpdateBackupIdsFromChangeInfo(ChangeInfoCollection changes) { }
    }
}
