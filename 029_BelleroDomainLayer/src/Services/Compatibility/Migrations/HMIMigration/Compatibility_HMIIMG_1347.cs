using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Migrator of Variable Errors HMIIMG_1347.
    /// </summary>
    internal class Compatibility_HMIIMG_1347 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// EventPublisher instance.
        /// </summary>
        private readonly IEventPublisher eventPublisher;

        /// <summary>
        /// TargetService instance.
        /// </summary>
        private readonly ITargetService targetService;

        /// <summary>
        /// Initializes a new instance of the <see cref="Compatibility_HMIIMG_1347"/> class.
        /// </summary>
        /// <param name="currentProjectCachePath">Current Project Cache Path</param>
        public Compatibility_HMIIMG_1347(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            this.eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
        }

        /// <summary>
        ///migrate the errors of Variable.
        /// </summary>
        public void Migrate()
        {
            // Cast throws if any Variable feedback item is not a VariableFeedbackItem. ToList
            // snapshots the items before any are changed.
            var valditionErrors = this.targetService.GetFeedbackItemsByType(FeedbackItemType.Variable).Cast<VariableFeedbackItem>();
            var removedErrors = new List<IFeedbackItem>();
            var addedErrors = new List<IFeedbackItem>();
            foreach (var errItm in valditionErrors.ToList())
            {
                // Only errors that refer to a variable ID but have no name are refilled. Errors
                // whose variable no longer exists are left as they are.
                if (errItm.VariableID > 0 && string.IsNullOrEmpty(errItm.Name))
                {
                    var variable = this.targetService.VariableService.FindById(errItm.VariableID);
                    if (variable is null)
                    {
                        continue;
                    }

                    removedErrors.Add(errItm);
                    // A clone with the variable's full name replaces the original. The original
                    // goes into the removed set even if cloning yields no VariableFeedbackItem.
                    var newErrItm = errItm.Clone() as VariableFeedbackItem;
                    if (newErrItm != null)
                    {
                        newErrItm.Name = variable.FullName;
                        addedErrors.Add(newErrItm);
                    }

                    (variable as IValidate)?.AddError(errItm.PropertyName, newErrItm != null ? new List<IFeedbackItem> { newErrItm } : new List<IFeedbackItem>());
                }
            }

            // One event is published even when both lists are empty.
            this.eventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(removedErrors, addedErrors)));
        }
    }
}
