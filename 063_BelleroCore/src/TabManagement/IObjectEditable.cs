using System.Threading.Tasks;
using Bellero.Core.UndoRedo;

namespace Bellero.Core.TabManagement
{
    /// <summary>An editor whose rows are edited cell by cell: it makes the undoable step of a cell's new value.</summary>
    public interface IObjectEditable
    {
        /// <summary>The step that gives <paramref name="model"/>'s <paramref name="propertyFullName"/> the value; null when the edit is refused.</summary>
        Task<UndoCommand> SetValue(object model, string propertyFullName, object value);
    }
}
