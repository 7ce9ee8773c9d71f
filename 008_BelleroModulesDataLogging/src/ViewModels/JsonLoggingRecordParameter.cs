/*
 * An immutable carrier for a logging record's JSON data, an optional destination group name and a
 * new-record flag.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public class JsonLoggingRecordParameter : IJsonLoggingRecordParameter
    {
        private string _data;
        private string _destinationGroup;
        private bool _isNewRecord;

        /// <summary>
        /// If omitted, the destination group is null and the record is treated as existing (false).
        /// </summary>
        public JsonLoggingRecordParameter(string data, string destinationGroupName = null, bool isNewRecord = false)
        {
            _data = data;
            _isNewRecord = isNewRecord;
            _destinationGroup = destinationGroupName;
        }

        public string Data => _data;
        public string DestinationGroupName => _destinationGroup;
        public bool IsNewRecord => _isNewRecord;
    }
}
