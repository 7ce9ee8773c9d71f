/*
 * Wraps an IPropertyObject with settable flags for selection, search match, context menu, hidden
 * and locked state. The hidden and locked flags are each paired with an enabled flag. It also
 * holds child wrappers of the same type, which forms a tree, and it is disposable.
 */
#region Using Directives

using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.ObjectModel;

#endregion

namespace Bellero.Infrastructure.Interfaces.Screens
{
    public interface IPropertyObjectWithState : IDisposable
    {
        #region Properties

        bool IsContextMenuVisible { get; set; }

        bool IsHidden { get; set; }

        bool IsHiddenEnabled { get; set; }

        bool IsLocked { get; set; }

        bool IsLockedEnabled { get; set; }

        bool IsSearchMatch { get; set; }

        bool IsSelected { get; set; }

        IPropertyObject PropertyObject { get; }

        ObservableCollection<IPropertyObjectWithState> PropertyObjects { get; }

        #endregion
    }
}
