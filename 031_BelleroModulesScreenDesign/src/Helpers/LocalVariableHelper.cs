/*
 * Supplies the localized singular and plural names for local variables, checks whether a proposed
 * local variable name may be used, builds a new local variable, and runs async actions so that
 * hitting an application limit shows a dialog instead of throwing. CanCreateVariableAsync first
 * applies the name rules and only then asks the variable service whether the name is taken.
 * HandleApplicationLimitAsync resolves the message dialog service through UIServiceProvider only
 * when an ApplicationLimitExceededException is caught.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;

using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>
    ///     Represents the local variable helper class.
    /// </summary>
    internal static class LocalVariableHelper
    {
        public static string GetModuleDescriptionSingular()
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_LOCAL_VARIABLE");
        }

        public static string GetModuleDescriptionPlural()
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_LOCAL_VARIABLES");
        }

        public static async Task<bool> HandleApplicationLimitAsync(Func<Task<bool>> action)
        {
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so a caught limit
                // exception leads to the dialog being shown from the caller's context. Exceptions
                // of any other type are not caught and reach the caller.
                return await action().ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException ex)
            {
                ShowApplicationLimitMessage(ex);
            }

            // Reached only after a limit exception has been reported, so false means the action
            // did not complete.
            return false;
        }

        private static void ShowApplicationLimitMessage(ApplicationLimitExceededException ex)
        {
            // Both choices hinge on the same key. "APPLICATION_LIMIT_VARIABLE" keeps its own text
            // key, and any other key falls back to the local variable limit message.
            var localizationManagerKey = ex.Key == "APPLICATION_LIMIT_VARIABLE"
                                             ? "Bellero.Project.Localization" // Project uses Project.Localization
                                             : "Bellero.Main.Localization"; // other modules use Main.Localization
            var localizationKey = ex.Key == "APPLICATION_LIMIT_VARIABLE"
                                      ? "APPLICATION_LIMIT_VARIABLE"
                                      : "MSG_LOCAL_VAR_LIMIT_EXCEEDED_MESSAGE";

            ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(GetMessageDialogService(),
                                                                            localizationKey,
                                                                            ex.MaxCount,
                                                                            localizationManagerKey);
        }

        private static IMessageDialogService GetMessageDialogService()
        {
            return UIServiceProvider.Instance.Resolve<IApplicationService>().MessageDialogService;
        }

        internal static async Task<string> CanCreateVariableAsync(ILocalVariableService localVariableService, string variableName)
        {
            // A null service and a name that breaks any naming rule both give the
            // invalid-characters message, and in either case the service is never queried.
            if (localVariableService == null || NameValidationHelper.ValidateName(ObjectType.LocalVariable, variableName).Any())
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.FeedbackZone.Localization",
                                                                  "ERROR_INVALIDCHARACTERS");
            }

            var doesVariableExists = await DoesVariableExists(localVariableService, variableName).ConfigureAwait(true);

            // Null means the name may be used. A non-null result is a localized error text ready
            // to display.
            return doesVariableExists ? LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_VARIABLE_EXISTS") : null;
        }

        private static async Task<bool> DoesVariableExists(ILocalVariableService localVariableService, string variableName)
        {
            // Queries ids for a one-element name list and treats a non-null first result as proof
            // that a variable with that name already exists.
            return await localVariableService
                        .GetIdsByNamesAsync<LocalVariable>(new[]
                        {
                            variableName
                        })
                        .FirstOrDefaultAsync()
                        .ConfigureAwait(true) != null;
        }

        /// <summary>
        /// The cast assumes the factory returns a LocalVariable for ObjectType.LocalVariable. Any
        /// other result throws InvalidCastException.
        /// </summary>
        internal static LocalVariable CreateNewItemToAdd(IPropertyObjectFactory propertyObjectFactory, string variableName, string dataType)
        {
            var newItem = (LocalVariable)propertyObjectFactory.CreatePropertyObject(ObjectType.LocalVariable);
            newItem.Name = variableName;
            newItem.DataType = dataType;
            // The initial value is derived from dataType so that the default always matches the
            // chosen type.
            newItem.InitialValue = VariableHelper.GetDefaultInitialValue(dataType);
            return newItem;
        }
    }
}
