/*
 * Moves the project-wide triggers, actions and operations read from the legacy source onto the
 * target's global scripts screen. The reader and the trigger-action migrator are resolved from the
 * locator when Migrate runs, so both must be registered by then.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30
{
    class GlobalActionServiceMigrate : IMigrateServiceGlobalAction
    {
        private readonly IDomainLayer _domainLayer;
        private readonly IServiceLocator _serviceLocator;

        public GlobalActionServiceMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
        }
        public void Migrate()
        {
            // Reports 74%, the progress value for the global actions step.
            Helper.ReportProgress(74, "Migrating global TOA...");
            // Element 0 of the GlobalScripts type holds the project-wide triggers and actions.
            var globalActionTarget = (IScreenModel)Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetElement(0, ScreenDesignItemType.GlobalScripts);

            var globalActionSource = _serviceLocator.Resolve<IGlobalActionServiceReader>();
            var triggerActionsMigrate = _serviceLocator.Resolve<IMigrateTriggerActions>();
            // The target screen comes from the static Utility.DomainLayer, not from the injected
            // _domainLayer. The three source collections go to MigrateTOA together with that
            // screen.
            triggerActionsMigrate.MigrateTOA(globalActionSource.Actions, globalActionSource.Triggers, globalActionSource.Operations, globalActionTarget);
        }
    }
}
