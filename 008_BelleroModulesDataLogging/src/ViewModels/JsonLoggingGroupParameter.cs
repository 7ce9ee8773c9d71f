/*
 * An immutable carrier for a logging group's JSON data, plus a flag passed through as
 * UseExistingData.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public class JsonLoggingGroupParameter : IJsonLoggingGroupParameter
    {
        private string _data;

        public JsonLoggingGroupParameter(string data)
        {
            _data = data;
        }

        /// <summary>
        /// The useExistingId argument is stored as UseExistingData; the one-argument constructor
        /// leaves it false.
        /// </summary>
        public JsonLoggingGroupParameter(string data, bool useExistingId) : this(data)
        {
            UseExistingData = useExistingId;
        }

        #region IJsonLoggingGroupParameter
        public string Data => _data;
        public bool UseExistingData { get; }
        #endregion
    }
}
