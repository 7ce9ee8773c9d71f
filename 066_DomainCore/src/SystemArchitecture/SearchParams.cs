namespace Domain.Core.SystemArchitecture
{
    using Domain.Core.SystemArchitecture.Enums;

    /// <summary>A search of the driver folder's series and models: the text looked for (in any case) and what it is compared with.</summary>
    public class SearchParams
    {
        public string SearchKey { get; set; }

        public SearchType SearchType { get; set; }
    }
}
