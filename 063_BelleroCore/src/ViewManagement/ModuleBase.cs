using System;
using Bellero.UI.Shared.Common;
using Prism.Ioc;
using Prism.Modularity;

namespace Bellero.Core.ViewManagement
{
    /// <summary>
    /// The start of every designer module: when the module catalog initializes it, the module's type register (the
    /// config file that the app setting <see cref="ConfigurationFileMapSettingName"/> names) is read into the container,
    /// then the module resolves its dependencies, its screen controller takes the view keys that the type register lists
    /// and starts.
    /// </summary>
    public abstract class ModuleBase : IModule
    {
        protected ModuleBase(IUIServiceProvider uiServiceProvider)
        {
            UiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
        }

        protected IUIServiceProvider UiServiceProvider { get; }

        /// <summary>The module's screen controller, set by <see cref="InitializeDependencies"/>.</summary>
        protected abstract ScreenControllerBase ScreenController { get; }

        /// <summary>The app setting that names the module's type-register config file.</summary>
        protected abstract string ConfigurationFileMapSettingName();

        protected abstract void InitializeDependencies();

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var viewCompositionKeys = UiServiceProvider.LoadConfiguration(ConfigurationFileMapSettingName());
            InitializeDependencies();
            (ScreenController as ToolScreenControllerBase)?.AddViewCompositionKeys(viewCompositionKeys);
            ScreenController?.Initialize();
        }
    }
}
