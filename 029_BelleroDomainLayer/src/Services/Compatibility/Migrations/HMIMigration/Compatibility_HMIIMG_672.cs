/*
 * Switches the current target's drawing mode preference from 1 to 3 and then notifies the target
 * service and its screen, recipe, alarm and data logging services of the target. The target
 * service is resolved lazily from the domain service locator. Migrate does nothing without a
 * target. When a target exists, the notifications are sent even if no property changed, and only
 * to services that implement ITargetChanged.
 */
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.SharedInterfaces.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    [ExcludeFromCodeCoverage]
    internal class Compatibility_HMIIMG_672 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Fields

        private ITargetService targetService;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Resolved on first access and cached; it stays null when no default locator exists.
        /// </summary>
        private ITargetService TargetService => targetService ?? (targetService = DomainServiceLocator.Default?.Resolve<ITargetService>());

        #endregion Properties

        #region Constructors

        public Compatibility_HMIIMG_672(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        #endregion Constructors

        #region Methods

        public void Migrate()
        {
            ITarget target = this.TargetService.Target;

            if (target == null)
            {
                return;
            }

            var properties = target.Properties;
            // The preference is read with object.Equals, and only a stored value equal to 1 is
            // changed; any other value, or a null properties collection, is left alone.
            if (properties != null && Equals(properties["Preferences.DrawingMode"], 1))
            {
                properties["Preferences.DrawingMode"] = 3;
            }

           (TargetService as ITargetChanged)?.TargetChanged(target);
           (TargetService.ScreenService as ITargetChanged)?.TargetChanged(target);
           (TargetService.RecipeService as ITargetChanged)?.TargetChanged(target);
           (TargetService.AlarmService as ITargetChanged)?.TargetChanged(target);
           (TargetService.DataLoggingService as ITargetChanged)?.TargetChanged(target);
        }

        #endregion Methods
    }
}
