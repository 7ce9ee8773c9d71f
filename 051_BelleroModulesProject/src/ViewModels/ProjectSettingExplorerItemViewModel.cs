/*
 * Presents the project's settings as one explorer node and bridges it to the property inspector.
 * LoadData adds a single ProjectExplorerItem child; selecting it (or navigating to the
 * "ProjectSettingsExplorer" view key) resolves to the ProjectSettings object from the project
 * service. Inspector edits come back as patch parameters: the three script-editor settings become
 * ProjectUpdateByPatchUndoCommand instances, while every other settings change is applied at once
 * through the service. Delete, copy and paste are all refused or do nothing. LoadData must run
 * before navigation matching, because matching reads the first child.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Events;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Project.UndoRedoCommand;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// This class is the folder explorer item for the Main Properties in the project explorer
    /// </summary>
    public class ProjectSettingExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel
    {
        /// <summary>
        /// Holds the one ProjectExplorerItem added by LoadData; GetMatchingExplorerItemsOverride
        /// reads its first entry.
        /// </summary>
        private readonly ObservableCollection<ExplorerItemBase> _children;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IProjectService _projectService;
        private readonly IPatchFactory _patchFactory;


        public ProjectSettingExplorerItemViewModel(IUIServiceProvider uiServiceProvider,
            [NotNull] IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            _children = new ObservableCollection<ExplorerItemBase>();
            // All three services are resolved in the constructor, so a null factory or a factory
            // returning null for either service makes construction throw rather than failing
            // later.
            _serviceClientFactory = serviceClientFactory ?? throw Exceptions.ArgumentNull(nameof(serviceClientFactory));
            _projectService = serviceClientFactory.GetInstance<IProjectService>() ?? throw Exceptions.InvalidOperation("Project service cannot be null");
            _patchFactory = _serviceClientFactory.GetInstance<IPatchFactory>() ?? throw Exceptions.ArgumentNull("Patch service cannot be null");
        }

        public override string DisplayName => LocalizationHelper.Localize(LocalizationKeys.Project);

        public override string IconName => "Project";

        public override IList<ExplorerItemBase> Children => _children;

        /// <summary>
        /// Null whenever the parent is missing or does not implement
        /// IProjectExplorerViewModelManager.
        /// </summary>
        public override StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        public int OrderId => 0;

        protected override NavigateToViewEventArgs CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            // The same key is returned whatever item is passed, and
            // GetMatchingExplorerItemsOverride compares against this exact string.
            return new NavigateToViewEventArgs("ProjectSettingsExplorer", null);
        }

        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride([NotNull] NavigateToViewEventArgs arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }
            var matchingExpolorerItems = new List<ExplorerItemBase>(1);
            // Any other view key yields an empty list; for example, a key of "Scripts" returns no
            // items.
            if (arg.ViewKey == "ProjectSettingsExplorer")
            {
                // First throws InvalidOperationException if LoadData has not yet added the child.
                matchingExpolorerItems.Add(_children.First());
            }
            return Task.FromResult<IList<ExplorerItemBase>>(matchingExpolorerItems);
        }

        public override Task LoadData()
        {
            // The returned settings are discarded here; ConvertToPropertyObjects and
            // GetPropertyObjectsCoreAsync fetch them again when they are needed.
            _ = _projectService.GetProjectSettings();
            _children.Add(new ProjectExplorerItem(this, this));
            return Task.CompletedTask;
        }

        public override Task AfterLoad()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// This node is fixed: CanDelete, CanCopy, CanPaste and BeforePaste all return false, and
        /// the matching Delete, Copy and Paste bodies do nothing (Copy returns null backup data).
        /// </summary>
        public override bool CanDelete()
        {
            return false;
        }

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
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

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public override void OnSelectedItemChanged(ExplorerItemBase explorerItem)
        {
        }

        /// <inheritdoc />
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams is handled; any other parameter type produces a null command.
            if (patchParams is ApplyPatchParams commonParams)
            {
                return CreatePatchCommandCoreAsync(commonParams);
            }
            return Task.FromResult<UndoCommand>(null);
        }

        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object in the parameters is examined; objects that are not
            // ProjectSettings yield a null command.
            PropertyObject propertyObject = setValueParams.Objects[0];
            
            var projectSettings = propertyObject as ProjectSettings;

            if (projectSettings is null)
            {
                return null;
                
            }

            string changedPropertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(propertyObject.UniqueId);
            // If the incoming value is already a patch for ProjectSettings it is used as is;
            // otherwise a single Replace patch is built from the property's full name and the new
            // value.
            if (!(value is IPatch<ProjectSettings> patch))
            {
                patch = _patchFactory.CreatePatch<ProjectSettings>(projectSettings.UniqueId);
                patch.Replace(changedPropertyFullName, value);
            }



            // These three script settings take the undoable path, which works from the raw value
            // and not from the patch built above.
            if (changedPropertyFullName == "Scripts.AutoFormat" ||
                changedPropertyFullName == "Scripts.FontSize" ||
                changedPropertyFullName == "Scripts.ColorTheme")
            {
                return await GetCommandForProjectSetting(propertyObject, changedPropertyFullName, value).ConfigureAwait(true);
            }

            // ConfigureAwait(true) resumes on the captured context, which matters because the
            // caller continues on the inspector's thread after the change is stored.
            await _projectService.ApplyPatchToProjectSettingAsync(patch).ConfigureAwait(true);

         
            // Settings other than the three script ones are already applied at this point, so a
            // NonUndoCommand is returned rather than null.
            return new NonUndoCommand();
        }

        private Task<UndoCommand> GetCommandForProjectSetting(PropertyObject propertyObject, string propertyFullName, object value)
        {
            // The command gets a single PatchInfo holding the object, the property name and the
            // value.
            var patchInfo = new List<PatchInfo> { PatchInfo.Create(propertyObject, propertyFullName, value) };
            var command = new ProjectUpdateByPatchUndoCommand(_projectService, propertyObject, patchInfo, propertyFullName, _patchFactory, UndoableAction.Update);
            return Task.FromResult<UndoCommand>(command);
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }
            return GetPropertyObjectsCoreAsync(objectInfo);
        }

        /// <summary>
        /// Gets the property objects based on the objectinfo
        /// </summary>
        /// <param name="objectInfo"></param>
        /// <returns></returns>
        private Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo)
        {
            var properties = new List<PropertyObject>();
            // Grouping by type means each type is handled once: infos of types [Project, Project,
            // other] produce exactly one settings object.
            var infoGroups = objectInfo.GroupBy(o => o.Type);

            foreach (var group in infoGroups)
            {
                if (group.Key == ObjectType.Project)
                {
                    // The service is resolved again from the factory here instead of using the
                    // cached field.
                    var projectService = _serviceClientFactory.GetInstance<IProjectService>();
                    properties.Add(projectService.GetProjectSettings());
                }
            }
            return Task.FromResult<IList<PropertyObject>>(properties);
        }

        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            // Existence depends on the type alone; the ids are ignored, so any id list of type
            // Project reports true.
            return Task.FromResult(objectType == ObjectType.Project);
        }

        /// <summary>
        /// Converts explorer items to property objects
        /// </summary>
        /// <param name="selectedItems"></param>
        /// <returns></returns>
        protected override Task<IList<PropertyObject>> ConvertToPropertyObjects([NotNull] IList<ExplorerItemBase> selectedItems)
        {
            if (selectedItems == null)
            {
                throw new ArgumentNullException(nameof(selectedItems));
            }
            // Only the first selected item is used, and an empty selection throws.
            var item = selectedItems.FirstOrDefault();
            if (item == null)
            {
                throw Exceptions.InvalidOperation("Selected explorerItem cannot be null");
            }

            IList<PropertyObject> result = new List<PropertyObject>();

            // Selections that are not a ProjectExplorerItem, or a null settings result from the
            // service, give an empty list.
            var projectSetting = item is ProjectExplorerItem ? _projectService.GetProjectSettings() : null;
            if (projectSetting == null)
            {
                return Task.FromResult(result);
            }
            result.Add(projectSetting);
            return Task.FromResult(result);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            // Property editing for the settings uses the default ProjectPropertyEditorProvider.
            return PropertyEditorProvider.Default<ProjectPropertyEditorProvider>();
        }

        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            // The base result is built first, then the name and description rows are hidden, since
            // the settings object is shown without them.
            var result = await base.PrepareSelectedObjectArgs(selectedItems).ConfigureAwait(true);
            result.PropertyDisplayOptions.ShowDescriptionProperty = false;
            result.PropertyDisplayOptions.ShowNameProperty = false;
            return result; 
        }

    }
}
