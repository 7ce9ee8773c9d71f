using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using Bellero.Modules.Project.ViewModels;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;

namespace Bellero.Modules.Project
{
    /// <summary>
    /// Handles the setup process for the project explorer module.
    /// </summary>
    /// <seealso cref="Bellero.Core.ViewManagement.ModuleBase" />
    public class ProjectModule : ModuleBase
    {
        #region [Fields]
        private ProjectScreenController _screenController;
        private readonly IEventManager _eventManager;
        #endregion

        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectModule"/> class.
        /// </summary>
        /// <param name="uiServiceProvider">The UI service provider.</param>
        /// <param name="eventManager">The event manager.</param>
        public ProjectModule(IUIServiceProvider uiServiceProvider, IEventManager eventManager) : base(uiServiceProvider)
        {
            _eventManager = eventManager;
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// Gets the screen controller.
        /// </summary>
        /// <value>
        /// The screen controller.
        /// </value>
        protected override ScreenControllerBase ScreenController => _screenController;
        #endregion

        #region [Methods]/
        /// <summary>
        /// Gets the name of the configuration file map setting.
        /// </summary>
        /// <returns>A string containing the value of the configuration in the application config file.</returns>
        protected override string ConfigurationFileMapSettingName()
        {
            // The name of the setting in the application config file that holds this module's
            // configuration file map.
            return "ProjectTypeRegister";
        }

        /// <summary>
        /// Initializes the dependencies.
        /// </summary>
        protected override void InitializeDependencies()
        {
            // The controller is resolved here, not in the constructor, because ScreenController
            // returns null until this runs.
            _screenController = UiServiceProvider.Resolve<ProjectScreenController>();
            var resolve = UiServiceProvider.Resolve<IStartPageManager>();
            // The provider is registered by type, so the start page manager creates it when it
            // needs the items.
            resolve.RegisterItemProvider(typeof(ProjectStartPageProvider));
            // Reports a splash screen progress value of 10 once this module's setup is done.
            _eventManager.Publish(new SplashProgressUpdateEventArgs
            {
                ProgressValue = 10
            });
        }
        #endregion
    }
}
