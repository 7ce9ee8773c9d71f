/*
 * Estimates how much of three storage targets (SD card, USB storage and internal SRAM) the
 * configured alarm, operation-log, data-logging and variable databases will use, and reports when
 * SRAM is exceeded. Each of the four size calculators returns a figure that is divided by 1024 and
 * added to a target only when that store's DataLocation points there; the variable database counts
 * toward SRAM in every case. The results go into the three calculation models, which callers read
 * after calling a GetSizeFor method. The SRAM path also checks the total through the property
 * validation manager, using a validation function that the constructor registers first, and
 * publishes error-state events. The field oldErrors carries the last published SRAM errors from
 * one check to the next.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Models.DbCalculations;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Services.DbCalculators;
using Bellero.DomainLayer.Services.Target;
using Bellero.Utilities;

namespace Bellero.DomainLayer
{
    namespace Services.DbCalculation
    {
        internal class DbCalculation : IDbCalculation
        {
            private readonly IEventPublisher _eventPublisher;
            private readonly ITargetService _targetService;
            /// <summary>
            /// Holds the SRAM errors published by the last check, so a later passing check can
            /// publish them as removed; GetSizeForSram sets it from the target's current feedback
            /// items before it calculates.
            /// </summary>
            IEnumerable<IFeedbackItem> oldErrors;
            public SDCardCalculationModel SDCardCalculation { get; }

            public SRAMCalculationModel SRAMCalculation { get; }
            public USBCalculationModel USBCalculation { get; }

            internal IDbSizeCalculator AlarmDbCalculator { get; private set; }

            internal IDbSizeCalculator DataLoggingDbCalculator { get; private set; }

            internal IDbSizeCalculator OperationLogDbCalculator { get; private set; }
            internal IDbSizeCalculator VariableCalculator { get; private set; }
            /// <summary>
            /// Resolved from the service locator on first use and cached in the field below; later
            /// calls reuse that instance.
            /// </summary>
            private IPropertyValidationManager Validator => validator ?? (validator = DomainServiceLocator.Default.Resolve<IPropertyValidationManager>());
            private IPropertyValidationManager validator;

            /// <summary>
            /// The constructor builds its own calculators and models, so only the target service
            /// and the publisher come from outside. UpdateValidationFunctions has to run here,
            /// before any ValidateSramSize call, because it publishes the SRAMSize rule that the
            /// validator later applies.
            /// </summary>
            public DbCalculation(ITargetService targetService, IEventPublisher eventPublisher)
            {
            	AlarmDbCalculator = new AlarmDbSizeCalculator();
            	OperationLogDbCalculator = new OperationLogDbSizeCalculator();
            	VariableCalculator = new VariableDbSizeCalculator();
            	DataLoggingDbCalculator = new DataLoggingDbSizeCalculator();

            	SRAMCalculation = new SRAMCalculationModel();
            	USBCalculation = new USBCalculationModel();
            	SDCardCalculation = new SDCardCalculationModel();
            	_targetService = targetService;
            	_eventPublisher = eventPublisher;
            	UpdateValidationFunctions();
            }

            /// <summary>
            /// With a null target service nothing is written and SDCardCalculation keeps its
            /// earlier values. A store whose service or config object is null adds 0, as does one
            /// stored elsewhere.
            /// </summary>
            public void GetSizeForSDCard()
            {
            	double totalAlarmDbSize = 0;
            	double totalOperationLogDbSize = 0;
            	double totalDataLoggingDbSize = 0;
            	if (_targetService != null)
            	{
            		if (_targetService.AlarmService != null)
            		{
            			if (_targetService.AlarmService.AllAlarmConfig != null)
            			{
            				// For example, a calculator result of 2048 stored on the SD card adds
            				// 2 to the alarm size; any other location adds 0.
            				totalAlarmDbSize = _targetService?.AlarmService?.AllAlarmConfig?.DataLocation == DataLocation.SDCard ? AlarmDbCalculator.CalculateDBSize(_targetService) / 1024 : 0;
            			}

            			if (_targetService.AlarmService.OperationLogGroup != null)
            			{
            				totalOperationLogDbSize = _targetService.AlarmService.OperationLogGroup.DataLocation == DataLocation.SDCard ? OperationLogDbCalculator.CalculateDBSize(_targetService) / 1024 : 0;
            				SDCardCalculation.OperationLogDbSize = totalOperationLogDbSize;
            			}
            		}

            		if (_targetService.DataLoggingService != null && _targetService.DataLoggingService.AllDataLogging != null)
            		{
            			totalDataLoggingDbSize = _targetService.DataLoggingService.AllDataLogging.DataLocation == DataLocation.SDCard ? DataLoggingDbCalculator.CalculateDBSize(_targetService) / 1024 : 0;
            		}

            		SDCardCalculation.AlarmDbSize = totalAlarmDbSize;
            		SDCardCalculation.OperationLogDbSize = totalOperationLogDbSize;
            		SDCardCalculation.DataLoggingLogDbSize = totalDataLoggingDbSize;
            		SDCardCalculation.TotalMemorySize = totalAlarmDbSize + totalOperationLogDbSize + totalDataLoggingDbSize;
            	}
            }

            /// <summary>
            /// Runs the synchronous calculation on a thread-pool thread, so the model properties
            /// are written from that thread.
            /// </summary>
            public async Task GetSizeForSDCardAsync()
            {
            	await Task.Run(() =>
            	{
            		GetSizeForSDCard();
            	});
            }

            /// <summary>
            /// The query is deferred and re-runs whenever oldErrors is enumerated; it picks the
            /// target-level SRAMSize items with driver and equipment IDs of 0, which are the same
            /// keys CreateFeedbackItem uses.
            /// </summary>
            public void GetSizeForSram()
            {
            	oldErrors = _targetService?.FeedbackItems?.OfType<SystemArchitectureFeedbackItem>().Where(item => item.Type == "Target" && item.PropertyName == "SRAMSize" && item.DriverID == 0 && item.EquipmentID == 0);

            	CalculateSramSize();
            }

            /// <summary>
            /// Unlike GetSizeForSram, this leaves oldErrors unchanged before it calculates.
            /// </summary>
            public async Task GetSizeForSramAsync()
            {
            	await Task.Run(() =>
            	{
            		CalculateSramSize();
            	});
            }

            /// <summary>
            /// Mirrors GetSizeForSDCard, except that a store counts only when its DataLocation is
            /// USBStorage.
            /// </summary>
            public void GetSizeForUSB()
            {
            	double totalAlarmDbSize = 0;
            	double totalOperationLogDbSize = 0;
            	double totalDataLoggingDbSize = 0;
            	if (_targetService != null)
            	{
            		if (_targetService.AlarmService != null)
            		{
            			if (_targetService.AlarmService.AllAlarmConfig != null)
            			{
            				totalAlarmDbSize = _targetService.AlarmService.AllAlarmConfig.DataLocation == DataLocation.USBStorage ? AlarmDbCalculator.CalculateDBSize(_targetService) / 1024 : 0;
            			}

            			if (_targetService.AlarmService.OperationLogGroup != null)
            			{
            				totalOperationLogDbSize = _targetService.AlarmService.OperationLogGroup.DataLocation == DataLocation.USBStorage ? OperationLogDbCalculator.CalculateDBSize(_targetService) / 1024 : 0;
            			}
            		}

            		if (_targetService.DataLoggingService != null && _targetService.DataLoggingService.AllDataLogging != null)
            		{
            			totalDataLoggingDbSize = _targetService.DataLoggingService.AllDataLogging.DataLocation == DataLocation.USBStorage ? DataLoggingDbCalculator.CalculateDBSize(_targetService) / 1024 : 0;
            		}

            		USBCalculation.AlarmDbSize = totalAlarmDbSize;
            		USBCalculation.OperationLogDbSize = totalOperationLogDbSize;
            		USBCalculation.DataLoggingLogDbSize = totalDataLoggingDbSize;
            		USBCalculation.TotalMemorySize = totalAlarmDbSize + totalOperationLogDbSize + totalDataLoggingDbSize;
            	}
            }

            public async Task GetSizeForUSBAsync()
            {
            	await Task.Run(() =>
            	{
            		GetSizeForUSB();
            	});
            }

            /// <summary>
            /// Re-publishes the existing target SRAMSize feedback items, in the first argument
            /// slot, with an empty second list. If there are none, or the target service or its
            /// feedback items are null, nothing is published.
            /// </summary>
            public void RevalidateDbCalculation()
            {
            	IEnumerable<SystemArchitectureFeedbackItem> errors = _targetService?.FeedbackItems?.OfType<SystemArchitectureFeedbackItem>().Where(item => item.Type == "Target" && item.PropertyName == "SRAMSize" && item.DriverID == 0 && item.EquipmentID == 0);
            	if (errors is not null && errors.Any())
            	{
            		_eventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(errors, new List<IFeedbackItem>())));
            	}
            }

            /// <summary>
            /// Each SRAM helper below stores its own part in SRAMCalculation and also returns it
            /// for CalculateSramSize to add up.
            /// </summary>
            private double CalculateSramAlarmDbSize()
            {
            	double totalAlarmDbSize = _targetService?.AlarmService?.AllAlarmConfig?.DataLocation == DataLocation.Internal ? AlarmDbCalculator.CalculateDBSize(_targetService) / 1024 : 0.0;
            	SRAMCalculation.AlarmDbSize = totalAlarmDbSize;
            	return totalAlarmDbSize;
            }

            private double CalculateSramDataloggingDbSize()
            {
            	double totalDataLoggingDbSize = _targetService?.DataLoggingService?.AllDataLogging?.DataLocation == DataLocation.Internal ? DataLoggingDbCalculator.CalculateDBSize(_targetService) / 1024 : 0.0;

            	SRAMCalculation.DataLoggingLogDbSize = totalDataLoggingDbSize;
            	return totalDataLoggingDbSize;
            }

            private double CalculateSramOperationLogSize()
            {
            	double totalOperationLogDbSize = _targetService?.AlarmService?.OperationLogGroup?.DataLocation == DataLocation.Internal ? OperationLogDbCalculator.CalculateDBSize(_targetService) / 1024 : 0.0;
            	SRAMCalculation.OperationLogDbSize = totalOperationLogDbSize;

            	return totalOperationLogDbSize;
            }

            /// <summary>
            /// The four database parts are written to the model even when device info is missing.
            /// Totals, free and excess memory, and validation are updated only when
            /// TargetDeviceInfo exists.
            /// </summary>
            private void CalculateSramSize()
            {
            	double totalAlarmDbSize = CalculateSramAlarmDbSize();
            	double totalOperationLogDbSize = CalculateSramOperationLogSize();

            	double totalVariableDbSize = CalculateSramVariableDbSize();

            	double totalDataLoggingDbSize = CalculateSramDataloggingDbSize();
            	if (_targetService?.Target?.TargetDeviceInfo != null)
            	{
            		int applicationSize = _targetService.Target.TargetDeviceInfo.ApplicationMemory;
            		SRAMCalculation.ApplicationSize = applicationSize;

            		// The database parts have been divided by 1024, but ApplicationMemory is added
            		// as it stands.
            		double totalSize = totalAlarmDbSize + totalOperationLogDbSize + totalVariableDbSize + totalDataLoggingDbSize + applicationSize;

            		int sramSize = _targetService.Target.TargetDeviceInfo.SRAM;
            		// Example: SRAM 1024 and total 1200 give -176, so available becomes 0 and
            		// excess 176. A total of 1000 gives available 24 and excess 0.
            		double availabelMemorySize = sramSize - totalSize;
            		if (availabelMemorySize >= 0)
            		{
            			SRAMCalculation.AvailabelMemorySize = availabelMemorySize;
            			SRAMCalculation.ExcessMemorySize = 0.0;
            		}
            		else
            		{
            			SRAMCalculation.AvailabelMemorySize = 0.0;
            			SRAMCalculation.ExcessMemorySize = -1.0 * availabelMemorySize;
            		}

            		SRAMCalculation.TotalMemorySize = totalSize;
            		SRAMCalculation.SRAM = _targetService.Target.TargetDeviceInfo.SRAM;

            		ValidateSramSize(totalSize, sramSize);
            	}
            }

            /// <summary>
            /// No DataLocation check applies here, so the variable database always counts toward
            /// SRAM.
            /// </summary>
            private double CalculateSramVariableDbSize()
            {
            	double totalVariableDbSize = VariableCalculator.CalculateDBSize(_targetService) / 1024;
            	SRAMCalculation.VariableDbSize = totalVariableDbSize;
            	return totalVariableDbSize;
            }

            /// <summary>
            /// Every item gets the same SRAM service type and the Target/0/0/SRAMSize keys that
            /// GetSizeForSram and RevalidateDbCalculation search for; only the error identifier
            /// differs between items.
            /// </summary>
            private IFeedbackItem CreateFeedbackItem(ErrorIdentifier errorIdentifier, string propertyName) => new SystemArchitectureFeedbackItem(errorIdentifier, ServiceType.SRAM, "Target", 0, 0, "SRAMSize");

            /// <summary>
            /// Called only when the validator returned a list, which may be empty; an empty list
            /// skips the first branch.
            /// </summary>
            private void UpdateValidationErrors(List<IFeedbackItem> errors)
            {
            	// Any entry that is null or at error level publishes the whole list as added;
            	// otherwise earlier errors are published as removed.
            	if (errors.Any(err => err is not null ? err.Identifier.Level == ErrorLevels.Error : true))
            	{
            		_eventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(new List<IFeedbackItem>(), errors)));
            	} else if (oldErrors != null && oldErrors.Any())
            	{
            		_eventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(oldErrors, new List<IFeedbackItem>())));
            	}

            	// Only null or error-level entries are kept, so warnings are never later published
            	// as removed.
            	oldErrors = errors.Where(err => err is not null ? err.Identifier.Level == ErrorLevels.Error : true).ToList();
            }

            /// <summary>
            /// Registers the SRAMSize rule for the target's runtime type name. When no
            /// "ValidateSRAMSize" function is found, nothing is published and later validation has
            /// no such rule to apply.
            /// </summary>
            private void UpdateValidationFunctions()
            {
            	var validationFunction = TargetValidator.GetValidationFunction("ValidateSRAMSize");
            	if (validationFunction != null)
            	{
            		_eventPublisher.Publish(new CustomValidationAddedEvent(_targetService?.Target?.GetType().Name, "SRAMSize", validationFunction, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>())));
            	}
            }

            /// <summary>
            /// The device's SRAM value goes in as the "SRAMSize" parameter, and the total is the
            /// value under validation.
            /// </summary>
            private void ValidateSramSize(double totalSize, int sramSize)
            {
            	List<IFeedbackItem> errors = new List<IFeedbackItem>();
            	var parameters = new Dictionary<string, object>() { { "SRAMSize", sramSize } };
            	var validationErrors = Validator?.Validate(_targetService?.Target.GetType().Name, "SRAMSize", totalSize, new ReadOnlyDictionary<string, object>(parameters));
            	// A null result, which includes having no resolvable validator, leaves the
            	// published error state and oldErrors as they were.
            	if (validationErrors != null)
            	{
            		validationErrors.ForEach(err =>
            		{
            			errors.Add(CreateFeedbackItem(err, "SRAMSize"));
            		});
            		UpdateValidationErrors(errors);
            	}
            }
        }
    }
}
