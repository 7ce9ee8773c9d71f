/*
 * Sets up the alarm module's dependencies in the Unity container and starts its screen controller.
 * InitializeDependencies takes the multilanguage manager from the target service and registers
 * that instance, so later resolutions of that type share it. It then creates AlarmScreenController
 * and publishes a splash progress update with value 10.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Events;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Bellero.Utilities.Debugging;

namespace Bellero.Modules.Alarm
{
    public class AlarmModule : ModuleBase
    {
        private readonly IUnityContainer container;
        private readonly IEventAggregator eventAggregator;

        public AlarmModule(IUnityContainer container,
                           IRegionManager regionManager,
                           IEventAggregator eventAggregator)
            : base(container, regionManager, eventAggregator)
        {
            this.container = container;
            this.eventAggregator = eventAggregator;
        }

        protected override string ConfigurationFileMapSettingName()
        {
            return "AlarmTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            var targetService = this.container.Resolve<ITargetService>();

            this.container.RegisterInstance(targetService.MultiLanguageManager);

            // The result is not stored. Resolving the controller is what creates it and runs the
            // event subscriptions in its constructor.
            this.container.Resolve<AlarmScreenController>();

            this.eventAggregator.GetEvent<SplashProgressUpdateEvent>().Publish(new SplashProgressUpdateEventArgs
            {
                ProgressMessage = "Loading..",
                ProgressValue = 10
            });
        }
    }
}
