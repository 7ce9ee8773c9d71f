/*
 * Gives the import pipeline its building blocks. It creates data providers from a file path or
 * from a list of rows, and creates a model builder over a provider. It exposes the alarm, logging,
 * target, variable and variable type services, each resolved from DomainServiceLocator.Default on
 * every access. It also parses indirect variable expressions against the target service.
 */
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
using Bellero.DomainLayer.Models.Binding.Expression;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    public class DataProviderFactory : IDataProviderFactory
    {
        public IAlarmService AlarmService
        {
            get { return DomainServiceLocator.Default.Resolve<IAlarmService>(); }
        }

        public ILoggingService LoggingService
        {
            get { return DomainServiceLocator.Default.Resolve<ILoggingService>(); }
        }

        public Interface.Services.ITargetService TargetService
        {
            get { return DomainServiceLocator.Default.Resolve<Interface.Services.ITargetService>(); }
        }

        public IVariableService VariableService
        {
            get { return DomainServiceLocator.Default.Resolve<IVariableService>(); }
        }

        public IVariableTypeService VariableTypeService
        {
            get { return DomainServiceLocator.Default.Resolve<IVariableTypeService>(); }
        }

        public IDataProvider GetDataProvider(string path, string separator)
        {
            return new DataProvider(path, separator);
        }

        public IDataProvider GetDataProvider(IList<string> importRows, string separator)
        {
            return new DataProvider(importRows, separator);
        }

        public IVariableImportModelBuilder GetModelBuilder(IDataProvider provider)
        {
            // The builder gets this factory so it can use the same services and the same
            // expression parsing.
            return new States.VariableImportModelBuilder(provider, this);
        }

        public object GetVariableIndirectExpression(string expression)
        {
            // Returns object; ImportVariable checks the result for ArrayIndirectWrapperNode before
            // using it.
            return ExpressionHelper.GetVariableIndirectExpression(TargetService, expression, null, false);
        }
    }
}
