namespace Bellero.Core.ExplorerManagement
{
    /// <summary>An explorer branch that drops the items of the project when the project closes.</summary>
    public interface ISupportsClearDataOnProjectClose
    {
        void ClearData();
    }
}
