/*
 * Adds dragging several source items onto one target to an undoable universe item view model.
 * IsDropAllowed takes the same arguments as DragDrop, so a drop can be checked before it is
 * performed.
 */
#region Using Directives

using System.Collections.Generic;
using BRASANO.MiviTia.Interfaces.Internal;

#endregion

namespace Bellero.Infrastructure.Universe
{
    public interface IDragDropUniverseItemViewModel : IUniverseItemViewModel, IUndoable
    {
        #region Methods

        void DragDrop(IEnumerable<IDragDropUniverseItem> sourceItems, IDragDropUniverseItem target);

        bool IsDropAllowed(IEnumerable<IDragDropUniverseItem> sourceItems, IDragDropUniverseItem target);

        #endregion Methods
    }
}
