namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// What a search looks for (the key) and where it looks (the search type).
    /// </summary>
    public interface ISearchParams
    {
        string SearchKey { get; set; }

        SearchType SearchType { get; set; }
    }
}
