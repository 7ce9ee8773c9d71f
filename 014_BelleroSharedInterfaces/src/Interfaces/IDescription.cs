namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Interface support for the Description property
    /// </summary>
    public interface IDescription
    {
        /// <summary>
        /// Settable, so implementers can edit and persist it.
        /// </summary>
        string Description { get; set; }
    }
}
