namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    /// <summary>
    /// A node of the system architecture explorer: the kind of object it stands for and the object itself (null for folders).
    /// </summary>
    public interface ISystemArchitectureExplorerItem
    {
        ObjectType ObjectType { get; }

        PropertyObject ToModel();
    }
}
