/*
 * Repairs a loaded project by re-synchronizing bindings that the target reports as critical
 * type-mismatch errors, then patches two data defaults. Migrate builds one handler per feedback
 * category (operation log, logging group, recipe, variable) and passes each to
 * MigarateFeedbackItem. That method fetches the category's feedback items from the target service
 * and invokes the handler only when some exist. Each handler keeps only items whose identifier
 * carries the "ERROR_MESSAGE_TYPE_MISMATCH" key at Critical level, and calls Synchronize on the
 * matching IBinding property values. Afterwards, zero-sized STRING variables in symbol folders get
 * size 1, and blank alarm-group labels get enum-name defaults.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Class created to resolve the type mitchmatch errors.
    /// A newer logic finds the mitchmatch errors for the 
    /// properties in the popups. 
    /// </summary>
    internal class Compatibility_HMI_47245 : HMIMigrations.BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Fields

        /// <summary>
        /// Cache for the alarm service. Like the four fields below, it stays null until its
        /// property is first read, then holds whatever instance the locator returned.
        /// </summary>
        private IAlarmService alarmService;
        private ILoggingService loggingService;
        private IRecipeService recipeService;
        private ITargetService targetService;
        private IVariableService variableService;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Resolves the target service on first access and reuses it afterwards; the same lazy
        /// pattern backs the four properties below. If the locator returns null, the field stays
        /// null and the next access tries to resolve again.
        /// </summary>
        internal ITargetService TargetService => targetService ?? (targetService = DomainServiceLocator.Default.Resolve<ITargetService>());

        /// <summary>
        /// Gets the alarm service.
        /// </summary>
        protected IAlarmService AlarmService => alarmService ?? (alarmService = DomainServiceLocator.Default.Resolve<IAlarmService>());

        /// <summary>
        /// Gets the data logging service.
        /// </summary>
        protected ILoggingService LoggingService => loggingService ?? (loggingService = DomainServiceLocator.Default.Resolve<ILoggingService>());

        /// <summary>
        /// Gets the recipe service.
        /// </summary>
        protected IRecipeService RecipeService => recipeService ?? (recipeService = DomainServiceLocator.Default.Resolve<IRecipeService>());

        /// <summary>
        /// Gets the variable service.
        /// </summary>
        protected IVariableService VariableService => variableService ?? (variableService = DomainServiceLocator.Default.Resolve<IVariableService>());

        #endregion Properties

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Compatibility_HMI_47245"/> class.
        /// </summary>
        /// <param name="currentProjectCachePath">The current project cache path.</param>
        public Compatibility_HMI_47245(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        #endregion Constructors and Destructors

        #region Methods

        /// <summary>
        /// Validates the logging gp errors.
        /// </summary>
        /// <param name="loggingGp">The logging gp.</param>
        /// <param name="propertyName">Name of the property.</param>
        private void ValidateLoggingGpErrors(int loggingGp, string propertyName)
        {
            // The null-conditional call makes the method do nothing when no logging service
            // resolves. When no group is found for the ID, nothing is synchronized either.
            var operationLog = LoggingService?.FindLoggingGroupByID(loggingGp);
            if (operationLog != null)
            {
                // A dotted property name is treated as a path into nested properties, so
                // "ExportStatus.SaveStatus" becomes ["ExportStatus", "SaveStatus"]. propertyName
                // must not be null, because Split is called on it directly. Only a value that is
                // an IBinding is synchronized; any other value type is left alone.
                var bindingProperty = operationLog.Properties?.GetProperty(propertyName.Split('.'));
                (bindingProperty?.Value as IBinding)?.Synchronize();
            }
        }

        /// <summary>
        /// Runs the four feedback passes in a fixed order: operation log, logging group, recipe,
        /// variable. Only then does it apply the two default fixes, which run even when no feedback
        /// items exist.
        /// </summary>
        public void Migrate()
        {
            // The handlers are only built here; no project data is touched until
            // MigarateFeedbackItem invokes each one.
            Action<IEnumerable<IFeedbackItem>> operationActions = GetOperationFeedbackItemsAction();
            Action<IEnumerable<IFeedbackItem>> loggingActions = GetLoggingFeedBackItemsAction();
            Action<IEnumerable<IFeedbackItem>> recipeActions = GetRecipeFeedbackItemsAction();
            Action<IEnumerable<IFeedbackItem>> variableActions = GetVariableFeedBackItemsAction();

            // Migrate For Operation
            MigarateFeedbackItem(FeedbackItemType.OperationLog, operationActions);
            // Migrate For Logging
            MigarateFeedbackItem(FeedbackItemType.LoggingGroup, loggingActions);
            // Migrate For Recipe
            MigarateFeedbackItem(FeedbackItemType.Recipe, recipeActions);
            // Migrate For Variable
            MigarateFeedbackItem(FeedbackItemType.Variable, variableActions);

            // These data fixes ignore the feedback list: sizes for zero-length symbol strings
            // first, then alarm-group label defaults.
            UpdateSizeForSymbolStringVariable();
            UpdateDefaultValuesForAlarmGroup();
        }

        /// <summary>
        /// Gets the logging feed back items action.
        /// </summary>
        private Action<IEnumerable<IFeedbackItem>> GetLoggingFeedBackItemsAction()
        {
            // Returns a handler for logging-group feedback. It reads the group ID and property
            // name from each item, so items that are not LoggingGroupFeedbackItem are skipped even
            // when they pass the error filter.
            return feedbackItems =>
            {
                if (feedbackItems == null || !feedbackItems.Any()) return;
                var feedbackItemslist = feedbackItems.ToList();
                foreach (var feedbackItem in feedbackItemslist)
                {
                    var errorIdentifier = feedbackItem?.Identifier;
                    // This is the filter used by all four handlers. The identifier must exist, its
                    // key must equal "ERROR_MESSAGE_TYPE_MISMATCH" exactly (case-sensitive string
                    // equality), and the level must be Critical. Warnings and other keys are left
                    // untouched.
                    if (errorIdentifier != null && errorIdentifier.ErrorMessageKey == "ERROR_MESSAGE_TYPE_MISMATCH" && errorIdentifier.Level == ErrorLevels.Critical)
                    {
                        if (feedbackItem is LoggingGroupFeedbackItem loggingFeedbaclItem)
                        {
                            ValidateLoggingGpErrors(loggingFeedbaclItem.LoggingGroupID, loggingFeedbaclItem.PropertyName);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Gets the operation feedback items action.
        /// </summary>
        private Action<IEnumerable<IFeedbackItem>> GetOperationFeedbackItemsAction()
        {
            // Returns a handler for operation-log feedback that reads nothing from the item
            // itself. Each qualifying item re-syncs the same two export-status bindings on the
            // alarm service's operation log group, so three matching items mean three syncs of
            // those two bindings.
            return feedbackItems =>
            {
                if (feedbackItems == null || !feedbackItems.Any()) return;
                var feedbackItemslist = feedbackItems.ToList();
                foreach (var feedbackItem in feedbackItemslist)
                {
                    var errorIdentifier = feedbackItem?.Identifier;
                    if (errorIdentifier != null && errorIdentifier.ErrorMessageKey == "ERROR_MESSAGE_TYPE_MISMATCH" && errorIdentifier.Level == ErrorLevels.Critical)
                    {
                        var operationLog = AlarmService.OperationLogGroup;
                        if (operationLog != null && operationLog.Properties != null)
                        {
                            // Both properties are looked up by their two-segment path. The pair is
                            // synchronized only when both exist, so a group holding just one of
                            // them is skipped entirely.
                            var exportStatusSaveStatus = operationLog.Properties.GetProperty("ExportStatus.SaveStatus".Split('.'));
                            var exportStatusErrorStatus = operationLog.Properties.GetProperty("ExportStatus.ErrorStatus".Split('.'));
                            if (exportStatusSaveStatus != null && exportStatusErrorStatus != null)
                            {
                                // A property whose value is not an IBinding yields null here and
                                // is skipped by the null-conditional call, while the other binding
                                // may still be synchronized.
                                var saveStatusBindingValue = exportStatusSaveStatus.Value as IBinding;
                                var errorStatusBindingValue = exportStatusErrorStatus.Value as IBinding;
                                saveStatusBindingValue?.Synchronize();
                                errorStatusBindingValue?.Synchronize();
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Gets the recipe feedback items action.
        /// </summary>
        private Action<IEnumerable<IFeedbackItem>> GetRecipeFeedbackItemsAction()
        {
            // Returns a recipe handler that also ignores the item's own data. It re-syncs the
            // recipe control's FamilyID, GroupID and RecipeID bindings once per qualifying item.
            return feedbackItems =>
            {
                if (feedbackItems == null || !feedbackItems.Any()) return;
                var feedbackItemslist = feedbackItems.ToList();
                foreach (var feedbackItem in feedbackItemslist)
                {
                    var errorIdentifier = feedbackItem?.Identifier;
                    if (errorIdentifier != null && errorIdentifier.ErrorMessageKey == "ERROR_MESSAGE_TYPE_MISMATCH" && errorIdentifier.Level == ErrorLevels.Critical)
                    {
                        var recipeControl = RecipeService.RecipeControl;
                        if (recipeControl != null && recipeControl.Properties != null)
                        {
                            // These names are single segments, so GetProperty receives the plain
                            // string rather than a split path.
                            var famIDProperty = recipeControl.Properties.GetProperty("FamilyID");
                            var groupIDProperty = recipeControl.Properties.GetProperty("GroupID");
                            var recipeIDProperty = recipeControl.Properties.GetProperty("RecipeID");
                            
                            // All three properties must exist; if any one is missing, none of them
                            // is synchronized.
                            if (famIDProperty != null && groupIDProperty != null && recipeIDProperty != null)
                            {
                                var famIDBindingValue = famIDProperty.Value as IBinding;
                                var groupIDBindingValue = groupIDProperty.Value as IBinding;
                                var recipeIDBindingValue = recipeIDProperty.Value as IBinding;
                                famIDBindingValue?.Synchronize();
                                groupIDBindingValue?.Synchronize();
                                recipeIDBindingValue?.Synchronize();
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Gets the variable feedback items action.
        /// </summary>
        private Action<IEnumerable<IFeedbackItem>> GetVariableFeedBackItemsAction()
        {
            // Returns a variable handler that forwards each qualifying VariableFeedbackItem's ID
            // and property name to ValidateVariable. Other feedback item types are ignored.
            return feedbackItems =>
            {
                if (feedbackItems == null || !feedbackItems.Any()) return;
                var feedbackItemslist = feedbackItems.ToList();
                foreach (var feedbackItem in feedbackItemslist)
                {
                    var errorIdentifier = feedbackItem?.Identifier;
                    if (errorIdentifier != null && errorIdentifier.ErrorMessageKey == "ERROR_MESSAGE_TYPE_MISMATCH" && errorIdentifier.Level == ErrorLevels.Critical)
                    {
                        if (feedbackItem is VariableFeedbackItem variableFeedbackItem)
                        {
                            ValidateVariable(variableFeedbackItem.VariableID, variableFeedbackItem.PropertyName);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Migarates the feedback item.
        /// </summary>
        /// <param name="fbItemType">Type of the fb item.</param>
        /// <param name="actions">The actions.</param>
        private void MigarateFeedbackItem(FeedbackItemType fbItemType, Action<IEnumerable<IFeedbackItem>> actions)
        {
            // GetFeedbackItemsByType may return null. The null-conditional ToList keeps that null,
            // and the check below then skips the handler, just as it does for an empty list.
            var feedBackItems = TargetService.GetFeedbackItemsByType(fbItemType)?.ToList();
            if (feedBackItems != null && feedBackItems.Any())
            {
                actions.Invoke(feedBackItems);
            }
        }

        /// <summary>
        /// Updates the default values for alarm group.
        /// </summary>
        private void UpdateDefaultValuesForAlarmGroup()
        {
            // Maps each label key to the member name of an alarm enum. For example, "HiHiLabel"
            // gets "HiHi" and "RTNLabel" gets "Return".
            var mapData = new Dictionary<string, string>
            {
                {"HiHiLabel", AlarmType.HiHi.ToString() },
                {"HiLabel", AlarmType.Hi.ToString() },
                {"LoLabel", AlarmType.Lo.ToString() },
                {"LoLoLabel", AlarmType.LoLo.ToString() },
                {"ActiveLabel", AlarmState.Active.ToString() },
                {"ACKLabel", AlarmState.Ack.ToString() },
                {"RTNLabel", AlarmState.Return.ToString() }
            };

            // Enumerated directly with no null check, so AlarmService and its AlarmGroups must be
            // non-null when this runs.
            var alarmGroups = AlarmService.AlarmGroups;
            foreach (var alarmGroup in alarmGroups)
            {
                foreach (var mapItem in mapData)
                {
                    // Only labels that are null, empty or whitespace are filled. A label that
                    // already has text, such as "High High", is kept as is.
                    if (String.IsNullOrWhiteSpace(alarmGroup.Properties[mapItem.Key]?.ToString()))
                    {
                        alarmGroup.Properties[mapItem.Key] = mapItem.Value;
                    }
                }
            }
        }

        private void UpdateSizeForSymbolStringVariable()
        {
            // Only folders flagged as symbol folders are visited; variables in other folders are
            // never resized.
            var symbolFolders = VariableService.Folders.Where(x => x.IsSymbolFolder);
            foreach (var variableFolder in symbolFolders)
            {
                // Picks STRING variables whose Size is exactly 0 and raises them to 1. A string of
                // size 8 stays 8, and non-string variables are untouched.
                var variables = VariableService.GetVariablesFromFolder(variableFolder.ID)
                                                .Where(x => x.VariableType == VariableTypes.STRING && x.Size == 0);
                foreach (var variable in variables)
                {
                    variable.Size = 1;
                }
            }
        }

        /// <summary>
        /// Validates the variable.
        /// </summary>
        /// <param name="variableId">The variable identifier.</param>
        /// <param name="propertyName">Name of the property.</param>
        private void ValidateVariable(int variableId, string propertyName)
        {
            // If the ID matches no variable, nothing happens.
            var variable = VariableService.FindById(variableId);
            if (variable != null)
            {
                // Unlike the logging path, the property name is passed as one string rather than
                // split on '.' into a path.
                var bindingProperty = variable.Properties?.GetProperty(propertyName);
                (bindingProperty?.Value as IBinding)?.Synchronize();
            }
        }

        #endregion Methods
    }
}
