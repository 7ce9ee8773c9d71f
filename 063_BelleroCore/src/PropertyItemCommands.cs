using System.Collections.Generic;
using System.Windows.Input;

namespace Bellero.Core
{
    /// <summary>The commands of the property editors (favourite, expand, reset...) and the bindings a property view takes.</summary>
    public static class PropertyItemCommands
    {
        private static readonly List<CommandBinding> CommandBindings = new List<CommandBinding>();

        /// <summary>The command bindings of the property editors' routed commands, for the view that shows the editors.</summary>
        public static IEnumerable<CommandBinding> GetCommandBindings() => CommandBindings.ToArray();

        /// <summary>Has the commands ask again whether they can run (the selection or its values changed).</summary>
        public static void InvalidateCommands() => CommandManager.InvalidateRequerySuggested();

        /// <summary>Commits <paramref name="value"/> to the property <paramref name="propertyFullName"/> of the objects <paramref name="propertyEditorItem"/> edits, as one undoable step.</summary>
        public static System.Threading.Tasks.Task SetValueAsync(PropertyInspector.PropertyEditorItem propertyEditorItem, string propertyFullName, object value) =>
            AppContextProvider.CurrentContext.ApplyPatchAsync(UndoRedo.ApplyPatchParams.Create(propertyEditorItem.Context.PropertyObjects, propertyFullName, value));

        /// <summary>Commits to the property <paramref name="propertyFullName"/> of each object <paramref name="propertyEditorItem"/> edits its own value of <paramref name="values"/>, as one undoable step.</summary>
        public static System.Threading.Tasks.Task SetValuesAsync(PropertyInspector.PropertyEditorItem propertyEditorItem, string propertyFullName, TabManagement.UndoRedoValueCollection values)
        {
            var objects = propertyEditorItem.Context.PropertyObjects;
            var valuesById = new Dictionary<System.Guid, object>();
            foreach (var propertyObject in objects)
            {
                valuesById[propertyObject.UniqueId] = values.GetValue(propertyObject.UniqueId);
            }

            return AppContextProvider.CurrentContext.ApplyPatchAsync(new UndoRedo.ApplyPatchParams(objects, propertyFullName, valuesById));
        }
    }
}
