namespace Domain.Core.SystemArchitecture
{
    using System.Collections.Generic;

    /// <summary>
    /// A driver series of the device description, with the models it offers.
    /// </summary>
    public class SeriesInfo
    {
        public string SeriesName { get; set; }

        public IList<ModelInfo> ModelInfoList { get; set; } = new List<ModelInfo>();

        /// <summary>The id of the series' display name among the texts of the series list (PLCs).</summary>
        public string DisplayId { get; set; }

        /// <summary>The series' name as the user sees it (its display id's text).</summary>
        public string DisplayName { get; set; }
    }
}
