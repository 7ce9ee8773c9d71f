using System.Threading.Tasks;

namespace Bellero.Modules.AlarmManagement.Interfaces
{
    /// <summary>An alarm explorer node whose label shows data of the store (a name and a count of alarms).</summary>
    internal interface IDynamicNameExplorerItem
    {
        /// <summary>Reads the label's data from the store again and raises the change of the label.</summary>
        Task UpdateDisplayNameAsync();
    }
}
