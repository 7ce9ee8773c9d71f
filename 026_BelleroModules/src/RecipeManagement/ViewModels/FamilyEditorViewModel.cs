namespace Bellero.Modules.RecipeManagement.ViewModels
{
    using Bellero.Core;
    using Bellero.Core.Annotations;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.DataVirtualization;
    using Bellero.Core.Events;
    using Bellero.Core.ImportExport;
    using Bellero.Core.Localization;
    using Bellero.Core.PropertyInspector;
    using Bellero.Core.TabManagement;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.RecipeManagement.Helpers;
    using Bellero.Shared;
    using Bellero.Shared.Extensions;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Domain.Core.ImportExport;
    using Domain.Core.PropertySystem;
    using Domain.Core.RecipeManagement;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents the DataGridView for recipe groups.
    /// </summary>
    internal sealed class FamilyEditorViewModel : DataGridViewModelBaseWithStateSave<RecipeGroup, IRecipeService>, IEditorContext
    {
        private readonly IApplicationLimits _applicationLimits;
        private readonly IPatchFactory _patchFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IRecipeService _service;
        private Guid? _selectedFamily;

        /// <summary>
        /// Initializes a new instance of the <see cref="FamilyEditorViewModel"/> class.
        /// </summary>
        /// <param name="uiServiceProvider">The UI service provider.</param>
        /// <param name="serviceClientFactory">The service client factory.</param>
        public FamilyEditorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            _service = serviceClientFactory.GetInstance<IRecipeService>() ?? throw Exceptions.InvalidOperation("RecipeService is not initialized.");
            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>() ?? throw Exceptions.InvalidOperation("PropertyObjectFactory is not initialized.");
            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>() ?? throw Exceptions.InvalidOperation("PatchFactory is not initialized.");
            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            // IsParentFilterRequired makes the page source expect a parent filter such as the
            // FamilyId filter added in InitFilters before it loads rows.
            PageSource = new ItemsSourceProvider<RecipeGroup, IRecipeService>(StoreInfo, serviceClientFactory, appEnvService, CreateGroupItem) { IsParentFilterRequired = true };
            _applicationLimits = serviceClientFactory.GetInstance<IApplicationLimits>() ?? throw Exceptions.InvalidOperation("ApplicationLimits is not initialized.");

            ImportGroupCommand = new DelegateCommand(ImportGroupAsync);
            ImportAllGroupsCommand = new DelegateCommand(ImportAllGroupsAsync);
            ExportCommand = new DelegateCommand(Export);
        }

        #region Properties

        /// <summary>
        /// Gets the import group command.
        /// </summary>
        public DelegateCommand ImportGroupCommand
        {
            get;
        }

        /// <summary>
        /// Gets the import all groups command.
        /// </summary>
        public DelegateCommand ImportAllGroupsCommand
        {
            get;
        }

        /// <summary>
        /// Gets the export command.
        /// </summary>
        public DelegateCommand ExportCommand
        {
            get;
        }

        /// <summary>
        /// Gets the name of the displayed item.
        /// </summary>
        /// <value>The name of the displayed item</value>
        /// <returns>
        /// The name of the displayed item
        /// </returns>
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TAB_RECIPE_TITLE");

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets a value indicating whether copy operation is enabled.
        /// </summary>
        /// <returns>Returns true if copy operation is enabled.</returns>
        public override bool CanCopy()
        {
            return false;
        }

        /// <summary>
        /// Determines whether [is object handled] [the specified current object].
        /// </summary>
        /// <param name="currentObject">The current object.</param>
        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is RecipeGroup;
        }

        /// <summary>
        ///     Deletes selected objects.
        /// </summary>
        /// <param name="undoableAction">Undo/redo undoableAction.</param>
        /// <param name="cancellationToken">CancellationToken object.</param>
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether the clipboard data can be pasted.
        /// </summary>
        /// <param name="clipboardInfo">Clipboard information.</param>
        /// <returns>Return true or false.</returns>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        /// <summary>
        /// Copies the items represented by the ObjectIds collection or currently selected objects to the clipboard.
        /// </summary>
        /// <param name="undoableAction">Undo/redo undoableAction.</param>
        /// <param name="cancellationToken">CancellationToken object.</param>
        /// <returns>Data to desterilize.</returns>
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Pastes objects located in the clipboard.
        /// </summary>
        /// <param name="clipboardInfo">Clipboard information.</param>
        /// <param name="cancellationToken">CancellationToken object.</param>
        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates the patch command for the recipe groups.
        /// </summary>
        /// <param name="patchParams">Parameters required to create the patch command.</param>
        /// <returns>Patch command whichever is created.</returns>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Parameters of any type other than ApplyPatchParams produce a null command rather
            // than an exception.
            return patchParams is ApplyPatchParams setValueParams ? CreatePatchCommandCoreAsync(setValueParams) : Task.FromResult<UndoCommand>(null);
        }

        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object is examined; a multi-object patch uses only that object's id
            // and value.
            var propertyObject = setValueParams.Objects[0];
            var propertyName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(propertyObject.UniqueId);

            // Non-group objects produce a null command, which means no patch is applied.
            if (!(propertyObject is RecipeGroup))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            var appliedPatchCommand = RecipeViewModelHelper.GetRecipePatchCommand(_service, _patchFactory, propertyObject, propertyName, value, true);
            return Task.FromResult(appliedPatchCommand);
        }

        /// <summary>
        /// Gets the property objects by ObjectInfo.
        /// </summary>
        /// <param name="objectInfo">Information for read operation.</param>
        /// <param name="cancellationToken">CancellationToken object.</param>
        /// <returns>Property objects.</returns>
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
            // Ids are grouped by object type so that each type is fetched with one batched call.
            // Types other than RecipeGroup match no case and are dropped, so the result can hold
            // fewer objects than were requested.
            foreach (var grouping in objectInfo.GroupBy(o => o.Type))
            {
                var ids = grouping.Select(g => g.UniqueId).ToList();
                switch (grouping.Key)
                {
                    case ObjectType.RecipeGroup:
                        // ConfigureAwait(true) resumes on the captured context, which the UI-bound
                        // callers of this view model rely on.
                        await propertyObjects.AddRangeAsync(_service.GetByIdsAsync<RecipeGroup>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return propertyObjects;
        }

        /// <summary>
        /// Determines whether the ClearCommand can be executed.
        /// </summary>
        /// <returns>True if objects can be deleted; False if not.</returns>
        public override bool CanDelete() => false;

        /// <summary>
        /// Executed before paste operation.
        /// </summary>
        /// <param name="clipboardInfo">Clipboard information.</param>
        /// <returns>Return true or false.</returns>
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        /// <summary>
        /// Gets the property editor provider.
        /// </summary>
        /// <returns>PropertyEditorProvider object.</returns>
        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<RecipeManagementPropertyEditorProvider>();
        }

        /// <summary>
        /// Initializes filters.
        /// </summary>
        protected override void InitFilters()
        {
            base.InitFilters();

            // The family filter is added only when a family is selected; with none selected,
            // groups from every family are listed.
            if (_selectedFamily != null)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem(nameof(RecipeGroup.FamilyId), new List<Guid> { _selectedFamily.Value }, FilterConditionType.Equal));
            }
        }

        /// <summary>
        /// Triggers when recipe group is modified.
        /// </summary>
        /// <param name="args">Eventarguments.</param>
        public void OnObjectModifiedEvent(ObjectModifiedEventArgs args)
        {
            // Changes that involve no recipe group are ignored, as is any change while this view
            // has focus; in that case the view is the one editing and is expected to be current
            // already. Every other relevant change reloads the page.
            if (args.ObjectTypes.All(x => x != ObjectType.RecipeGroup) || IsFocusedView)
            {
                return;
            }

            PageSource.RequestRefresh(postAction: null);
        }

        /// <summary>
        /// Gets or sets the parent container view model.
        /// </summary>
        /// <value>The parent container view model.</value>
        /// <returns>
        /// The parent container view model
        /// </returns>
        public ContainerViewModelBase ParentContainerViewModel
        {
            get; set;
        }

        /// <summary>
        /// Refreshes the editor.
        /// </summary>
        /// <param name="action">The action.</param>
        public void RefreshEditor(Action action = null)
        {
            // The view stays busy only while the refresh is requested; the refresh itself may
            // finish after busy has ended, and the callback action reports its completion.
            using (EnterBusy())
            {
                // Filters are cleared before the family filter is added again, so repeated
                // refreshes do not stack duplicate FamilyId filters. The base filters set up in
                // InitFilters are removed here as well.
                PageSource.ClearAdditionalFilters();
                if (_selectedFamily != null)
                {
                    PageSource.AddAdditionalFilter(new PageFilterItem(nameof(RecipeGroup.FamilyId), new List<Guid> { _selectedFamily.Value }, FilterConditionType.Equal));
                }

                PageSource.RequestRefresh(action);
            }
        }

        /// <summary>
        /// Imports a particular group in recipe.
        /// </summary>
        /// <param name="obj">The object from View.</param>
        private async void ImportGroupAsync(object obj)
        {
            // First get file path
            var csvMsg = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "DLG_IMPORT_EXPORT_CSV");
            var txtMsg = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "DLG_IMPORT_EXPORT_TXT");
            var dialogFilter = FormattableString.Invariant($"{csvMsg}|*.csv|{txtMsg}|*.txt");
            var paths = ApplicationService.DialogService.ShowOpenFileDialog(new OpenFileDialogOptions
            {
                InitialDirectory = DefaultFolderPath.GetInitialFolderPath(),
                Filter = dialogFilter
            });

            // A cancelled file dialog returns an empty sequence, so the method returns before any
            // progress is started.
            if (!paths.Any())
            {
                return;
            }

            // Only the first selected file is imported; its location becomes the next initial
            // folder, and it is stored before the import so it is kept even if the import fails.
            string path = paths.First();
            DefaultFolderPath.SetInitialFolderPath(path);
            try
            {
                var titleMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_IMPORT_PROGRESS_TITLE", "Bellero.Recipe.Localization");
                var progressMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_IMPORT_PROGRESS_MESSAGE", "Bellero.Recipe.Localization");
                var progress = new ProgressReporter(ImportExportReportProgress);

                ApplicationService.ProgressService.StartProgress(titleMessage, progressMessage);
                // With no family selected, the import is sent with Guid.Empty as the family id.
                var importFamilyInfo = new ImportFamilyInfo(path, ImportOption.ImportGroup, _selectedFamily.GetValueOrDefault(), progress);
                var importResult = await _service.ImportFamilyAsync(importFamilyInfo).ConfigureAwait(true);

                var response = (RecipeImportResultStatus)importResult.Status;
                var (importSuccess, errorInfo) = RecipeViewModelHelper.OnImportCompleted(response, true);

                if (importSuccess)
                {
                    // Progress is ended before the result dialog is shown so the dialog is not
                    // covered by the progress display. The finally block ends it a second time, so
                    // EndProgress has to tolerate a repeated call.
                    ApplicationService.ProgressService.EndProgress();
                    RecipeViewModelHelper.ShowMessageBoxOnImport(response, _applicationLimits, ApplicationService.MessageDialogService);
                }
                else
                {
                    ApplicationService.StatusNotificationService.ShowNotification(new Core.ApplicationServices.StatusNotificationInfo(errorInfo.ErrorMessageKey)
                    {
                        MessageParameters = importResult.InformationParams?.ToArray(),
                    });
                    // Statuses ordered below FailedDueToMaximumStringLengthExceededOfVariableName
                    // clear the undo/redo stack for this store, while that status and every later
                    // one leave it intact. The comparison depends on the numeric order of
                    // RecipeImportResultStatus, so inserting or reordering members changes which
                    // failures clear history.
                    if (response < RecipeImportResultStatus.FailedDueToMaximumStringLengthExceededOfVariableName)
                    {
                        AppContextProvider.CurrentContext.ClearUndoRedoStack(StoreInfo);
                    }
                }
            }
            catch (FileCompatibilityException)
            {
                var fileVersionNotCompatibleMessage = LocalizationTextProvider.Default
                    .GetLocalizedText("Bellero.Project.Localization", Core.Localization.ProjectLocalizationKeys.FileVersionNotCompatibleMessage);
                MessageDialogHelper.ShowErrorMessageDialog(ApplicationService.MessageDialogService, fileVersionNotCompatibleMessage, Core.ApplicationServices.MessageDialogImage.None);
            }
            catch (CorruptedFileException)
            {
                ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_UNSUCCESS_IMPORT");
            }
            catch (IOException)
            {
                ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_FILE_IOERROR");
            }
            finally
            {
                ApplicationService.ProgressService.EndProgress();
            }
        }

        /// <summary>
        /// Imports recipe group.
        /// </summary>
        /// <param name="obj">The object from View.</param>
        private async void ImportAllGroupsAsync(object obj)
        {
            var importRecipeDialogContext = ApplicationService.DialogService.ShowImportFolderDialog(
                  RecipeViewModelHelper.GetLocalizationText("IMPORT_ALL_RECIPE_GROUPS", "Bellero.Recipe.Localization"),
                  new ImportInfoParams(ImportOption.ImportAllGroups, ObjectType.RecipeFamily));

            // DialogResult is a nullable bool, so both a cancel (false) and a closed dialog (null)
            // abort the import.
            if (importRecipeDialogContext.DialogResult != true)
            {
                return;
            }

            try
            {
                var titleMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_IMPORT_PROGRESS_TITLE", "Bellero.Recipe.Localization");
                var progressMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_IMPORT_PROGRESS_MESSAGE", "Bellero.Recipe.Localization");
                var progress = new ProgressReporter(ImportExportReportProgress);

                ApplicationService.ProgressService.StartProgress(titleMessage, progressMessage);
                var importFamilyInfo = new ImportFamilyInfo(importRecipeDialogContext.Destination, importRecipeDialogContext.ImportOption, _selectedFamily.GetValueOrDefault(), progress);
                var importResult = await _service.ImportFamilyAsync(importFamilyInfo).ConfigureAwait(true);

                var response = (RecipeImportResultStatus)importResult.Status;
                var (importSuccess, errorInfo) = RecipeViewModelHelper.OnImportCompleted(response, true);
                // The grid is refreshed before success or failure is known, so groups written by a
                // partly failed folder import still appear. The single-group import performs no
                // refresh here.
                PageSource.RequestRefresh(postAction: null);
                if (importSuccess)
                {
                    // Ends progress before the modal result dialog, in the same way as the
                    // single-group import; the finally block calls EndProgress again afterwards.
                    ApplicationService.ProgressService.EndProgress();

                    RecipeViewModelHelper.ShowMessageBoxOnImport(response, _applicationLimits, ApplicationService.MessageDialogService);
                }
                else
                {
                    ApplicationService.StatusNotificationService.ShowNotification(new Core.ApplicationServices.StatusNotificationInfo(errorInfo.ErrorMessageKey)
                    {
                        MessageParameters = importResult.InformationParams?.ToArray(),
                    });
                    // Same ordered-enum rule as the single-group import: only statuses numerically
                    // below FailedDueToMaximumStringLengthExceededOfVariableName clear the
                    // undo/redo stack, so the enum order decides which failures lose history.
                    if (response < RecipeImportResultStatus.FailedDueToMaximumStringLengthExceededOfVariableName)
                    {
                        AppContextProvider.CurrentContext.ClearUndoRedoStack(StoreInfo);
                    }
                }
            }
            catch (FileCompatibilityException)
            {
                var fileVersionNotCompatibleMessage = LocalizationTextProvider.Default
                    .GetLocalizedText("Bellero.Project.Localization", Core.Localization.ProjectLocalizationKeys.FileVersionNotCompatibleMessage);
                MessageDialogHelper.ShowErrorMessageDialog(ApplicationService.MessageDialogService, fileVersionNotCompatibleMessage, Core.ApplicationServices.MessageDialogImage.None);
            }
            catch (CorruptedFileException)
            {
                ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_UNSUCCESS_IMPORT");
            }
            catch (IOException)
            {
                ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_FILE_IOERROR");
            }
            finally
            {
                ApplicationService.ProgressService.EndProgress();
            }
        }

        private async void Export(object obj)
        {
            // With no family selected, GetValueOrDefault passes Guid.Empty to the lookup. A null
            // result then ends this async void handler without exporting.
            var selectedFamily = await _service.GetByIdAsync<RecipeFamily>(_selectedFamily.GetValueOrDefault()).ConfigureAwait(true);

            if (selectedFamily == null)
            {
                return;
            }

            var recipeDialogContext = ApplicationService.DialogService.ShowExportFolderDialog(
                                RecipeViewModelHelper.GetLocalizationText("TXT_RECIPEGROUP_EXPORT", "Bellero.Recipe.Localization"),
                                true,
                                selectedFamily.Name);

            if (recipeDialogContext.DialogResult != true)
            {
                return;
            }

            try
            {
                // The export path is the chosen folder joined with the family name, for example
                // folder "D:\out" and family "Mix" give "D:\out\Mix". A family name containing
                // characters invalid in a path makes Path.Combine throw, and that happens before
                // the try block starts progress.
                string path = Path.Combine(recipeDialogContext.Destination, selectedFamily.Name);
                var progress = new ProgressReporter(ImportExportReportProgress);

                var titleMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_EXPORT_PROGRESS_TITLE", "Bellero.Recipe.Localization");
                var progressMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_EXPORT_PROGRESS_MESSAGE", "Bellero.Recipe.Localization");

                ApplicationService.ProgressService.StartProgress(titleMessage, progressMessage);
                var exportFamilyInfo = new ExportFamilyInfo(path, recipeDialogContext.Extension, _selectedFamily.GetValueOrDefault(), recipeDialogContext.Delimiter, progress);
                var exportResult = await _service.ExportFamilyAsync(exportFamilyInfo).ConfigureAwait(true);
                var messageKey = exportResult.InformationKey;
                // When the export result carries no error, the notification key is replaced with
                // ERROR_MESSAGE_EXPORT_FAMILY; only a failed export shows the service's own
                // InformationKey.
                if (!exportResult.HasError)
                {
                    messageKey = "ERROR_MESSAGE_EXPORT_FAMILY";
                }

                ApplicationService.StatusNotificationService.ShowNotification(messageKey);
            }
            finally
            {
                ApplicationService.ProgressService.EndProgress();
            }
        }

        internal void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            // Progress messages are treated as localization keys. When no text is found for a key,
            // the raw message is shown instead.
            var message = RecipeViewModelHelper.GetLocalizationText(progressEventArgs.Message, "Bellero.Variable.Localization") ?? progressEventArgs.Message;
            if (progressEventArgs.IsIndeterminate)
            {
                ApplicationService.ProgressService.ToggleProgressState(isIndeterminate: true);
                ApplicationService.ProgressService.UpdateProgressMessage(message);
            }
            else
            {
                ApplicationService.ProgressService.ToggleProgressState(isIndeterminate: false);
                // The progress value is truncated to int, so 42.9 is shown as 42.
                ApplicationService.ProgressService.UpdateProgress(progressEventArgs.Value, message);
            }
        }

        /// <summary>
        /// Each RecipeGroup row is wrapped in a GroupItem for display in the grid.
        /// </summary>
        private static GridViewItem CreateGroupItem(RecipeGroup recipeGroup) => new GroupItem(recipeGroup);

        /// <summary>
        /// Determines whether the current view model is impacted by any change.
        /// </summary>
        /// <param name="objectModifiedEventArgs">The object modified event arguments.</param>
        /// <returns>true if impacted; false otherwise.</returns>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Every change counts as impacting this view, whatever objects it touches.
            return true;
        }

        /// <summary>
        /// Creates the new item which is to be added.
        /// </summary>
        /// <returns>A new instance of <see cref="RecipeGroup"/>.</returns>
        protected override RecipeGroup CreateNewItemToAdd()
        {
            var recipeGroup = (RecipeGroup)_propertyObjectFactory.CreatePropertyObject(ObjectType.RecipeGroup);
            // With no family selected, a new group receives Guid.Empty as its FamilyId.
            recipeGroup.FamilyId = _selectedFamily.GetValueOrDefault();
            return recipeGroup;
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <returns>An instance of service.</returns>
        protected override IServiceBase GetService() => _service;

        /// <summary>
        /// Indicates whether a new item can be added.
        /// </summary>
        /// <param name="context">Not used in this implementation.</param>
        /// <returns><c>true</c> if a new item can be added; otherwise <c>false</c>.</returns>
        protected override bool CanAdd(object context) => false;

        /// <summary>
        /// Called when a new item is to be added.
        /// </summary>
        /// <param name="context">Not used in this implementation.</param>
        protected override void OnAdd(object context) => throw new NotSupportedException();

        #endregion Methods
    }
}
