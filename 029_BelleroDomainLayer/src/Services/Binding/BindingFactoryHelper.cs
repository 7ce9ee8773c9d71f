/*
 * Fills a binding service with its implementations: nine category names each get a new
 * implementation object, and a converter implementation is registered apart, all sharing one event
 * handler. With a null service nothing is created.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.Binding.Converter;
using Bellero.DomainLayer.Models.Binding.DataLogging;
using Bellero.DomainLayer.Models.Binding.Driver;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Models.Binding.LanguageTable;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.Binding.Target;
using Bellero.DomainLayer.Models.Binding.Variable;

namespace Bellero.DomainLayer.Services.Binding
{
    public static class BindingFactoryHelper
    {
        public static void RegisterBindingImp(IBindingService service, IServiceEventHandler eventHandler)
        {
            if (service != null)
            {
                // The key is the name a binding type is looked up by; BindingService matches it
                // exactly and case-sensitively, and keeps the first implementation given for a
                // name.
                service.Register("Variable", new VariableBindingImp(eventHandler));
                service.Register("Recipe", new RecipeBindingImp(eventHandler));
                service.Register("LanguageTable", new LanguageTableBindingImp(eventHandler));
                service.Register("GraphicObject", new GraphicObjectBindingImp(eventHandler));
                service.Register("Target", new TargetBindingImp(eventHandler));
                service.Register("Alarm", new AlarmBindingImp(eventHandler));
                service.Register("DataLogging", new DataLoggingBindingImp(eventHandler));
                service.Register("Driver", new DriverBindingImp(eventHandler));
                service.Register("Expression", new ExpressionBindingImp(eventHandler));

                // The converter has no name key; BindingService keeps only the latest converter
                // implementation it is given.
                service.RegisterConverter(new ConverterBindingImp(eventHandler));
            }
        }
    }
}
