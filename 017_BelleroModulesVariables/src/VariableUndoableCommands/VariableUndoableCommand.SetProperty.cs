using Bellero.SharedInterfaces.Events;

namespace Bellero.Modules.Variables.VariableUndoableCommands
{
    /// <summary>
    /// The property step of a variable change: the command's property is set back or forth on each variable it
    /// names (by folder id and full name), as the type grid's step does for types.
    /// </summary>
    public partial class VariableUndoableCommand
    {
        private void SetProperty(object value)
        {
            foreach (var folderId in mArgs.Ids.Keys)
            {
                foreach (var name in mArgs.Ids[folderId])
                {
                    var variable = mArgs.Service.FindByName(name, folderId);
                    if (variable == null)
                    {
                        continue;
                    }

                    // A property of the variable's property collection goes through the base UpdateProperty; any
                    // other is a CLR property of the same name.
                    if (mArgs.IsUnderPropertyCollection)
                    {
                        UpdateProperty(variable, mArgs.PropertyName, value, true);
                    }
                    else
                    {
                        variable.GetType().GetProperty(mArgs.PropertyName)?.SetValue(variable, value);
                    }
                }
            }

            // The row of the variable refreshes the view-model property the change names.
            GetVariableItem()?.OnPropertiesPropertyChanged(this,
                new PropertyChangedWithNameEventArgs(mArgs.ViewModelPropertyName) { ActualPropertyName = mArgs.ViewModelPropertyName });
        }
    }
}
