namespace Domain.Core.SystemArchitecture.Enums
{
    /// <summary>What a search of the driver folder's series and models compares its key with.</summary>
    public enum SearchType
    {
        DisplayName
    }
}
