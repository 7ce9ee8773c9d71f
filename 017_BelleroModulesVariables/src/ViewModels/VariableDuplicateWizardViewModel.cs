/*
 * Drives the next-page decisions of a wizard that duplicates variables and, optionally, re-targets
 * their bindings to incremented sources. Initialize must run first: it resolves the services and
 * the child view models and stores the dialog view model whose selections, counts and binding list
 * the other methods read and write. Next routes each page to a handler that validates it and
 * returns either a following page or the same page when validation fails. The binding
 * configuration step walks the binding tree recursively, computes each duplicate's next source,
 * and counts source variables that must be created. It then collects warnings into the error view
 * model and fills the device address view model when some next sources are missing.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// The view model for duplicate variable wizard.
    /// </summary>
    public sealed class VariableDuplicateWizardViewModel : BindableBase, IVariableDuplicateWizardViewModel
    {
        /// <summary>
        /// The driver service.
        /// </summary>
        private IDriverService _driverService;

        /// <summary>
        /// Localization factory.
        /// </summary>
        private ILocalizationFactory _localizationFactory;

        /// <summary>
        /// Backing field for Summary.
        /// </summary>
        private string _summary;

        /// <summary>
        /// The target service.
        /// </summary>
        private ITargetService _targetService;

        /// <summary>
        /// Gets the duplicate device address view model.
        /// </summary>
        public IDuplicateDeviceAddressViewModel DuplicateDeviceAddressViewModel { get; private set; }

        /// <summary>
        /// Gets the duplicate error view model.
        /// </summary>
        public IDuplicateErrorInfo DuplicateErrorViewModel { get; private set; }

        /// <summary>
        /// Gets the summary.
        /// </summary>
        public string Summary
        {
            // Prism's SetProperty raises the change notification only when the new text differs
            // from the stored one.
            get => _summary; private set => SetProperty(ref _summary, value);
        }

        /// <summary>
        /// Gets the instance of VariableDuplicateDialogViewModel.
        /// </summary>
        public VariableDuplicateDialogViewModel VariableDuplicateDialogViewModel { get; private set; }

        /// <summary>
        /// Release unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Both view models are set by Initialize, so calling Dispose before Initialize
            // dereferences null properties.
            VariableDuplicateDialogViewModel.BindingInfo.ForEach(x => x.Dispose());
            DuplicateDeviceAddressViewModel.Variables.ForEach(x => x.Dispose());
        }

        /// <summary>
        /// Initializes the specified unity container.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="variableDuplicateDialogViewModel">The variable duplicate dialog view model.</param>
        public void Initialize(IUnityContainer unityContainer, VariableDuplicateDialogViewModel variableDuplicateDialogViewModel)
        {
            // All collaborators come from the container here, and every page handler depends on
            // them, so Initialize has to precede any call to Next.
            DuplicateDeviceAddressViewModel = unityContainer.Resolve<IDuplicateDeviceAddressViewModel>();
            DuplicateErrorViewModel = unityContainer.Resolve<IDuplicateErrorInfo>();
            _targetService = unityContainer.Resolve<ITargetService>();
            _driverService = unityContainer.Resolve<IDriverService>();
            _localizationFactory = unityContainer.Resolve<ILocalizationFactory>();
            VariableDuplicateDialogViewModel = variableDuplicateDialogViewModel;
        }

        /// <summary>
        /// Shows next wizard page.
        /// </summary>
        /// <param name="currentPage">The current page.</param>
        /// <returns>returns wizard page.</returns>
        public VariableWizardPages Next(VariableWizardPages currentPage)
        {
            // Each handler returns the page passed in when its validation fails, which keeps the
            // wizard on that page.
            switch (currentPage)
            {
                case VariableWizardPages.VariableDuplicate:
                    return GetNextPageOfVariableDuplicatePage();

                case VariableWizardPages.BindingConfiguration:
                    return GetNextPageOfBindingConfigurationPage();

                case VariableWizardPages.BindingWarning:
                    return GetNextPageOfBindingWarningPage();

                case VariableWizardPages.DeviceAddress:
                    return GetNextPageOfDeviceAddressPage();
            }

            // Any page without a case here, including NextWindow itself, moves on to NextWindow.
            return VariableWizardPages.NextWindow;
        }

        /// <summary>
        /// Gets the multiple binding error type.
        /// </summary>
        /// <param name="targetProperties">The target properties.</param>
        /// <param name="variable">The local variable.</param>
        /// <param name="nextSourceDataType">Type of the next source data.</param>
        /// <returns>Property have multiple bindings.</returns>
        private ErrorLevels GetBindingErrorType(IList<IProperty> targetProperties, IVariable variable, string nextSourceDataType)
        {
            // Starts at None, which is also the result when the list is null or no property holds
            // an IBinding value. The result is the level computed for the last binding examined,
            // except that the loop stops at the first Error.
            ErrorLevels errorType = ErrorLevels.None;

            if (targetProperties == null)
            {
                return errorType;
            }

            string unitCategoryKey = null;
            foreach (var bindingProperty in targetProperties)
            {
                // Null properties and properties whose value is not an IBinding are skipped and
                // leave errorType unchanged.
                if (bindingProperty?.Value is IBinding baseBinding)
                {
                    // nextSourceDataType is passed by ref and unitCategoryKey comes back, so the helper can
                    // replace the data type used by the checks below.
                    errorType = BindingHelper.ValidateVariableBinding(bindingProperty, variable, ref nextSourceDataType, out unitCategoryKey, baseBinding);

                    // Deriving the error for variable with UnitCategory.
                    if (!string.IsNullOrEmpty(unitCategoryKey))
                    {
                        // A unit category replaces the level from ValidateVariableBinding with the
                        // range converter mapping for that category and the data type.
                        errorType = BindingMapper.GetRangeConverterBindingMapValue(unitCategoryKey, nextSourceDataType);
                    }

                    // An Error at this point is final, so the data-type comparison is done only
                    // for lower levels.
                    if (!errorType.Equals(ErrorLevels.Error))
                    {
                        // For properties whose mismatch is ignored, the level from the steps above
                        // is kept and the data-type maps are not consulted.
                        if (BindingHelper.IsIgnoredMismatchError(bindingProperty as IBindableProperty))
                        {
                            continue;
                        }

                        var targetPropertyType = BindingMapper.GetPropertyType(bindingProperty, _targetService);
                        // OneWay bindings use the one-way map; every other mode is checked against
                        // the two-way map, using the possibly rewritten source type.
                        errorType = baseBinding.Mode == BindingMode.OneWay
                            ? BindingMapper.GetOneWayBindingMapValue(nextSourceDataType, targetPropertyType)
                            : BindingMapper.GetTwoWayBindingMapValue(nextSourceDataType, targetPropertyType);
                    }

                    if (errorType.Equals(ErrorLevels.Error))
                    {
                        break;
                    }
                }
            }

            return errorType;
        }

        /// <summary>
        /// Gets the duplicate variable count.
        /// </summary>
        /// <returns>duplicate variable count.</returns>
        private int GetDuplicateVariableCount()
        {
            // GetCount adds into the running total for each selected variable, and the sum is then
            // scaled by the number of copies; for example, a total of 3 with 4 duplicates gives
            // 12.
            int duplicateVarCount = 0;

            foreach (var varItem in VariableDuplicateDialogViewModel.VariablesToDuplicate)
            {
                Bellero.Infrastructure.Helpers.DuplicateHelper.GetCount(varItem.Model, ref duplicateVarCount, _targetService.VariableService);
            }

            return duplicateVarCount * VariableDuplicateDialogViewModel.NumberOfDuplicates;
        }

        /// <summary>
        /// Gets the next page of binding configuration page.
        /// </summary>
        /// <returns>wizard page.</returns>
        private VariableWizardPages GetNextPageOfBindingConfigurationPage()
        {
            // varCount collects the source variables that have to be created for next sources that
            // do not exist yet. The error list is cleared first so warnings from an earlier
            // attempt on this page are not shown again.
            int varCount = 0;
            Dictionary<int, SourceMapper> sourceMappers = new Dictionary<int, SourceMapper>();
            DuplicateErrorViewModel.ErrorCollection.Clear();

            if (ValidateBindingConfigurationPage(ref sourceMappers, ref varCount, out bool isAllNextSourceExist))
            {
                // The summary adds the new source variables to the count stored by the first page;
                // for example, 12 duplicates plus 3 new sources reads as 15. The resource key is
                // used as the format when no localized text is found.
                int totalDuplicateVariableCount = VariableDuplicateDialogViewModel.DuplicateVariableCount + varCount;
                var localizedText = _localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.DuplicateVariableCount) ?? Localization.DuplicateVariableCount;
                Summary = string.Format(CultureInfo.CurrentCulture, localizedText, totalDuplicateVariableCount);
                // When IsAllBindingsSelected is false or there are no bindings, the wizard
                // finishes here, before the limit check and the warning and device address pages.
                if (VariableDuplicateDialogViewModel.IsAllBindingsSelected == false || VariableDuplicateDialogViewModel.BindingInfo.Count == 0)
                {
                    return VariableWizardPages.NextWindow;
                }
                else if (VariableDuplicateDialogViewModel.IsDirty)
                {
                    // The device address list is rebuilt only when the dialog reports a change;
                    // otherwise entries from an earlier pass are kept. The old entries are
                    // disposed before the list is cleared.
                    VariableDuplicateDialogViewModel.IsDirty = false;
                    DuplicateDeviceAddressViewModel.Variables.ForEach(x => x.Dispose());
                    DuplicateDeviceAddressViewModel.Variables.Clear();
                    PrepareDeviceAddressView(sourceMappers, isAllNextSourceExist);
                }

                // The application limit is checked again, this time including the extra source
                // variables. A failure adds an error entry and routes to the warning page.
                if (varCount > 0 && !_targetService.VariableService.VariableApplicationLimit.CanAdd(VariableDuplicateDialogViewModel.DuplicateVariableCount + varCount))
                {
                    _targetService.VariableService.VariableApplicationLimit.CreateVariableMaxLimitInfo();
                    var errorMessage = _localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.ErrorDuplicateVariableCount);

                    DuplicateErrorViewModel.AddItem(errorMessage, "Error");
                    return VariableWizardPages.BindingWarning;
                }

                // Any entry collected while the bindings were populated, such as an undefined
                // source or a type mismatch, makes the user pass through the warning page first.
                if (DuplicateErrorViewModel.ErrorCollection.Any())
                {
                    return VariableWizardPages.BindingWarning;
                }
                else if (DuplicateDeviceAddressViewModel.Variables.Count > 0)
                {
                    return VariableWizardPages.DeviceAddress;
                }
                else
                {
                    return VariableWizardPages.NextWindow;
                }
            }

            // Errors were set on individual binding items, so the configuration page stays open.
            return VariableWizardPages.BindingConfiguration;
        }

        /// <summary>
        /// Gets the next page of binding warning page.
        /// </summary>
        /// <returns>wizard page.</returns>
        private VariableWizardPages GetNextPageOfBindingWarningPage()
        {
            // After the warnings are accepted, the device address page is shown only when
            // PrepareDeviceAddressView filled its list.
            if (DuplicateErrorViewModel.Validate())
            {
                return DuplicateDeviceAddressViewModel.Variables.Count == 0 ? VariableWizardPages.NextWindow : VariableWizardPages.DeviceAddress;
            }

            return VariableWizardPages.BindingWarning;
        }

        /// <summary>
        /// Gets next page of device address page.
        /// </summary>
        /// <returns>wizard page.</returns>
        private VariableWizardPages GetNextPageOfDeviceAddressPage()
        {
            // The wizard leaves the device address page only once its view model validates.
            if (DuplicateDeviceAddressViewModel.Validate())
            {
                return VariableWizardPages.NextWindow;
            }

            return VariableWizardPages.DeviceAddress;
        }

        /// <summary>
        /// Gets the next page of variable duplicate page.
        /// </summary>
        /// <returns>wizard page.</returns>
        private VariableWizardPages GetNextPageOfVariableDuplicatePage()
        {
            // ValidateVariableDuplicatePage also stores DuplicateVariableCount, which both
            // branches below rely on.
            if (ValidateVariableDuplicatePage())
            {
                if (VariableDuplicateDialogViewModel.BindingInfo.Count > 0)
                {
                    return VariableWizardPages.BindingConfiguration;
                }
                else
                {
                    // With no bindings the configuration page is skipped, so the summary is built
                    // here from the duplicate count alone.
                    var localizedText = _localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.DuplicateVariableCount);
                    Summary = string.Format(CultureInfo.InvariantCulture, localizedText, VariableDuplicateDialogViewModel.DuplicateVariableCount);
                    return VariableWizardPages.NextWindow;
                }
            }

            return VariableWizardPages.VariableDuplicate;
        }

        /// <summary>
        /// Determines whether [is bind source present] [the specified binding item].
        /// </summary>
        /// <param name="bindingItem">The binding item.</param>
        /// <param name="sourceVariable">The source variable.</param>
        /// <returns>true if bing source is exist; otherwise false.</returns>
        private bool IsBindSourcePresent(IVariableBindingInfo bindingItem, out IVariable sourceVariable)
        {
            // A missing source is reported as a warning rather than a binding error, so the item
            // is skipped without blocking the page.
            sourceVariable = _targetService.VariableService.FindByName(bindingItem.SourceVariableName);
            if (sourceVariable == null)
            {
                var localizedText = _localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.WarningDuplicateUndefined);
                var message = string.Format(CultureInfo.InvariantCulture, localizedText, bindingItem.Value);
                DuplicateErrorViewModel.AddItem(message, "Warning");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Populates the next source collection.
        /// </summary>
        /// <param name="numberOfDuplicates">The number of duplicates.</param>
        /// <param name="bindingInfo">The binding information.</param>
        /// <param name="duplicateVariableNames">The duplicate variable names.</param>
        /// <param name="targetSourceMapper">The target source mapper.</param>
        /// <param name="newVarCount">New variable count.</param>
        /// <param name="isAllNextSourceExist">If all NextSource exist.</param>
        /// <returns>error occurred or not.</returns>
        private bool PopulateNextSourceCollection(uint numberOfDuplicates, IList<IVariableBindingInfo> bindingInfo, IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateVariableNames, ref Dictionary<int, SourceMapper> targetSourceMapper, ref int newVarCount, out bool isAllNextSourceExist)
        {
            // Only items with IsSelected not equal to false are processed. The nextSourceInfo
            // dictionary is local to this call, so same-parent conflicts are detected among
            // siblings at one level and not across recursion levels. Returns true when any item
            // here or in a nested level has an error.
            bool isErrorsPresent = false;

            isAllNextSourceExist = true;
            Dictionary<string, IVariableBindingInfo> nextSourceInfo = new Dictionary<string, IVariableBindingInfo>();
            foreach (var bindingItem in bindingInfo.Where(x => x.IsSelected != false))
            {
                if (bindingItem.IsBindingIncrement == true && !string.IsNullOrEmpty(bindingItem.Value) && !string.IsNullOrEmpty(bindingItem.SourceVariableName))
                {
                    if (IsBindSourcePresent(bindingItem, out IVariable variable))
                    {
                        // The root parent decides whether the source is a member nested inside
                        // another variable: when the root's full name differs from the source
                        // name, each duplicate's parent has to be resolved separately.
                        IVariable nextSourceParentVariable = variable;
                        nextSourceParentVariable = CommonHelper.GetRootParent(nextSourceParentVariable);
                        bool requiresBindSourceParentUpdation = !nextSourceParentVariable.FullName.Equals(bindingItem.SourceVariableName);
                        bool isChildNotFoundError = false;
                        bool isConflictError = false;
                        // Duplicate i takes the i-th incremented string, starting at 1. With zero
                        // duplicates the loop does not run, and SetErrorIfAny then clears the
                        // item's error.
                        for (int i = 1; i <= numberOfDuplicates; i++)
                        {
                            var nextSource = bindingItem.Increment.NextString((uint)i);
                            // Everything after the last dot is dropped; a result such as X.Y.Z
                            // becomes X.Y, and a string without a dot is kept whole.
                            int index = nextSource.LastIndexOf('.');
                            if (index != -1)
                            {
                                nextSource = nextSource.Substring(0, index);
                            }

                            string nextSourceParent = nextSource;

                            IVariable bindParentVariable = variable;

                            if (requiresBindSourceParentUpdation)
                            {
                                var bindSourceParent = nextSourceParentVariable.FullName;
                                nextSourceParent = CommonHelper.GetNextVariableBindingSourceParent(bindSourceParent, nextSource);
                                // The variable that should stand in for the root parent of this
                                // duplicate is looked up from the old root name, the next source
                                // and the computed parent name.
                                IVariable nextSourceParentFound = _targetService.VariableService.GetVariableToBeUpdated(bindSourceParent, nextSource, nextSourceParent);

                                if (nextSourceParentFound == null)
                                {
                                    // A missing parent is remembered, but the loop goes on with
                                    // the original variable so the remaining duplicates are still
                                    // checked.
                                    isChildNotFoundError = true;
                                }
                                else
                                {
                                    bindParentVariable = nextSourceParentFound;
                                }
                            }

                            // The helper decides whether the next source exists and can increase
                            // newVarCount and add entries to targetSourceMapper; the caller uses
                            // both later for the limit check and the device address page.
                            var nextSourceVariableInfo = Bellero.Infrastructure.Helpers.DuplicateHelper.GetNextSourceVariableInfo(_targetService.VariableService, targetSourceMapper, ref newVarCount, nextSourceParent, nextSourceParentVariable, bindParentVariable, duplicateVariableNames);

                            ValidateBindings(nextSourceVariableInfo, ref isAllNextSourceExist, nextSourceInfo, bindingItem, nextSource, ref isConflictError, duplicateVariableNames);
                        }

                        // The error state of the item is decided once, after all of its duplicates
                        // have been checked, and is set or cleared accordingly.
                        if (SetErrorIfAny(bindingItem, isChildNotFoundError, isConflictError))
                        {
                            isErrorsPresent = true;
                        }
                    }
                }
                else if (bindingItem.IsBindingIncrement == false)
                {
                    // Items that do not increment their binding are checked by their own Validate
                    // against the number of duplicates.
                    if (!bindingItem.Validate(numberOfDuplicates))
                    {
                        isErrorsPresent = true;
                    }
                }
                else
                {
                    // Every remaining item, including increment items without a value or a source
                    // name, acts as a group whose children are processed recursively.
                    var children = bindingItem.Children;
                    if (children != null && children.Any())
                    {
                        // The children's result is combined with isAllNextSourceExist, so a false
                        // set by an earlier sibling in this loop is kept.
                        var childErrorsPresent = PopulateNextSourceCollection(numberOfDuplicates, children, duplicateVariableNames, ref targetSourceMapper, ref newVarCount, out bool isAllChildNextSourceExist);
                        // Combining with &= keeps a false already set by an earlier sibling; the
                        // error flags are combined the same way.
                        isAllNextSourceExist &= isAllChildNextSourceExist;
                        isErrorsPresent |= childErrorsPresent;
                    }
                }
            }

            return isErrorsPresent;
        }

        /// <summary>
        /// Prepares the device address view.
        /// </summary>
        /// <param name="sourceMappers">The source mappers.</param>
        /// <param name="isAllNextSourceExist">If all NextSource exist.</param>
        private void PrepareDeviceAddressView(IDictionary<int, SourceMapper> sourceMappers, bool isAllNextSourceExist)
        {
            // Device addresses are needed only when some next source has to be created. When no
            // source has device addressing enabled, the list stays empty, which the caller
            // cleared, and the device address page is skipped.
            if (!isAllNextSourceExist)
            {
                var sources = Bellero.Infrastructure.Helpers.DuplicateHelper.GetAllDeviceAddressEnabledSources(sourceMappers, _targetService.VariableService, _driverService);
                if (sources.Any())
                {
                    DuplicateDeviceAddressViewModel.Initialize(sources, (uint)VariableDuplicateDialogViewModel.NumberOfDuplicates);
                }
            }
        }

        /// <summary>
        /// Sets the error if any.
        /// </summary>
        /// <param name="bindingItem">The binding item.</param>
        /// <param name="isChildNotFoundError">if child not found error.</param>
        /// <param name="isConflictError">if conflict error.</param>
        /// <returns>is error present.</returns>
        private bool SetErrorIfAny(IVariableBindingInfo bindingItem, bool isChildNotFoundError, bool isConflictError)
        {
            // When both flags are set, the child-not-found message is used.
            if (isChildNotFoundError | isConflictError)
            {
                var message = _localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + (isChildNotFoundError ? Localization.ErrorDuplicateChildNotFound : Localization.ErrorDuplicateSameNextSource));

                bindingItem.SetError(message);
                return true;
            }
            else
            {
                bindingItem.ClearError();
            }

            return false;
        }

        /// <summary>
        /// Validates the binding configuration page.
        /// </summary>
        /// <param name="sourceMappers">The source mappers.</param>
        /// <param name="newVarCount">New variable count.</param>
        /// <param name="isAllNextSourceExist">If all NextSource exist.</param>
        /// <returns>true if validation succeeds; otherwise false.</returns>
        private bool ValidateBindingConfigurationPage(ref Dictionary<int, SourceMapper> sourceMappers, ref int newVarCount, out bool isAllNextSourceExist)
        {
            // The planned duplicate names are regenerated first because ValidateBindings searches
            // them to resolve next sources that exist only as upcoming duplicates.
            VariableDuplicateDialogViewModel.GenerateNewDuplicateVariableNames();

            // The populate call reports whether errors exist, so its result is inverted to mean
            // page valid.
            if (PopulateNextSourceCollection((uint)VariableDuplicateDialogViewModel.NumberOfDuplicates, VariableDuplicateDialogViewModel.BindingInfo, VariableDuplicateDialogViewModel.DuplicateVariableNames, ref sourceMappers, ref newVarCount, out isAllNextSourceExist))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the bindings.
        /// </summary>
        /// <param name="nextSourceVariableInfo">The next source variable information.</param>
        /// <param name="isAllNextSourceExist">If all NextSource exist.</param>
        /// <param name="nextSourceInfo">The next source information.</param>
        /// <param name="bindingItem">The binding item.</param>
        /// <param name="nextSource">The next source.</param>
        /// <param name="isConflictError">if conflict error.</param>
        /// <param name="duplicateVariableNames">The duplicate variable names.</param>
        private void ValidateBindings(NextSourceVariableInfo nextSourceVariableInfo, ref bool isAllNextSourceExist, Dictionary<string, IVariableBindingInfo> nextSourceInfo, IVariableBindingInfo bindingItem, string nextSource, ref bool isConflictError, IDictionary<int, IList<DuplicateVariableKeyValuePair>> duplicateVariableNames)
        {
            // For a next source that does not exist, the first binding item that maps to a given
            // parent name is recorded. A later item, or a later duplicate of the same item, that
            // maps to the same parent marks the recorded item with the same-source error and sets
            // isConflictError for the current one, so both end up flagged.
            if (!nextSourceVariableInfo.IsExist)
            {
                isAllNextSourceExist = false;

                if (!nextSourceInfo.TryGetValue(nextSourceVariableInfo.NextSourceParent, out var info))
                {
                    nextSourceInfo.Add(nextSourceVariableInfo.NextSourceParent, bindingItem);
                }
                else
                {
                    var message = _localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.ErrorDuplicateSameNextSource);
                    info.SetError(message);
                    isConflictError = true;
                }
            }
            else
            {
                // When the name is not a current variable, the planned duplicate names are
                // searched for the parent name and the matching variable id is used. When nothing
                // matches, FirstOrDefault passes the key 0 to FindById.
                var foundVar = _targetService.VariableService.FindByName(nextSource);
                if (foundVar == null)
                {
                    var duplicateVarId = duplicateVariableNames.Where(x => x.Value.Any(varInfo => varInfo.VariableFullName.Equals(nextSourceVariableInfo.NextSourceParent))).Select(y => y.Key).FirstOrDefault();
                    foundVar = _targetService.VariableService.FindById(duplicateVarId);
                }

                if (foundVar != null)
                {
                    // The variable type's text serves as the source data type for the
                    // compatibility check against each target property.
                    string variableType = foundVar.VariableType.ToString();

                    // at least one bingding should match with the selected variable.
                    var bindingProperties = bindingItem.TargetProperties;
                    // A type mismatch only adds a warning naming the next source and the binding,
                    // and it does not stop the wizard.
                    if (GetBindingErrorType(bindingProperties, foundVar, variableType) == ErrorLevels.Error)
                    {
                        var localizedText = _localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.WarningDuplicateMismatch) ?? Localization.WarningDuplicateMismatch;
                        var message = string.Format(CultureInfo.InvariantCulture, localizedText, nextSource, bindingItem.Value);
                        DuplicateErrorViewModel.AddItem(message, "Warning");
                    }
                }
            }
        }

        /// <summary>
        /// Validates the variable duplicate page.
        /// </summary>
        /// <returns>true if validation successes; otherwise false.</returns>
        private bool ValidateVariableDuplicatePage()
        {
            // The count already includes the multiplication by the number of duplicates. The
            // application limit is checked before the fixed cap of 10000, so the limit message
            // takes priority when both fail.
            var count = GetDuplicateVariableCount();
            int maxVariablesToDuplicate = 10000;

            if (!_targetService.VariableService.VariableApplicationLimit.CanAdd(count))
            {
                string variableLimitMessage = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.ErrorDuplicateVariableCount);
                VariableDuplicateDialogViewModel.SetError(variableLimitMessage);
                return false;
            }

            if (count > maxVariablesToDuplicate)
            {
                string variableDuplicateMaxLimitMessage = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.DuplicateMaxLimitVariable);
                variableDuplicateMaxLimitMessage = string.Format(CultureInfo.InvariantCulture, variableDuplicateMaxLimitMessage, maxVariablesToDuplicate);
                VariableDuplicateDialogViewModel.SetError(variableDuplicateMaxLimitMessage);
                return false;
            }

            // The stored count is used later by the summary and by the second limit check on the
            // binding configuration page.
            VariableDuplicateDialogViewModel.DuplicateVariableCount = count;
            VariableDuplicateDialogViewModel.ClearErrors();
            return true;
        }
    }
}
