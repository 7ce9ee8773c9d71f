using System.Data;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Opens the database files of a project: hands back an unopened connection to the file at
    /// the path, which the caller opens and disposes.
    /// </summary>
    public interface IDbConnector
    {
        IDbConnection GetConnection(string path);
    }
}
