/*
 * Backs a dialog for editing per-project application limits: variables, language tables, language
 * text, range converters and local variables. The constructor resolves the current target
 * synchronously. It loads values from the user-defined limits when they exist, or else computes
 * target-specific defaults and writes them into the default limits, then sets the local-variable
 * maxima for that target type. Every editable value is a change-notifying property the dialog
 * binds to. On OK, ExecuteOkAsync saves all values as user-defined limits for the open project,
 * clears that project's undo/redo history and, when the external-variable behavior flag is off,
 * patches the target's matching preference back to its default.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.TargetManagement;
using System;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Project.Localization;
using System.Linq;

namespace Bellero.Modules.Project.ViewModels
{
    public class ApplicationLimitViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Upper bounds for the local-variables-in-project setting;
        /// SetLocalVariableRangeForSpecificTarget picks one by target type.
        /// </summary>
        private const int LvInProjectMaxCountForAurora = 16384;
        private const int LvInProjectMaxCountForAurora22 = 16384;

        private const int LvInProjectMaxCountForZenzai = 32768;
        private const int LvInProjectMaxCountForKabuto = 32768;
        private const int LvInProjectMaxCountForPuppy = 4096;
        private const int LvInProjectMaxCountForIpc = 32768;
        
        /// <summary>
        /// Default variable limits per target type, used by
        /// SetDefaultVariableValueForSpecificTarget only when no user-defined limits exist.
        /// </summary>
        private const int VInProjectMaxCountForAurora = 32768;
        private const int VInProjectMaxCountForAurora22 = 32768;
        
        private const int VInProjectMaxCountForZenzai = 65535;
        private const int VInProjectMaxCountForKabuto = 65535;
        private const int VInProjectMaxCountForPuppy = 8192;
        /// <summary>
        /// Default language-text limits: 10000 is returned for PUPPY targets and 32767 for every
        /// other type.
        /// </summary>
        private const int LanguageTextValueForAurora = 10000;
        private const int LanguageTextValueForOthers = 32767;
        
        private const int VariableDefaultForIpc = 65535;

        /// <summary>
        /// Fixed maxima for local variables per screen and during loading, applied to every target
        /// type.
        /// </summary>
        private const int LvPerScreenMax = 600;
        private const int LvLoadingMax = 7200;

        private int _rangeLimit;
        private int _variableLimit;
        private int _languageLimit;
        private int _languageTextLimit;
        private bool _enableLanguageTextLimit;
        private bool _enableVariableLimit;
        private int _localVariablesInProjectLimit;
        private int _localVariablesLoadingLimit;
        private int _localVariablesPerScreenLimit;
        private int _localVariablesPerScreenMax;
        private int _localVariablesInProjectMax;
        private int _localVariablesLoadingMax;
        private bool _externalVariableBehavior;

        private readonly IAppEnvService _appEnvService;
        private readonly IDomainServiceProvider _domainServiceProvider;

        /// <summary>
        /// Throws ArgumentNullException on a null provider; every other service comes from the
        /// domain service provider resolved through it.
        /// </summary>
        public ApplicationLimitViewModel([NotNull]IUIServiceProvider uiServiceProvider)
        {
            if(uiServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }
            DialogContext = new DialogContext();
            _domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            ApplicationLimits = _domainServiceProvider.GetService<IApplicationLimits>();
            ITargetService tservice = _domainServiceProvider.GetService<ITargetService>();
            _appEnvService = _domainServiceProvider.GetService<IAppEnvService>();
            // Blocks the constructor until the current target is known, because every limit below
            // depends on its type.
            Domain.Core.SystemArchitecture.Target target = tservice.GetCurrentTargetAsync().ConfigureAwait(true).GetAwaiter().GetResult();
            // With no target the constructor stops here, leaving every limit and maximum at 0,
            // both enable flags false and CheckNumberOfGraphicObjects true.
            if(target == null)
                return;
            // The variable limit is editable only for IPC targets, compared case-insensitively.
            EnableVariableLimit =
                string.Compare(target.TargetDeviceInfo.TargetType, "IPC", StringComparison.OrdinalIgnoreCase) == 0;
            // Language-text editing is turned off for any type listed in
            // TargetConstants.TargetNotSupportedForLanguageTextLimitChange, again ignoring case.
            EnableLanguageTextLimit = !TargetConstants.TargetNotSupportedForLanguageTextLimitChange.Any(x =>
                x.Equals(target.TargetDeviceInfo.TargetType, StringComparison.OrdinalIgnoreCase));
            // Saved user-defined limits win over defaults; target-specific defaults are computed
            // only when none have been saved.
            if(ApplicationLimits.UserDefinedLimits != null)
            {
                LanguageTextLimit = ApplicationLimits.UserDefinedLimits.LanguageItems;
                VariableLimit = ApplicationLimits.UserDefinedLimits.Variables;
                LanguageLimit = ApplicationLimits.UserDefinedLimits.LanguageTables;
                RangeLimit = ApplicationLimits.UserDefinedLimits.RangeConverter;
                ExternalVariableBehavior = ApplicationLimits.UserDefinedLimits.ExternalVariableBehavior;
                CheckNumberOfGraphicObjects = ApplicationLimits.UserDefinedLimits.CheckNumberOfGraphicObjects;
            }
            else
            {
                // The chained assignment writes the target-specific default into both
                // ApplicationLimits.DefaultLimits and the dialog; for example, a target type
                // "Zenzai" upper-cases to "ZENZAI" and yields 65535.
                VariableLimit = ApplicationLimits.DefaultLimits.Variables = SetDefaultVariableValueForSpecificTarget(target);
                LanguageTextLimit = ApplicationLimits.DefaultLimits.LanguageItems = SetDefaultLanguageTextValueForSpecificTarget(target);
                //DefaultLimitsのみShowwをいじった時は設定にLanguageLimitが入らない対応
                LanguageLimit = ApplicationLimits.DefaultLimits.LanguageTables;
                RangeLimit = ApplicationLimits.DefaultLimits.RangeConverter;
                // With only defaults in use, the external-variable behavior starts unchecked and
                // CheckNumberOfGraphicObjects keeps its initial true.
                ExternalVariableBehavior = false;
            }
            // Local-variable limits follow the same precedence, so they come from the user-defined
            // set when one exists.
            var limits = ApplicationLimits.UserDefinedLimits ?? ApplicationLimits.DefaultLimits;
            LocalVariablesPerScreenLimit = limits.LocalVariablesPerScreen;
            LocalVariablesInProjectLimit = limits.LocalVariablesInProject;
            LocalVariablesLoadingLimit = limits.LocalVariablesLoading;
            // Runs last so the maxima reflect the target type whichever limit set was loaded.
            SetLocalVariableRangeForSpecificTarget(target);
        }

        /// <summary>
        /// Besides returning the value, also assigns it to LanguageTextLimit. A null TargetType
        /// upper-cases to null, fails the "PUPPY" test and yields 32767.
        /// </summary>
        private int SetDefaultLanguageTextValueForSpecificTarget(Domain.Core.SystemArchitecture.Target target)
        {
            int LangLimit;
            var targetType = target.TargetDeviceInfo.TargetType?.ToUpperInvariant();
            if (targetType == "PUPPY")
            {
                LangLimit = LanguageTextValueForAurora;
            }
            else
            {
                LangLimit = LanguageTextValueForOthers;
            }

            return LanguageTextLimit = LangLimit;
        }
        
        /// <summary>
        /// Matches the upper-cased target type, so "aurora22" yields 32768. An unlisted or null
        /// type keeps the current VariableLimit, which is still 0 when called from the constructor.
        /// The result is stored in VariableLimit and returned.
        /// </summary>
        private int SetDefaultVariableValueForSpecificTarget(Domain.Core.SystemArchitecture.Target target)
        {
            int vLimit;
            switch (target.TargetDeviceInfo.TargetType?.ToUpperInvariant())
            {
                case "AURORA":
                    vLimit = VInProjectMaxCountForAurora;
                    break;
                case "AURORA22":
                    vLimit = VInProjectMaxCountForAurora22;
                    break;
                case "ZENZAI":
                    vLimit = VInProjectMaxCountForZenzai;
                    break;
                case "PUPPY":
                    vLimit = VInProjectMaxCountForPuppy;
                    break;
                case "IPC":
                    vLimit = VariableDefaultForIpc;
                    break;
                case "KABUTO":
                    vLimit = VInProjectMaxCountForKabuto;
                    break;
                default:
                    vLimit = VariableLimit;
                    break;
            }
            VariableLimit = vLimit;
            return VariableLimit;
        }
        
        /// <summary>
        /// Per-screen and loading maxima are fixed at 600 and 7200. Only the project-wide maximum
        /// varies: for example, PUPPY gets 4096 and IPC 32768, while an unlisted type keeps the
        /// previous maximum.
        /// </summary>
        private void SetLocalVariableRangeForSpecificTarget(Domain.Core.SystemArchitecture.Target target)
        {
            LocalVariablesPerScreenMax = LvPerScreenMax;
            LocalVariablesLoadingMax = LvLoadingMax;
            switch (target.TargetDeviceInfo.TargetType?.ToUpperInvariant())
            {
                case "AURORA":
                    LocalVariablesInProjectMax = LvInProjectMaxCountForAurora;
                    break;
                case "AURORA22":
                    LocalVariablesInProjectMax = LvInProjectMaxCountForAurora22;
                    break;
                case "ZENZAI":
                    LocalVariablesInProjectMax = LvInProjectMaxCountForZenzai;
                    break;
                case "PUPPY":
                    LocalVariablesInProjectMax = LvInProjectMaxCountForPuppy;
                    break;
                case "IPC":
                    LocalVariablesInProjectMax = LvInProjectMaxCountForIpc;
                    break;
                case "KABUTO":
                    LocalVariablesInProjectMax = LvInProjectMaxCountForKabuto;
                    break;
                default:
                    LocalVariablesInProjectMax = LocalVariablesInProjectMax;
                    break;
            }
        }
        /// <summary>
        /// Assigned once in the constructor with a fresh DialogContext.
        /// </summary>
        public override sealed DialogContext DialogContext { get; protected set; }

        /// <summary>
        /// Resolved once in the constructor; ExecuteOkAsync returns false if it is null.
        /// </summary>
        public IApplicationLimits ApplicationLimits { get; }

        public int VariableLimit
        {
            get => _variableLimit;
            set => SetProperty(ref _variableLimit, value);
        }

        public int RangeLimit
        {
            get => _rangeLimit;
            set => SetProperty(ref _rangeLimit, value);
        }

        public int LanguageLimit
        {
            get => _languageLimit;
            set => SetProperty(ref _languageLimit, value);
        }

        public int LanguageTextLimit
        {
            get => _languageTextLimit;
            set => SetProperty(ref _languageTextLimit, value);
        }

        public bool EnableLanguageTextLimit
        {
            get => _enableLanguageTextLimit;
            set => SetProperty(ref _enableLanguageTextLimit, value);
        }

        public bool EnableVariableLimit
        {
            get => _enableVariableLimit;
            set => SetProperty(ref _enableVariableLimit, value);
        }

        public int LocalVariablesPerScreenLimit
        {
            get => _localVariablesPerScreenLimit;
            set => SetProperty(ref _localVariablesPerScreenLimit, value);
        }

        public int LocalVariablesInProjectLimit
        {
            get => _localVariablesInProjectLimit;
            set => SetProperty(ref _localVariablesInProjectLimit, value);
        }

        public int LocalVariablesLoadingLimit
        {
            get => _localVariablesLoadingLimit;
            set => SetProperty(ref _localVariablesLoadingLimit, value);
        }
        
        public int LocalVariablesPerScreenMax
        {
            get => _localVariablesPerScreenMax;
            set => SetProperty(ref _localVariablesPerScreenMax, value);
        }

        public int LocalVariablesInProjectMax
        {
            get => _localVariablesInProjectMax;
            set => SetProperty(ref _localVariablesInProjectMax, value);
        }

        public int LocalVariablesLoadingMax
        {
            get => _localVariablesLoadingMax;
            set => SetProperty(ref _localVariablesLoadingMax, value);
        }

        public bool ExternalVariableBehavior
        {
            get => _externalVariableBehavior;
            set => SetProperty(ref _externalVariableBehavior, value);
        }

        /// <summary>
        /// Starts true and is replaced only when user-defined limits are loaded.
        /// </summary>
        private bool _checkNumberOfGraphicObjects = true;
        public bool CheckNumberOfGraphicObjects
        {
            get => _checkNumberOfGraphicObjects;
            set => SetProperty(ref _checkNumberOfGraphicObjects, value);
        }

        /// <summary>
        /// Picks the warning text by the environment's IsPelteTro flag, evaluated on every read.
        /// </summary>
        public string LimitWarningMessage  
        {
            get => _appEnvService.IsPelteTro ? 
                        LocalizedStrings.CHANGE_APPLIMIT_WARNING_MESSAGE_Peltetro : LocalizedStrings.CHANGE_APPLIMIT_WARNING_MESSAGE;
        }

        /// <summary>
        /// Returns false only when there are no application limits to update. Otherwise it returns
        /// true after saving, whether or not the target gets patched.
        /// </summary>
        protected override async Task<bool> ExecuteOkAsync(object obj)
        {
            if (ApplicationLimits == null)
            {
                return false;
            }

            // Null when no project id is set; the update and the undo/redo clear then receive a
            // null store.
            var storeInfo = GetStoreInfo();
            // All nine dialog values are saved together as one user-defined set, so values the
            // user did not touch are stored too.
            ApplicationLimits.UpdateLimit(new UserDefinedLimits
            {
                LanguageItems = LanguageTextLimit,
                LanguageTables = LanguageLimit,
                Variables = VariableLimit,
                RangeConverter = RangeLimit,
                LocalVariablesPerScreen = LocalVariablesPerScreenLimit,
                LocalVariablesInProject = LocalVariablesInProjectLimit,
                LocalVariablesLoading = LocalVariablesLoadingLimit,
                ExternalVariableBehavior = ExternalVariableBehavior,
                CheckNumberOfGraphicObjects = CheckNumberOfGraphicObjects
            }, storeInfo);
            // Clears the undo/redo history of the same store right after the limits change.
            AppContextProvider.CurrentContext.ClearUndoRedoStack(storeInfo);
            // When the flag is on, the target preference is left as it is.
            if (ExternalVariableBehavior)
            {
                return true;
            }

            var targetService = _domainServiceProvider.GetService<ITargetService>();
           
            // Awaited here, unlike the blocking call in the constructor.
            var target = await targetService.GetCurrentTargetAsync();
            if (target == null)
            {
                return true;
            }

            //本当はApplyPatchの処理に入っている処理。パッチを適用するとExternalVariableBehaviorがtrueになってしまうため、
            //ここでPatchの作り方を再実装。
            target.Properties.GetProperty("Preferences.ExternalVariableBehavior")?.ResetValue();
            // The patch addresses the target by its UniqueId and carries one Set operation that
            // writes the property's default value, after the local property itself has been reset.
            var patch = _domainServiceProvider.GetService<IPatchFactory>().CreatePatch<Domain.Core.SystemArchitecture.Target>(target.UniqueId);
            var op = new PatchOperation(Domain.Core.Common.PatchOperationType.Set, "Preferences.ExternalVariableBehavior", target.Properties.GetProperty("Preferences.ExternalVariableBehavior").GetDefaultValue());
            patch.AddOperation(op);
            // Applied without cancellation; ConfigureAwait(true) resumes on the captured context
            // before returning true.
            await targetService.ApplyPatchAsync(patch, CancellationToken.None).ConfigureAwait(true);
            return true;
        }

        /// <summary>
        /// Builds a Document store key from the current project id, or returns null when there is
        /// none.
        /// </summary>
        private StoreInfo GetStoreInfo()
        {
            var projectId = _appEnvService.CurrentProjectId;
            return projectId.HasValue
                ? new StoreInfo { StoreType = StoreType.Document, StoreId = projectId.Value }
                : null;
        }
    }
}
