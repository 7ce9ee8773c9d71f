/*
 * Controls the alarm module's screens: it resolves view composition keys from the loaded
 * configuration, registers the alarm binding selector, adds the alarm node to the project explorer
 * and opens alarm views on navigation. StoreViewCompositionKeysForSharing must run before
 * navigation, because NavigateToViewAsync reads the static keys and the document-key map that it
 * fills. The ProjectCreated handler assigns _alarmExplorerItemViewModel, which NavigateToViewAsync
 * dereferences, so navigation needs that event first. Document views open inside an alarm
 * container view whose child view is chosen from the requested view key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.Core.BindingManagement;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Interfaces;
using System.Linq;
using Bellero.Modules.AlarmManagement.ViewModels.Editors;
using Bellero.Modules.AlarmManagement.ViewModels.Explorer;
using Bellero.Shared;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using AlarmViewModels = Bellero.Modules.AlarmManagement.ViewModels.Editors;
using GlobalViewModels = Bellero.Modules.AlarmManagement.ViewModels.Dialogs;

namespace Bellero.Modules.AlarmManagement
{
    internal sealed class AlarmScreenController : ScreenControllerWithNavigationProviderSupport
    {
        /// <summary>
        /// Maps document view keys to the composition key of the view shown inside the alarm
        /// container. Being static, it is shared by every controller instance and filled by
        /// StoreViewCompositionKeysForSharing.
        /// </summary>
        private static readonly Dictionary<string, ViewCompositionKey> DocumentViewCompositionKeys = new();

        private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
        private AlarmExplorerItemViewModel _alarmExplorerItemViewModel;

        public AlarmScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager) : base(uiServiceProvider, viewManager)
        {
            _bindingSelectorDialogManager = UiServiceProvider.Resolve<IBindingSelectorDialogManager>();
        }

        /// <summary>
        /// Static so other classes can read these keys; they stay null until
        /// StoreViewCompositionKeysForSharing runs.
        /// </summary>
        internal static ViewCompositionKey AllAlarmExplorerViewCompositionKey { get; private set; }
        internal static ViewCompositionKey OperationLogViewCompositionKey { get; private set; }
        internal static ViewCompositionKey AlarmToolbarViewInRegionViewCompositionKey { get; private set; }
        internal static ViewCompositionKey AlarmContainerCompositionKey { get; private set; }
        internal static ViewCompositionKey BoolAlarmViewCompositionKey { get; private set; }
        internal static ViewCompositionKey LevelAlarmViewCompositionKey { get; private set; }
        internal static ViewCompositionKey AlarmGroupViewCompositionKey { get; private set; }
        /// <summary>
        /// Unlike the keys above, this one has a setter visible within the assembly and is not
        /// filled by StoreViewCompositionKeysForSharing. GetExplorerViewKey returns whatever was
        /// assigned here.
        /// </summary>
        internal static ViewCompositionKey ExplorerViewCompositionKey { get; set; }

        /// <summary>
        /// Each lookup matches on ViewModelKey and takes the first match. A missing key throws
        /// InvalidFormat at once, leaving every later key unset. The toolbar key comes from the
        /// region-load list; all the others come from the on-demand list.
        /// </summary>
        public override void StoreViewCompositionKeysForSharing()
        {
            AllAlarmExplorerViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x =>
                x.ViewModelKey == nameof(AlarmViewModels.AllAlarmViewModel));

            if (AllAlarmExplorerViewCompositionKey == null)
                throw Exceptions.InvalidFormat("AllAlarmExplorerViewCompositionKey is not found in TypeRegister.config ");

            OperationLogViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x =>
                x.ViewModelKey == nameof(AlarmViewModels.OperationLogViewModel));

            if (OperationLogViewCompositionKey == null)
                throw Exceptions.InvalidFormat("OperationLogViewCompositionKey is not found in TypeRegister.config ");

            AlarmToolbarViewInRegionViewCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(
                x => x.ViewModelKey == "AlarmToolBarViewModel");

            if (AlarmToolbarViewInRegionViewCompositionKey == null)
                throw Exceptions.InvalidFormat("AlarmToolbarViewInRegionViewCompositionKey is not found in TypeRegister.config ");

            AlarmContainerCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(
                x => x.ViewModelKey == nameof(AlarmViewModels.AlarmContainerViewModel));

            if (AlarmContainerCompositionKey == null)
                throw Exceptions.InvalidFormat("AlarmContainerCompositionKey is not found in TypeRegister.config ");

            AlarmGroupViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x =>
                x.ViewModelKey == nameof(AlarmViewModels.AlarmGroupViewModel));

            if (AlarmGroupViewCompositionKey == null)
                throw Exceptions.InvalidFormat("AlarmGroupViewCompositionKey is not found in TypeRegister.config ");

            BoolAlarmViewCompositionKey =
                OnDemandLoadViewCompositionKeys.FirstOrDefault(
                    x => x.ViewModelKey == nameof(AlarmViewModels.BoolAlarmViewModel));

            if (BoolAlarmViewCompositionKey == null)
                throw Exceptions.InvalidFormat("BoolAlarmViewCompositionKey is not found in TypeRegister.config ");

            LevelAlarmViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(
                x => x.ViewModelKey == nameof(AlarmViewModels.LevelAlarmViewModel));

            if (LevelAlarmViewCompositionKey == null)
                throw Exceptions.InvalidFormat("LevelAlarmViewCompositionKey is not found in TypeRegister.config ");

            // This key is not kept in a property; it is only handed to the binding selector
            // manager for alarm bindings.
            var alarmBindingSelectorViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(
                x => x.ViewModelKey == nameof(GlobalViewModels.AlarmBindingSelectorViewModel));

            if (alarmBindingSelectorViewCompositionKey == null)
                throw Exceptions.InvalidFormat("AlarmBindingSelectorViewCompositionKey is not found in TypeRegister.config ");

            _bindingSelectorDialogManager.RegisterBindingSelector(BindingType.Alarm, alarmBindingSelectorViewCompositionKey);

            // Dictionary.Add throws on an existing key and the map is static, so a second call in
            // the same process throws here. The editor and explorer view keys of one kind share
            // the same composition key.
            DocumentViewCompositionKeys.Add("AllAlarmExplorer", AllAlarmExplorerViewCompositionKey);
            DocumentViewCompositionKeys.Add("AllAlarmEditor", AllAlarmExplorerViewCompositionKey);
            DocumentViewCompositionKeys.Add("BoolAlarmEditor", BoolAlarmViewCompositionKey);
            DocumentViewCompositionKeys.Add("BoolAlarmExplorer", BoolAlarmViewCompositionKey);
            DocumentViewCompositionKeys.Add("LevelAlarmEditor", LevelAlarmViewCompositionKey);
            DocumentViewCompositionKeys.Add("LevelAlarmExplorer", LevelAlarmViewCompositionKey);
            DocumentViewCompositionKeys.Add("AlarmGroupEditor", AlarmGroupViewCompositionKey);
            DocumentViewCompositionKeys.Add("AlarmGroupExplorer", AlarmGroupViewCompositionKey);
            DocumentViewCompositionKeys.Add("OperationLogEditor", OperationLogViewCompositionKey);
            DocumentViewCompositionKeys.Add("OperationLogExplorer", OperationLogViewCompositionKey);
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // On each project creation the explorer item view model is resolved by name, added
            // under the project explorer and shown collapsed.
            EventManager.Subscribe<ProjectCreatedEventArgs>(_ =>
            {
                _alarmExplorerItemViewModel = UiServiceProvider.Resolve<AlarmExplorerItemViewModel>(nameof(AlarmExplorerItemViewModel));

                UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(
                        ProjectExplorerConstants.ProjectExplorerManagerKey)
                    .AddChildViewModel(_alarmExplorerItemViewModel);

                _alarmExplorerItemViewModel.IsExpanded = false;
            });
        }

        /// <summary>
        /// Bool alarm objects pick an editor by subtype, and any subtype other than BoolAlarm or
        /// LevelAlarm maps to the alarm group editor. Unlisted object types yield null. For
        /// example, ObjectType.BoolAlarm with subtype "LevelAlarm" gives "LevelAlarmEditor".
        /// </summary>
        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            return type switch
            {
                ObjectType.AllAlarmExplorer => "AllAlarmExplorer",
                ObjectType.BoolAlarm => subType switch
                {
                    "BoolAlarm" => "BoolAlarmEditor",
                    "LevelAlarm" => "LevelAlarmEditor",
                    _ => "AlarmGroupEditor"
                },
                ObjectType.AlarmGroup => "AlarmGroupExplorer",
                ObjectType.SystemErrorExplorer => "SystemErrorExplorer",
                ObjectType.OperationLogEditor => "OperationLogExplorer",
                _ => null
            };
        }

        protected override bool IsViewKeySupported(string viewKey)
        {
            return ViewKeys.IsSupported(viewKey);
        }

        protected override ViewCompositionKey GetExplorerViewKey()
        {
            return ExplorerViewCompositionKey;
        }

        protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // Navigation stops without showing anything when no explorer item matches the request.
            var explorerItems = await _alarmExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);

            if (explorerItems.Count == 0)
                return;

            // Only editor view keys take focus after navigating.
            var shouldHaveFocusAfterNavigating = ViewKeys.IsEditor(arg.ViewKey);

            // The toolbar region view is shown on every navigation that found a matching item.
            ShowView(AlarmToolbarViewInRegionViewCompositionKey, false);

            ViewInfo result = null;

            // Only keys in the document map get an alarm container. For any other key, result
            // stays null and ShowViews receives no document view info.
            if (DocumentViewCompositionKeys.TryGetValue(arg.ViewKey, out var childViewCompositionKey))
            {
                result = PrepareViewInfo(AlarmContainerCompositionKey);
            }

            ShowViews(explorerItems, result, shouldHaveFocusAfterNavigating, arg);

            // The child view is set before InitializeViewAsync runs, and the container is
            // initialized with the last matching explorer item.
            if (result?.ViewModel is AlarmContainerViewModel alarmContainerViewModel)
            {
                alarmContainerViewModel.SetChildView(childViewCompositionKey);

                await alarmContainerViewModel.InitializeViewAsync(explorerItems.LastOrDefault(), arg, shouldHaveFocusAfterNavigating).ConfigureAwait(true);
            }
        }
    }
}
