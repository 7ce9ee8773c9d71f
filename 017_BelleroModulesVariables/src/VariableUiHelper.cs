/*
 * Shared static helpers for the variable screens: localized text lookups, conversion of domain
 * exceptions into user feedback, construction of navigation arguments for the editors, and backup
 * of variables affected by user-defined type changes. Localization goes through
 * LocalizationTextProvider.Default, and dialogs and notifications are resolved from
 * UIServiceProvider.Instance on each use, so both must be ready before these methods run.
 * HandleApplicationLimitAsync wraps an asynchronous operation and turns a fixed set of exceptions
 * into a false result. The backup method chains three variable-service queries, each narrowing the
 * previous result, and returns null when no variable is affected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Variables.ViewModels;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables
{
    using Core.Annotations;
    using Core.ApplicationServices;
    using Core.Localization;

    internal static class VariableUiHelper
    {
        /// <summary>
        /// Both constants are localization keys handed to the status notification service, not
        /// display text.
        /// </summary>
        private const string CyclicCheckError = "ERROR_MESSAGE_CROSS_REFERENCE";
        private const string InvalidDataType = "FEEDBACKZONE_INVALID_DATATYPE";

        /// <summary>
        /// A null key returns null without touching the provider; any other key is looked up in the
        /// given resource file, which defaults to the variable module's.
        /// </summary>
        public static string GetLocalizedText(string keyName, string resourceFileKey = "Bellero.Variable.Localization")
        {
            return keyName is null ? null : LocalizationTextProvider.Default.GetLocalizedText(resourceFileKey, keyName);
        }

        /// <summary>
        /// Matches the value's string form against each definition's Name or its Value's string
        /// form and takes the first hit; for example value 2 with a definition Name "High", Value 2
        /// matches through "2". A null or empty value, or no match, gives null; a match with no
        /// LocalizationKey gives its Name unlocalized.
        /// </summary>
        public static string GetLocalizedEnumText(IEnumerable<EnumValueDefinition> enumValueDefinitions, object value)
        {
            string strValue = value?.ToString();
            if (string.IsNullOrEmpty(strValue))
            {
                return null;
            }

            var matchingEnumValue = enumValueDefinitions
                .FirstOrDefault(v => v.Name == strValue || v.Value?.ToString() == strValue);

            if (matchingEnumValue == null)
            {
                return null;
            }

            return string.IsNullOrEmpty(matchingEnumValue.LocalizationKey) 
                ? matchingEnumValue.Name 
                : LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", matchingEnumValue.LocalizationKey);
        }

        /// <summary>
        /// Non-primitive types and an empty dimension return dataType unchanged; otherwise the
        /// localized template gets the indexed dimension text as argument 0 and dataType as
        /// argument 1, formatted with invariant culture.
        /// </summary>
        public static string GetArrayDataTypeName(string dataType, string dimension)
        {
            if (string.IsNullOrEmpty(dimension) || !VariableType.IsPrimitiveType(dataType))
            {
                return dataType;
            }
            var dimensions = string.Format(CultureInfo.InvariantCulture, GetLocalizedText("TXT_ARRAY_DIMENSION_OF_DATATYPE"), VariableHelper.GetDimensionWithIndex(dimension), dataType);
            return dimensions;
        }

        /// <summary>
        /// Only the five listed exception types become false; any other exception propagates to the
        /// caller. ConfigureAwait(true) resumes on the captured context so the notification and
        /// dialog calls in the handlers run where they started.
        /// </summary>
        public static async Task<bool> HandleApplicationLimitAsync(Func<Task<bool>> action)
        {
            try
            {
                return await action().ConfigureAwait(true);
            }
            catch (CyclicReferenceException)
            {
                GetApplicationService().StatusNotificationService.ShowNotification(CyclicCheckError);
                return false;
            }
            catch (VariableTypeDeleteException)
            {
                // Type-delete and invalid-name failures return false with no notification from
                // here.
                return false;
            }
            catch (InvalidNameException)
            {
                return false;
            }
            catch (ArrayLimitOutOfRangeException)
            {
                GetApplicationService().StatusNotificationService.ShowNotification(InvalidDataType);
                return false;
            }
            catch (ApplicationLimitExceededException exception)
            {
                // The dialog receives the limit key and maximum count from the exception and uses
                // the project module's resource file.
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(
                    GetMessageDialogService(), exception.Key, exception.MaxCount, "Bellero.Project.Localization");
                return false;
            }
        }


        private static IMessageDialogService GetMessageDialogService()
        {
            // The null-conditional chain yields null for the whole expression when
            // UIServiceProvider.Instance is null.
            return UIServiceProvider.Instance?.Resolve<IApplicationService>().MessageDialogService;
        }

        private static IApplicationService GetApplicationService()
        {
            return UIServiceProvider.Instance?.Resolve<IApplicationService>();
        }

        // returns navigation arg for variable/folder editor view model
        public static NavigateToViewEventArgs GetVariableNavigationArgs(Guid? variableId = null, Guid? rootParentVariableId = null, Guid? folderId = null, string propertyFullName = null)
        {
            // The view key is chosen solely by whether folderId is set; an object identifier is
            // added only when folderId is given and variableId is null, so every other call
            // returns an empty ObjectsToNavigate.
            var navigationArg = new NavigateToViewEventArgs(folderId == null ? "VariableEditor" : "VariableFolderEditor");

            if (variableId == null && folderId != null)
            {
                var objectIdentifier = new NavigationObjectIdentifier(ObjectType.VariableFolder, uniqueId: folderId.Value);
                
                navigationArg.ObjectsToNavigate.Add(objectIdentifier);
            }

            return navigationArg;
        }

        // returns navigation arg for variable/folder editor view model
        public static NavigateToViewEventArgs GetVariablePatchNavigationArgs(IList<PatchInfo> patches, Guid? rootParentVariableId = null, Guid? folderId = null)
        {
            // The returned args carry only the view key; no patch or id is added to
            // ObjectsToNavigate.
            var navigationArg = new NavigateToViewEventArgs(folderId == null ? "VariableEditor" : "VariableFolderEditor");

            return navigationArg;
        }

        // returns navigation arg for folder editor view model
        public static NavigateToViewEventArgs GetFolderNavigationArgs(IList<Guid> folderIds, string propertyFullName = null)
        {
            var navigationArg = new NavigateToViewEventArgs("VariableFolder");

            // Each folder id becomes one identifier, in list order, all sharing the same
            // propertyFullName.
            foreach (var folderId in folderIds.EmptyIfNull())
            {
                var objectIdentifier = new NavigationObjectIdentifier(ObjectType.VariableFolder, uniqueId: folderId, propertyFullName: propertyFullName);

                navigationArg.ObjectsToNavigate.Add(objectIdentifier);
            }

            return navigationArg;
        }

        // returns navigation arg for scanrate editor view model
        public static NavigateToViewEventArgs GetScanRateNavigationArgs(ICollection<Guid> scanRateIds = null, string propertyFullName = null)
        {
            // The args carry only the "ScanRateEditor" key; no ids are added.
            var navigationArg = new NavigateToViewEventArgs("ScanRateEditor");

            return navigationArg;
        }

        // returns navigation arg for UDT View which is MainView. Since there is no UDT Editor
        public static NavigateToViewEventArgs GetUdtNavigationArgs(string viewKey, ICollection<Guid> typeIds = null, string propertyFullName = null)
        {
            // The caller supplies the view key; no type ids are added.
            var navigationArg = new NavigateToViewEventArgs(viewKey);

            return navigationArg;
        }


        /// <summary>
        /// Three queries narrow in turn: the ParentId of each given type that has one, then the
        /// names of those parent types, then the root id (RootParentId, or its own id when that is
        /// null) of every variable whose DataType is one of those names. Hash sets remove
        /// duplicates at each step. Example: UDT A has ParentId P named "Motor"; variables of type
        /// "Motor" under root R give a backup of R. Returns null when any step finds nothing, so
        /// callers must check before restoring.
        /// </summary>
        internal static async Task<BackupProvider> CreateUdtVariablesBackupAsync([NotNull] IList<Guid> udtIds, [NotNull] IVariableService variableService, CancellationToken cancellationToken)
        {
            BackupProvider variableBackupProvider = null;

            // get what all data type is being used by the UDT.
            var parentTypeIds = await variableService.GetByFilterAsync<VariableType, Guid?>(x=> udtIds.Contains(x.UniqueId) && x.ParentId != null, x => x.ParentId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);
            
            //UDTs are themselves having some parents. (as in nested structure). So get those data type's names
            if (parentTypeIds.Any())
            {
                var dataTypes = await variableService.GetByFilterAsync<VariableType, string>(x => parentTypeIds.Contains(x.UniqueId), x => x.Name, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);
                
                // check whether variable are using this data type.
                var rootVariableIds = await variableService.GetByFilterAsync<Variable, Guid>(x => dataTypes.Contains(x.DataType), x => x.RootParentId ?? x.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);

                if (rootVariableIds.Any())
                {
                    variableBackupProvider = new BackupProvider(new VariableBackupData(variableService, rootVariableIds.ToList()));
                    // The backup is awaited here, so the returned provider already holds its
                    // snapshot.
                    await variableBackupProvider.CreateBackup().ConfigureAwait(true);
                }
            }
            return variableBackupProvider;
        }
    }
}
