/*
 * Maps string keys to new password dialog views and view models. The caller must pass the same key
 * to GetView and GetViewModel to pair them.
 */
using System;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Modules.Project.Views.ProjectPassword;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.Modules.Project.ViewModels.ProjectPassword
{
    public class ViewViewModelFactory : IProjectViewViewModelFactory
    {
        private readonly ILocalizationFactory _localizationFactory;
        private readonly IProjectService _projectService;

        public ViewViewModelFactory(IProjectService projectService, ILocalizationFactory localizationFactory)
        {
            _projectService = projectService;
            _localizationFactory = localizationFactory;
        }

        /// <summary>
        /// Each call creates a new view. Any key other than the four listed throws
        /// NotSupportedException.
        /// </summary>
        public object GetView(string viewName) => viewName switch
        {
            "Create" => new CreatePasswordView(),
            "Change" => new ChangePasswordView(),
            "Authenticate" => new AuthenticatedView(),
            "PasswordWarning" => new PasswordWarningView(),
            _ => throw new NotSupportedException(),
        };

        /// <summary>
        /// Every view model receives this factory's project service, so all dialogs read and write
        /// the same ProjectSettings instance.
        /// </summary>
        public object GetViewModel(string viewModelName) => viewModelName switch
        {
            "Create" => new CreatePasswordViewModel(_projectService, _localizationFactory),
            "Change" => new ChangePasswordViewModel(_projectService, _localizationFactory),
            "Authenticate" => new AuthenticatedViewModel(_projectService, _localizationFactory),
            "PasswordWarning" => new PasswordWarningViewModel(_localizationFactory),
            _ => throw new NotSupportedException(),
        };
    }
}
