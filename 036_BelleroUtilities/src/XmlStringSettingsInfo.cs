using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.Utilities
{
    #region Class XmlStringSettingsInfo

    /// <summary>
    /// Represents a writable XML string settings item
    /// </summary>
    [CoverageExclude]
    public static class XmlStringSettingsInfo
    {
        /// <summary>
        /// The child items of the string settings to update
        /// </summary>
        public static ObservableCollection<Object> ChildItems
        {
            // Static state shared by every caller; it stays null until something assigns it, and
            // replacing it swaps the list for all users at once.
            get;
            set;
        }
    }
    #endregion

    #region XmlHelperResult

    /// <summary>
    /// Job status result
    /// </summary>
    [CoverageExclude]
    public class XmlHelperResult
    {
        /// <summary>
        /// Set only in the constructor, so the status cannot change after creation.
        /// </summary>
        private bool isSuccess;
        private List<string> messages;

        /// <summary>
        /// Constructor that allows an initial status
        /// </summary>
        /// <param name="success">True if the job was successful.</param>
        /// <param name="messageStrings">Messages generated during execution of the job.</param>
        public XmlHelperResult(bool success, IEnumerable<string> messageStrings)
        {
            isSuccess = success;
            // A null message sequence becomes an empty list, so Messages never returns null;
            // otherwise the sequence is copied here, so later changes to the caller's collection
            // do not show up in the result.
            messages = messageStrings?.ToList() ?? new List<string>();
        }

        /// <summary>
        /// Constructor with no initial messages
        /// </summary>
        public XmlHelperResult(bool success) : this(success, null)
        {
        }

        /// <summary>
        /// True if the job was successful, false otherwise.
        /// </summary>
        public bool IsSuccess { get { return isSuccess; } }
        /// <summary>
        /// Mesages generated during execution of the job.
        /// </summary>
        public IEnumerable<string> Messages { get { return messages; } }
    }

    #endregion
}
