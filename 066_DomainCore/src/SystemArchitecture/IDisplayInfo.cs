namespace Domain.Core.SystemArchitecture
{
    /// <summary>A panel series or model: the name the data files know it by and the name shown for it.</summary>
    public interface IDisplayInfo
    {
        string Name { get; }

        string DisplayName { get; }
    }
}
