/*
 * Drives the page flow of the screen-object duplicate wizard. Next validates the page being left
 * and returns the page to show, which can be the same page when validation fails. The object page
 * checks the total object count against a cap of 1000 and the screen's limits. The binding page
 * takes each selected binding, computes the source of every copy, and collects new-source
 * information into SourceMapper entries. Conflicts and missing parents become errors on the
 * binding rows. Undefined sources and type mismatches become warnings in DuplicateErrorViewModel.
 * Initialize must run before Next or Dispose, because it resolves every service and child view
 * model these methods use.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;

using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;

#endregion

namespace Bellero.Modules.ScreenDesign.ViewModels.Dialogs
{
    public sealed class ScreenObjectDuplicateWizardViewModel :
        BindableBase,
        IScreenObjectDuplicateWizardViewModel
    {
        private IDriverService _driverService;
        private ILocalizationFactory _localizationFactory;
        private int _objectCount;
        private IScreenService _screenService;
        private string _summary;
        private ITargetService _targetService;

        public IDuplicateDeviceAddressViewModel DuplicateDeviceAddressViewModel { get; private set; }

        public IDuplicateErrorInfo DuplicateErrorViewModel { get; private set; }

        public GraphicObjectDuplicateViewModel GraphicObjectDuplicateViewModel { get; private set; }

        public string Summary
        {
            get => _summary;
            private set => SetProperty(ref _summary, value);
        }

        /// <summary>
        /// Disposes the device-address variables this wizard built. A null variable list is
        /// skipped.
        /// </summary>
        public void Dispose()
        {
            var variables = DuplicateDeviceAddressViewModel.Variables;

            variables?.ForEach(x => x.Dispose());
        }

        /// <summary>
        /// Must be called before any other member is used. It resolves the services and child view
        /// models from the container and keeps the shared duplicate view model.
        /// </summary>
        public void Initialize(IUnityContainer unityContainer, GraphicObjectDuplicateViewModel graphicObjectDuplicateViewModel)
        {
            DuplicateDeviceAddressViewModel = unityContainer.Resolve<IDuplicateDeviceAddressViewModel>();
            DuplicateErrorViewModel = unityContainer.Resolve<IDuplicateErrorInfo>();
            _targetService = unityContainer.Resolve<ITargetService>();
            _screenService = unityContainer.Resolve<IScreenService>();
            _driverService = unityContainer.Resolve<IDriverService>();
            GraphicObjectDuplicateViewModel = graphicObjectDuplicateViewModel;
            _localizationFactory = unityContainer.Resolve<ILocalizationFactory>();
        }

        /// <summary>
        /// Any page not listed, including Summary itself, leads to Summary.
        /// </summary>
        public ScreenWizardPages Next(ScreenWizardPages currentPage)
        {
            switch (currentPage)
            {
                case ScreenWizardPages.GraphicObjectDuplicate:
                    return GetNextPageOfGraphicObjectDuplicatePage();

                case ScreenWizardPages.BindingConfiguration:
                    return GetNextPageOfBindingConfigurationPage();

                case ScreenWizardPages.BindingWarning:
                    return GetNextPageOfBindingWarningPage();

                case ScreenWizardPages.DeviceAddress:
                    return GetNextPageOfDeviceAddressPage();

                default:
                    return ScreenWizardPages.Summary;
            }
        }

        /// <summary>
        /// A child-not-found error takes precedence over a conflict error. When neither applies,
        /// earlier errors on the row are cleared. The method only touches bindingItem, although
        /// ValidateBindings may also have put the conflict message on another row. It returns true
        /// when an error was set.
        /// </summary>
        private bool CreateBindingIncrementValidationError(IGraphicObjectBindingInfo bindingItem,
            bool isChildNotFoundError, bool isConflictError)
        {
            var isValidationErrorFound = false;
            if (isChildNotFoundError)
            {
                isValidationErrorFound = true;
                var error = _localizationFactory.GetLocalizedValue<string>(
                    Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.ErrorDuplicateChildNotFound);
                bindingItem.SetError(error);
            }
            else if (isConflictError)
            {
                isValidationErrorFound = true;
                var error = _localizationFactory.GetLocalizedValue<string>(
                    Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.ErrorDuplicateSameNextSource);
                bindingItem.SetError(error);
            }
            else
            {
                bindingItem.ClearError();
            }

            return isValidationErrorFound;
        }

        /// <summary>
        /// Checks each bound target property in order and returns as soon as one reaches NoError.
        /// Otherwise it returns the last level computed.
        /// </summary>
        private ErrorLevels GetBindingErrorType(System.Collections.Generic.IList<IProperty> targetProperties,
            IVariable variable, string nextSourceDataType)
        {
            // Starts at None, so an empty property list, or one with no bound properties,
            // never yields NoError.
            var bindingType = ErrorLevels.None;

            foreach (var property in targetProperties)
            {
                if (property?.Value is IBinding binding)
                {
                    // nextSourceDataType is passed by reference, so a type adjusted here carries
                    // into the checks of later properties.
                    bindingType = BindingHelper.ValidateVariableBinding(property, variable,
                        ref nextSourceDataType, out var nextSourceRangeMapperValues, binding);
                    // A non-empty range mapper result replaces the level with the range
                    // converter's verdict for that data type.
                    if (!string.IsNullOrEmpty(nextSourceRangeMapperValues))
                    {
                        bindingType = BindingMapper.GetRangeConverterBindingMapValue(
                            nextSourceRangeMapperValues, nextSourceDataType);
                    }

                    if (bindingType != ErrorLevels.NoError)
                    {
                        // Range converter bindings(successful/error) are ignored from validation for such properties
                        if (BindingHelper.IsIgnoredMismatchError(property as IBindableProperty))
                        {
                            continue;
                        }

                        // The remaining mismatches are re-judged by the generic type maps, using
                        // the one-way or two-way table according to the binding mode.
                        var targetPropertyType = BindingMapper.GetPropertyType(property, _targetService);

                        bindingType = binding.Mode == BindingMode.OneWay
                            ? BindingMapper.GetGenericOneWayBindingMapValue(nextSourceDataType, targetPropertyType)
                            : BindingMapper.GetGenericTwoWayBindingMapValue(nextSourceDataType, targetPropertyType);
                    }

                    if (bindingType == ErrorLevels.NoError)
                    {
                        break;
                    }
                }
            }

            return bindingType;
        }

        /// <summary>
        /// Clearing the error list first means each pass reports only what it finds now. Here
        /// duplicateCount receives the count of new variables from the helper, while
        /// totalObjectCount receives the number of copies.
        /// </summary>
        private ScreenWizardPages GetNextPageOfBindingConfigurationPage()
        {
            var duplicateCount = 0;

            var sourceMappers = new System.Collections.Generic.Dictionary<int, SourceMapper>();

            DuplicateErrorViewModel.ErrorCollection.Clear();

            if (!ValidateBindingConfigurationPage(ref sourceMappers, ref duplicateCount, out var isAllNextSourceExist, out var totalObjectCount))
            {
                return ScreenWizardPages.BindingConfiguration;
            }

            // The summary shows the object count stored by the object page and the count of new
            // variables.
            var binadingSummaryInfo = _localizationFactory.GetLocalizedValue<string>(
                Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Infrastructure.Constants.Localization.DuplicateObjectSummary);
            Summary = string.Format(CultureInfo.InvariantCulture, binadingSummaryInfo, _objectCount, duplicateCount);

            // When not every binding is selected, or there are none, the flow goes straight to the
            // summary and skips the variable-limit check, the warnings and the device-address
            // list.
            if (GraphicObjectDuplicateViewModel.IsAllBindingsSelected == false ||
                GraphicObjectDuplicateViewModel.BindingInfo.Count == 0)
            {
                return ScreenWizardPages.Summary;
            }

            // The list is rebuilt only after a row or increment changed. Old entries are disposed
            // before they are removed from the list.
            if (GraphicObjectDuplicateViewModel.IsDirty)
            {
                GraphicObjectDuplicateViewModel.IsDirty = false;
                DuplicateDeviceAddressViewModel.Variables.ForEach(x => x.Dispose());

                DuplicateDeviceAddressViewModel.Variables.Clear();

                PrepareDeviceAddressView(sourceMappers, isAllNextSourceExist, (uint)totalObjectCount);
            }

            // The new-variable count is checked against the application's variable limit. When it
            // is exceeded, the limit info is created, an error entry is added, and the warning
            // page is shown.
            if (!_targetService.VariableService.VariableApplicationLimit.CanAdd(duplicateCount))
            {
                _targetService.VariableService.VariableApplicationLimit.CreateVariableMaxLimitInfo();
                var needMoreVariablesError = _localizationFactory.GetLocalizedValue<string>(
                    Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.ErrorDuplicateVariableCount);
                DuplicateErrorViewModel.AddItem(needMoreVariablesError, "Error");
                
                return ScreenWizardPages.BindingWarning;
            }
            
            // Any undefined-source or mismatch warning collected during validation also routes to
            // the warning page.
            if (DuplicateErrorViewModel.ErrorCollection.Any())
            {
                return ScreenWizardPages.BindingWarning;
            }

            if (DuplicateDeviceAddressViewModel.Variables.Count > 0)
            {
                return ScreenWizardPages.DeviceAddress;
            }

            return ScreenWizardPages.Summary;
        }

        /// <summary>
        /// After the warnings are accepted, the device-address page is shown only when there are
        /// variables to address.
        /// </summary>
        private ScreenWizardPages GetNextPageOfBindingWarningPage()
        {
            if (DuplicateErrorViewModel.Validate())
            {
                if (DuplicateDeviceAddressViewModel.Variables.Count == 0)
                {
                    return ScreenWizardPages.Summary;
                }
                return ScreenWizardPages.DeviceAddress;
            }

            return ScreenWizardPages.BindingWarning;
        }
        
        private ScreenWizardPages GetNextPageOfDeviceAddressPage()
        {
            if (DuplicateDeviceAddressViewModel.Validate())
            {
                return ScreenWizardPages.Summary;
            }

            return ScreenWizardPages.DeviceAddress;
        }

        /// <summary>
        /// The binding configuration page is visited only when the selection has bindings.
        /// </summary>
        private ScreenWizardPages GetNextPageOfGraphicObjectDuplicatePage()
        {
            if (ValidateGraphicObjectDuplicatePage())
            {
                if (GraphicObjectDuplicateViewModel.BindingInfo.Count > 0)
                {
                    return ScreenWizardPages.BindingConfiguration;
                }
                return ScreenWizardPages.Summary;
            }
            return ScreenWizardPages.GraphicObjectDuplicate;
        }

        /// <summary>
        /// A binding whose source variable cannot be found adds a warning that quotes its
        /// BindingSource, and the binding is skipped. It is not counted as a binding error.
        /// </summary>
        private bool IsBindSourceExist(IGraphicObjectBindingInfo bindingItem, out IVariable sourceVariable)
        {
            sourceVariable = _targetService.VariableService.FindByName(bindingItem.SourceVariableName);
            if (sourceVariable == null)
            {
                var warningUndefinedVariableName = _localizationFactory.GetLocalizedValue<string>(
                    Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.WarningDuplicateUndefined);
                var warningFormat = string.Format(CultureInfo.InvariantCulture, warningUndefinedVariableName,
                    bindingItem.BindingSource);
                DuplicateErrorViewModel.AddItem(warningFormat, "Warning");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when at least one selected row received an error. Rows with an empty
        /// BindingSource or SourceVariableName are ignored. If no row reaches the new-source check,
        /// isAllNextSourceExist stays true. nextSourceInfo is shared by all rows, so two rows, or
        /// two copies of one row, that produce the same new parent are reported as a conflict.
        /// </summary>
        private bool PopulateNextSourceCollection(int numberOfDuplicates,
            System.Collections.Generic.IList<IGraphicObjectBindingInfo> bindingInfo,
            ref System.Collections.Generic.Dictionary<int, SourceMapper> targetSourceMapper,
            ref int newVarCount, out bool isAllNextSourceExist)
        {
            var noValidationError = false;

            isAllNextSourceExist = true;

            var nextSourceInfo = new System.Collections.Generic.Dictionary<string, IGraphicObjectBindingInfo>();

            foreach (var bindingItem in bindingInfo.Where(x => x.IsSelected))
            {
                if (!string.IsNullOrEmpty(bindingItem.BindingSource) &&
                    !string.IsNullOrEmpty(bindingItem.SourceVariableName))
                {
                    if (IsBindSourceExist(bindingItem, out var sourceVariable))
                    {
                        var rootParent = CommonHelper.GetRootParent(sourceVariable);
                        // The source is a child when its root parent's full name differs from the
                        // bound name. In that case each copy must resolve a matching parent.
                        var isChild = !rootParent.FullName.Equals(bindingItem.SourceVariableName);
                        var isUndefinedError = false;
                        var isConflictError = false;
                        // The loop counts from 1, so index 1 is the first copy. With zero
                        // duplicates there are no iterations, and the row's errors are cleared.
                        for (var index = 1; index <= numberOfDuplicates; index++)
                        {
                            var nextSource = bindingItem.Increment.NextString((uint)index);
                            // Everything after the last dot is removed. For example,
                            // "Motor_2.Speed" becomes "Motor_2", while a name without a dot is
                            // kept as it is.
                            var cellIndex = nextSource.LastIndexOf('.');
                            if (cellIndex != -1)
                            {
                                nextSource = nextSource.Substring(0, cellIndex);
                            }

                            var variableParentName = nextSource;
                            var sourceResult = sourceVariable;

                            if (isChild)
                            {
                                var sourceParentName = rootParent.FullName;
                                variableParentName = CommonHelper.GetNextVariableBindingSourceParent(
                                    sourceParentName, nextSource);
                                var parent = _targetService.VariableService.GetVariableToBeUpdated(
                                    sourceParentName, nextSource, variableParentName);
                                // A missing parent for any copy marks the row with the
                                // child-not-found error. That copy is still passed on using the
                                // original source variable.
                                if (parent == null)
                                {
                                    isUndefinedError = true;
                                }
                                else
                                {
                                    sourceResult = parent;
                                }
                            }

                            // The helper records this copy in targetSourceMapper and increments
                            // newVarCount as needed.
                            var nextSourceVariableInfo = Infrastructure.Helpers.DuplicateHelper.GetNextSourceVariableInfo(
                                _targetService.VariableService,
                                targetSourceMapper,
                                ref newVarCount,
                                variableParentName,
                                rootParent,
                                sourceResult,
                                null);

                            ValidateBindings(nextSourceVariableInfo, ref isAllNextSourceExist, nextSourceInfo,
                                bindingItem, nextSource, ref isConflictError);
                        }

                        if (CreateBindingIncrementValidationError(bindingItem, isUndefinedError, isConflictError))
                        {
                            noValidationError = true;
                        }
                    }
                }
            }

            return noValidationError;
        }

        /// <summary>
        /// Only runs when some copy's source does not exist yet. If the helper finds no sources
        /// that take a device address, the list stays empty and the wizard skips the device-address
        /// page.
        /// </summary>
        private void PrepareDeviceAddressView(System.Collections.Generic.IDictionary<int, SourceMapper> sourceMappers,
            bool isAllNextSourceExist, uint duplicateCount)
        {
            if (!isAllNextSourceExist)
            {
                var sources = Infrastructure.Helpers.DuplicateHelper.GetAllDeviceAddressEnabledSources(sourceMappers, _targetService.VariableService, _driverService);

                if (sources.Any())
                {
                    DuplicateDeviceAddressViewModel.Initialize(sources, duplicateCount);
                }
            }
        }

        /// <summary>
        /// Inverts PopulateNextSourceCollection's result, so a set binding error keeps the wizard
        /// on this page. duplicateCount returns the number of copies taken from the position
        /// settings.
        /// </summary>
        private bool ValidateBindingConfigurationPage(ref System.Collections.Generic.Dictionary<int, SourceMapper> sourceMappers, ref int newVarCount,
            out bool isAllNextSourceExist, out int duplicateCount)
        {
            isAllNextSourceExist = false;
            duplicateCount = GraphicObjectDuplicateViewModel.ObjectPositionInfo.GetActualDuplicateCount();
            if (PopulateNextSourceCollection(duplicateCount, GraphicObjectDuplicateViewModel.BindingInfo, ref sourceMappers, ref newVarCount, out isAllNextSourceExist))
            {
                return false;
            }

            return true;
        }

        private void ValidateBindings(NextSourceVariableInfo nextSourceVariableInfo,
            ref bool isAllNextSourceExist,
            System.Collections.Generic.IDictionary<string, IGraphicObjectBindingInfo> nextSourceInfo,
            IGraphicObjectBindingInfo bindingItem, string nextSource, ref bool isConflictError)
        {
            // A missing source is recorded under its parent name by the first row that needs it. A
            // later claim on the same name marks the current row as conflicting. It also puts the
            // message on the row recorded first.
            if (!nextSourceVariableInfo.IsExist)
            {
                isAllNextSourceExist = false;

                if (!nextSourceInfo.TryGetValue(nextSourceVariableInfo.NextSourceParent,
                    out var targetBindingItem))
                {
                    nextSourceInfo.Add(nextSourceVariableInfo.NextSourceParent, bindingItem);
                }
                else
                {
                    var error = _localizationFactory.GetLocalizedValue<string>(
                        Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.ErrorDuplicateSameNextSource);

                    targetBindingItem.SetError(error);

                    isConflictError = true;
                }
            }
            else
            {
                // The lookup uses the trimmed next-source name. If no variable has that name,
                // nothing is reported.
                var sourceVariable = _targetService.VariableService.FindByName(nextSource);
                if (sourceVariable != null)
                {
                    var nextSourceDataType = sourceVariable.VariableType.ToString();
                    var targetProperties = bindingItem.TargetProperties;
                    
                    // If no localized text is found, the constant key itself is used as the
                    // message.
                    var msg = _localizationFactory.GetLocalizedValue<string>(
                                  Infrastructure.Constants.Localization.VariableLocalizationAssembly + Infrastructure.Constants.Localization.WarningDuplicateMismatch) ??
                              Infrastructure.Constants.Localization.WarningDuplicateMismatch;

                    // Any level other than NoError adds a warning that names both the next source
                    // and the binding's own source.
                    if (GetBindingErrorType(targetProperties, sourceVariable, nextSourceDataType) != ErrorLevels.NoError)
                    {
                        var warningFormat = string.Format(CultureInfo.InvariantCulture, msg,
                            nextSource, bindingItem.BindingSource);
                        DuplicateErrorViewModel.AddItem(warningFormat, "Warning");
                    }
                }
            }
        }

        /// <summary>
        /// Each selected object counts once. The limit helper then adds its nested objects and
        /// accumulates the parent and depth counts. All three totals are scaled by the number of
        /// copies. The object total is kept in _objectCount for the binding page's summary.
        /// </summary>
        private bool ValidateGraphicObjectDuplicatePage()
        {
            var parentObjectCount = 0;
            var childObjectCount = 0;
            var deepLevelCount = 0;
            foreach (var graphicObjectViewModel in GraphicObjectDuplicateViewModel.SelectedObjects)
            {
                childObjectCount++;
                _screenService.ScreenApplicationLimit.GetTotalObjectsCount(graphicObjectViewModel.Model, ref childObjectCount,
                    ref parentObjectCount, ref deepLevelCount);
            }

            var collectionCount = GraphicObjectDuplicateViewModel.ObjectPositionInfo.GetActualDuplicateCount();
            _objectCount = childObjectCount * collectionCount;
            // For example, 12 objects with 100 copies gives 1200, which is over the cap of 1000.
            // The cap value is then shown in the error.
            if (_objectCount > 1000)
            {
                var maxObjectText = _localizationFactory
                    .GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Infrastructure.Constants.Localization.DuplicateMaxLimitScreen);
                maxObjectText = string.Format(CultureInfo.InvariantCulture,
                    maxObjectText, 1000);
                GraphicObjectDuplicateViewModel.ObjectPositionInfo.SetError(maxObjectText);

                return false;
            }
            var objectLimitResult =
                _screenService.ScreenApplicationLimit.CanAddObject(_objectCount, parentObjectCount *
                                                                             collectionCount,
                    GraphicObjectDuplicateViewModel.SelectedScreen,
                    deepLevelCount * collectionCount);
            // Any result other than None means the screen's limits would be exceeded.
            if (objectLimitResult != ScreenObjectLimitResult.None)
            {
                var errorDuplicateObjectCount = _localizationFactory.GetLocalizedValue<string>(
                    Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Infrastructure.Constants.Localization.ErrorDuplicateObjectCount);
                GraphicObjectDuplicateViewModel.ObjectPositionInfo.SetError(errorDuplicateObjectCount);

                return false;
            }

            GraphicObjectDuplicateViewModel.ObjectPositionInfo.ClearErrors();
            var binadingSummaryInfo = _localizationFactory.GetLocalizedValue<string>(
                Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Infrastructure.Constants.Localization.DuplicateObjectSummary);
            // On this page no variables are counted yet, so the summary's second value is 0.
            Summary = string.Format(CultureInfo.InvariantCulture, binadingSummaryInfo, _objectCount, 0);

            return true;
        }
    }
}
