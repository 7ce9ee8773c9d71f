/*
 * Plain field holder for one imported row: its logging group name, row type and variable name.
 */
namespace Bellero.DomainLayer.Models.DataLogging
{
    public class LoggingImportData
    {
        public string LoggingGroupName;
        public string RowType;
        public string VariableName;

        public LoggingImportData()
        {
        }
    }
}
