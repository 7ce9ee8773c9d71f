/*
 * Wires the recipe module into the Unity container. The base class receives the container, region
 * manager and event aggregator, and this class supplies a configuration setting name and its own
 * dependency setup. When InitializeDependencies runs, it resolves the screen controller so its
 * event subscriptions exist, exposes the target service's recipe service as IRecipeService, and
 * publishes a splash progress update.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Recipe
{

    public class RecipeModule : ModuleBase
    {
        private readonly IUnityContainer container;
        private readonly IEventAggregator eventAggregator;
        public RecipeModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
            : base(container, regionManager, eventAggregator)
        {
            this.container = container;
            this.eventAggregator = eventAggregator;
          
        }

        /// <summary>
        /// Supplies the configuration-file-map setting name to the base class.
        /// </summary>
        protected override string ConfigurationFileMapSettingName()
        {
            return "RecipeTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            // The result is discarded because the controller is resolved only for its constructor,
            // which subscribes to the recipe events.
            container.Resolve<RecipeScreenController>();
            var targetService = container.Resolve<ITargetService>();
            // Registered as an instance, so later Resolve<IRecipeService> calls, such as the one
            // in the controller's navigation handler, return this same object.
            container.RegisterInstance<IRecipeService>(targetService.RecipeService);
            eventAggregator.GetEvent<SplashProgressUpdateEvent>().Publish(new SplashProgressUpdateEventArgs() { ProgressMessage = "Loading..", ProgressValue = 10 });
        }

        
    }
}
