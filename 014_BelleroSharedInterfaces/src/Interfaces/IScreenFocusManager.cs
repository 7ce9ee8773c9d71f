/*
 * Sets or clears focus on one or several property objects, switches the selection mode, and holds
 * settable callbacks for undo stack updates.
 */
using Bellero.SharedInterfaces.Defines;
using System;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IScreenFocusManager
    {
        Action<IPropertyObject, string, object, object> UpdateUndoStack { get; set; }

        Action<string> UpdateUndoStackForDependedProperties { get; set; }

        void ClearFocus();

        void SetFocus(IPropertyObject targetObject);

        /// <summary>
        /// This overload focuses a whole collection at once.
        /// </summary>
        void SetFocus(System.Collections.ObjectModel.ObservableCollection<IPropertyObject> targetObjects);

        void SetSelectionMode(ObjectSelectionMode mode);
    }
}
