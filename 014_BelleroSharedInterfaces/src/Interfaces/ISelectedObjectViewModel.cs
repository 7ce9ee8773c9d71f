/*
 * Extends focus management with the selected object models, their property inspector category and
 * presentation metadata keyed by string, and flags for favourites and name editing.
 */
using Bellero.SharedInterfaces.Defines;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface ISelectedObjectViewModel : IScreenFocusManager
    {
        Dictionary<string, PropertyInspectorMetadata> CategoryInfo { get; set; }

        /// <summary>
        /// Read-only here, while IsNameEditEnabled can be set.
        /// </summary>
        bool IsFavoriteEnabled { get; }

        bool IsNameEditEnabled { get; set; }
        Dictionary<string, PropertyInspectorMetadata> PresentationProperties { get; set; }
        ObservableCollection<IPropertyObject> SelectedObjectModels { get; set; }
    }
}
