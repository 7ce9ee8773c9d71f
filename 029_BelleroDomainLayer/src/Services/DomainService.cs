/*
 * Builds one domain service for the requested ServiceType and registers it in the shared default
 * locator, so services created later can look it up by interface. Most cases go through the
 * locator's RegisterType. It builds the implementation by filling its first constructor's
 * parameters from instances already registered, then stores the result under the interface. Three
 * services are built with new and registered by hand. Dependencies come only from instances
 * registered earlier, so the order in which callers request services decides what each service
 * receives.
 */
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Services.CrossReference;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.Compatibility;
using Bellero.DomainLayer.Services.Converter;
using Bellero.DomainLayer.Services.CrossReference;
using Bellero.DomainLayer.Services.DataLogging;
using Bellero.DomainLayer.Services.Device;
using Bellero.DomainLayer.Services.Language;
using Bellero.DomainLayer.Services.Recipe;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.Target;
using Bellero.DomainLayer.Services.UserDefinedTypes;
using Bellero.DomainLayer.Services.UserManagement;
using Bellero.DomainLayer.Services.Variable;

namespace Bellero.DomainLayer.Services
{
    internal static class DomainService
    {
        /// <summary>
        /// Each call builds a fresh instance and overwrites any earlier registration for the same
        /// interface. Registrations are keyed by interface type, while RegisterType first looks for
        /// an existing instance under the implementation type, which this method never registers.
        /// </summary>
        internal static CoreServiceBase CreateService(ServiceType serviceType)
        {
            var locator = DomainServiceLocator.Default;
            switch (serviceType)
            {
                case ServiceType.VariableService:
                    // The same instance is stored under the internal interface here and under
                    // IVariableService on the next line, so both lookups return one object.
                    var VariableServiceService = locator.RegisterType<IVariableServiceInternal, VariableService>() as VariableService;
                    locator.RegisterInstance<IVariableService>(VariableServiceService);
                    return VariableServiceService;

                case ServiceType.DataLoggingService:
                    return locator.RegisterType<ILoggingService, LoggingService>() as LoggingService;
                    
               case ServiceType.AlarmService:
                    // Built directly with no constructor arguments, so nothing is resolved from
                    // the locator, and it is stored only under IAlarmService.
                    var alarmService = new AlarmService();
                    locator.RegisterInstance<IAlarmService>(alarmService);
                    return alarmService;

               case ServiceType.TargetService:
                    // The screen case resolves ITargetService, so this case must run first or the
                    // screen service gets null.
                    return locator.RegisterType<ITargetService, TargetService>() as TargetService;

                case ServiceType.LanguageService:
                    var languageService = new LanguageService();
                    locator.RegisterInstance<ILanguageService>(languageService);
                    return languageService;

                case ServiceType.ScreenService:
                    // Resolve returns null for any interface not yet registered, so each of these
                    // seven dependencies must have been registered before this case runs.
                    // Otherwise the constructor receives null for it.
                    var screenService = new ScreenService(locator.Resolve<ITargetService>(), locator.Resolve<IFactoryAggregator>(),
                        locator.Resolve<IApplicationEnvService>(),
                        locator.Resolve<ScriptServices.Interfaces.IScriptAccessService>(), locator.Resolve<IEventPublisher>(),
                        locator.Resolve<IBindingService>(), locator.Resolve<IServiceFileHelper>());
                    // The same object is registered under both the public and the internal screen
                    // interface.
                    locator.RegisterInstance<IScreenService>(screenService);
                    locator.RegisterInstance<IScreenServiceInternal>(screenService);
                    return screenService;

                case ServiceType.DriverService:
                    return locator.RegisterType<IDriverService, DriverService>() as DriverService;

                case ServiceType.VariableTypeService:
                    return locator.RegisterType<IVariableTypeService, VariableTypeService>() as VariableTypeService;

                case ServiceType.BindingService:
                    // IBindingService, which the screen case resolves, only exists after the
                    // registration on the next line, not after RegisterType alone.
                    var bindingService = locator.RegisterType<IBindingServiceInternal, BindingService>() as BindingService;
                    locator.RegisterInstance<IBindingService>(bindingService);
                    return bindingService;
               
                case ServiceType.ConverterService:
                    return locator.RegisterType<IConverterService, ConverterService>() as ConverterService;

                case ServiceType.RecipeService:
                    return locator.RegisterType<IRecipeService, RecipeService>() as RecipeService;
               
                case ServiceType.UserManagementService:
                    return locator.RegisterType<IUserManagementService, UserManagementService>() as UserManagementService;

                case ServiceType.CompatibilityService:
                    return locator.RegisterType<ICompatibilityService, CompatibilityService>() as CompatibilityService;
                case ServiceType.CrossReferenceService:
                    return locator.RegisterType<ICrossReferenceService, CrossReferenceService>() as CrossReferenceService;
                default:
                    // Any ServiceType value without a case here throws, and the exception carries
                    // the value that was passed.
                    throw new ArgumentOutOfRangeException("serviceType", serviceType, null);
            }
        }
    }
}
