/*
 * A graphic object view model for a whole screen. It adds a background brush, the IScreen model,
 * absolute positions of objects as int pairs, and helpers for duplicate names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.MiviTia.Interfaces
{
    public interface IScreenViewModel : IGraphicObjectViewModel, IDisposable, IDictionarySerializer
    {
        Brush Background { get; }

        IScreen Screen { get; }

        Tuple<int, int> GetAbsolutePositionOf(IGraphicObjectViewModel obj);
        void UpdateNamesIfDuplicated(IEnumerable<IPropertyObject> propertyObjects);
        void GetSuggestedName(List<IPropertyObject> copiedObjects);
    }
}
