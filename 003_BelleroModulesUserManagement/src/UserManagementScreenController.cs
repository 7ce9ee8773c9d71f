/*
 * Drives navigation for the user management module. At startup it takes the composition keys for
 * the container, the two user editors and the toolbar from the registered key lists, and maps each
 * document view key to the editor key that renders it. When a project is created it resolves the
 * user explorer item and attaches it, collapsed, to the project explorer. On navigation it asks
 * that explorer item for matching items, shows the toolbar, prepares the shared container view for
 * document keys, and then tells the container which child editor to show and initializes it.
 * StoreViewCompositionKeysForSharing and the project-created event must both have run before
 * NavigateToViewAsync, because it reads the static keys and the explorer item they set.
 */
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Modules.UserManagement.ViewModels;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bellero.Modules.UserManagement
{
    public class UserManagementScreenController : ScreenControllerWithNavigationProviderSupport
    {
        /// <summary>
        /// Maps a document view key to the editor composition key shown inside the container. It is
        /// filled once by StoreViewCompositionKeysForSharing and, being static, is shared by every
        /// instance.
        /// </summary>
        static readonly Dictionary<string, ViewCompositionKey> DocumentViewCompositionKeys =
            new Dictionary<string, ViewCompositionKey>();

        /// <summary>
        /// Set by the ProjectCreatedEventArgs handler and dereferenced by NavigateToViewAsync, so a
        /// project must have been created before any navigation.
        /// </summary>
        UserExplorerItemViewModel _userExplorerItemViewModel;

        internal static ViewCompositionKey UserViewInViewCompositionKey;

        internal static ViewCompositionKey UserToolbarViewInViewCompositionKey;

        internal static ViewCompositionKey ExplorerViewCompositionKey;

        internal static ViewCompositionKey AllUserViewInViewCompositionKey;

        internal static ViewCompositionKey UsersContainerViewInCompositionKey;

        public UserManagementScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
        }

        /// <summary>
        /// Looks up each required key by its view model key and throws an invalid-format error as
        /// soon as one is missing, so a missing registration is reported at startup.
        /// </summary>
        public override void StoreViewCompositionKeysForSharing()
        {
            // The container, user editor and all-user editor keys come from the on-demand list,
            // while the toolbar key is taken from the region list below.
            UsersContainerViewInCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(
                x => x.ViewModelKey == "UserManagementContainerViewModel");
            if (UsersContainerViewInCompositionKey == null)
            {
                throw Exceptions.InvalidFormat(
                    "UsersContainerViewInCompositionKey is not found in the TypeRegister.config", null);
            }

            UserViewInViewCompositionKey =
                OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "UserEditorViewModel");
            if (UserViewInViewCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("UserViewInViewCompositionKey is not found in the TypeRegister.config", null);
            }

            AllUserViewInViewCompositionKey =
                OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "AllUserEditorViewModel");
            if (AllUserViewInViewCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("AllUserViewInViewCompositionKey is not found in the TypeRegister.config", null);
            }

            UserToolbarViewInViewCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(
                x => x.ViewModelKey == "UserToolBarViewModel");
            if (UserToolbarViewInViewCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("UserToolbarViewInViewCompositionKey is not found in TypeRegister.config", null);
            }

            // Explorer and editor keys of the same kind share one editor key: AllUserExplorer and
            // AllUserEditor both open the all-user editor, the user group pair opens the user
            // editor, and UserSettingsExplorer has no entry. Dictionary.Add throws on a repeated
            // key, so this method can complete only once per process.
            DocumentViewCompositionKeys.Add(ViewKeys.AllUserExplorer, AllUserViewInViewCompositionKey);

            DocumentViewCompositionKeys.Add(ViewKeys.AllUserEditor, AllUserViewInViewCompositionKey);

            DocumentViewCompositionKeys.Add(ViewKeys.UserGroupExplorer, UserViewInViewCompositionKey);

            DocumentViewCompositionKeys.Add(ViewKeys.UserGroupEditor, UserViewInViewCompositionKey);
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // Each project creation resolves the explorer item again, adds it as a child of the
            // project explorer and collapses it; the field keeps the last one resolved.
            EventManager.Subscribe<ProjectCreatedEventArgs>(handler: (_ =>
            {
                _userExplorerItemViewModel = UiServiceProvider.Resolve<UserExplorerItemViewModel>("UserExplorerItemViewModel");

                UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(
                    ProjectExplorerConstants.ProjectExplorerManagerKey).AddChildViewModel(_userExplorerItemViewModel);

                _userExplorerItemViewModel.IsExpanded = false;
            }));
        }

        /// <summary>
        /// Object types other than the three listed fall through the switch and yield null.
        /// </summary>
        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            string viewKey = null;

            switch (type)
            {
                case ObjectType.UserGroupExplorer:
                    viewKey = ViewKeys.UserGroupExplorer;
                    break;

                case ObjectType.UserGroupEditor:
                    viewKey = ViewKeys.UserGroupEditor;
                    break;

                case ObjectType.UserSettingsExplorer:
                    viewKey = ViewKeys.UserSettingsExplorer;
                    break;
            }

            return viewKey;
        }

        protected override bool IsViewKeySupported(string viewKey)
        {
            return ViewKeys.IsSupported(viewKey);
        }

        protected override ViewCompositionKey GetExplorerViewKey()
        {
            return ExplorerViewCompositionKey;
        }

        /// <summary>
        /// Example: a ViewKey of UserGroupEditor finds UserViewInViewCompositionKey in the map and
        /// isEditor is true, so the container is prepared and told to show the user editor. A
        /// ViewKey of UserSettingsExplorer has no map entry, so viewInfo stays null and the
        /// container steps are skipped.
        /// </summary>
        protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // Nothing is shown when the explorer item reports no matches. ConfigureAwait(true)
            // resumes on the captured context, so the view calls after each await run there.
            var matchingExplorerItems = await _userExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(continueOnCapturedContext: true);
            if (matchingExplorerItems.Count == 0)
            {
                return;
            }

            var isEditor = ViewKeys.IsEditor(arg.ViewKey);

            // The toolbar is shown on every navigation that found matches, before any document
            // view.
            ShowView(UserToolbarViewInViewCompositionKey, false);

            ViewInfo viewInfo = null;
            if (DocumentViewCompositionKeys.TryGetValue(arg.ViewKey, out var matchedViewCompositionKey))
            {
                viewInfo = PrepareViewInfo(UsersContainerViewInCompositionKey);
            }

            ShowViews(matchingExplorerItems, viewInfo, isEditor, arg);

            if (viewInfo?.ViewModel is UserManagementContainerViewModel userManagementContainerViewModel)
            {
                // Computed before SetChildView, so it compares against the child that was selected
                // before this navigation.
                var isSameEditorSelectedAgain = userManagementContainerViewModel.SelectedViewInfo?.ViewCompositionKey == matchedViewCompositionKey;
                userManagementContainerViewModel.SetChildView(matchedViewCompositionKey);
                // The last matching explorer item is handed to the editor as the selected one.
                await userManagementContainerViewModel.InitializeViewAsync(
                        matchingExplorerItems.LastOrDefault(),
                        arg,
                        isEditor,
                        isSameEditorSelectedAgain)
                    .ConfigureAwait(continueOnCapturedContext: true);
            }
        }
    }
}
