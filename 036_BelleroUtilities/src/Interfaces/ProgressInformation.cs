namespace Bellero.Utilities.Interfaces
{
    /// <summary>
    /// The progress that a long job reports: items done of the total, with a message. Id -1 marks
    /// a report that is no progress but a notice (its message is the log file path).
    /// </summary>
    public class ProgressInformation
    {
        public int Id { get; set; }

        public string Message { get; set; }

        public int TotalItems { get; set; }

        public int CompletedItems { get; set; }

        /// <summary>Items done as a whole percentage of the total; 0 while the total is unknown.</summary>
        public int Percentage => TotalItems == 0 ? 0 : CompletedItems * 100 / TotalItems;
    }
}
