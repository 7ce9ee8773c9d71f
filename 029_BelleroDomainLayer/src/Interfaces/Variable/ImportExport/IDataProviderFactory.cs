namespace Bellero.DomainLayer.Interfaces.Variable.ImportExport
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.DomainLayer.Interface.Services.Variable;

    /// <summary>
    /// This interface provides a way to create different types of data providers.
    /// </summary>
    public interface IDataProviderFactory
    {
        /// <summary>
        /// Gets the alarm service.
        /// </summary>
        IAlarmService AlarmService { get; }

        /// <summary>
        /// Gets the log service.
        /// </summary>
        ILoggingService LoggingService { get; }

        /// <summary>
        /// Gets the variable service.
        /// </summary>
        IVariableService VariableService { get; }

        /// <summary>
        /// Gets the variable type service.
        /// </summary>
        IVariableTypeService VariableTypeService { get; }

        /// <summary>
        /// Gets the target service.
        /// </summary>
        ITargetService TargetService { get; }

        /// <summary>
        /// Reads the content of a .xls or .xlsx or .csv file and splits it into string rows on the UI thread.
        /// </summary>
        /// <param name="path">
        /// The file path.
        /// </param>
        /// <param name="separator">
        /// The character which splits the source.
        /// </param>
        /// <returns>
        /// Data provider of specific import source.
        /// </returns>
        IDataProvider GetDataProvider(string path, string separator);

        /// <summary>
        /// Gets the given content provider.
        /// </summary>
        /// <param name="importRows">
        /// Contains the content for the import.
        /// </param>
        /// <param name="separator">
        /// The character which splits the source.
        /// </param>
        /// <returns>
        /// Data provider of specific import source.
        /// </returns>
        IDataProvider GetDataProvider(IList<string> importRows, string separator);

        /// <summary>
        /// Gets specific model builder according the data provider.
        /// </summary>
        /// <param name="provider">
        /// Provides rows from either files, texts.
        /// </param>
        /// <returns>
        /// Returns model builder implementation of IVariableImportModelBuilder.
        /// </returns>
        IVariableImportModelBuilder GetModelBuilder(IDataProvider provider);

        /// <summary>
        /// Get variable object by name.
        /// </summary>
        object GetVariableIndirectExpression(string expression);
    }
}
