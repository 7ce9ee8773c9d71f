namespace Domain.Core.Serialization
{
    /// <summary>
    /// Creates the writers of the project database.
    /// </summary>
    public interface IDbWriterFactory
    {

    }
}
