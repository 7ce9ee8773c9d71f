namespace Domain.Core.Serialization
{
    /// <summary>
    /// Creates the readers of the project database.
    /// </summary>
    public interface IDbReaderFactory
    {

    }
}
