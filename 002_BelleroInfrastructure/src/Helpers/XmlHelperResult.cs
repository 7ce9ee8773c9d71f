/*
 * Holds a success flag and a list of messages, both fixed at construction. The class is excluded
 * from coverage measurement.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.Utilities;

namespace Bellero.Infrastructure.Helpers
{
    [CoverageExclude]
    public class XmlHelperResult
    {
        private bool isSuccess;
        private List<string> messages;

        public XmlHelperResult(bool success)
            : this(success, null)
        {
        }

        public XmlHelperResult(bool success, IEnumerable<string> messageStrings)
        {
            isSuccess = success;
            // A null sequence becomes an empty list, so Messages is never null. ToList copies the
            // input, so later changes to the caller's collection are not seen.
            this.messages = messageStrings?.ToList() ?? new List<string>();
        }

        public bool IsSuccess { get { return isSuccess; } }

        public IEnumerable<string> Messages
        {
            get { return messages; }
        }
    }
}
