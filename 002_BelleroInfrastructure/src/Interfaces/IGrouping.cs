namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// An editor whose selected objects can be grouped and ungrouped; GroupingGroup hands its commands on to the active one.
    /// </summary>
    public interface IGrouping
    {
        bool CanGroup { get; }

        bool CanUngroup { get; }

        void Group();

        void Ungroup();
    }
}
