using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;

namespace Bellero.Core.PropertyInspector
{
    public enum PropertyChangeType
    {
        /// <summary>The user edited a property in the property inspector.</summary>
        Edit
    }

    /// <summary>Which objects of which store and screen a property change changes.</summary>
    public class PropertyChangeInfo
    {
        public StoreInfo StoreInfo { get; set; }

        public Guid? ScreenUniqueId { get; set; }

        public ICollection<Guid> ObjectUniqueIds { get; set; } = new List<Guid>();

        public PropertyChangeType ChangeType { get; set; }

        /// <summary>The change an edit of the property inspector makes.</summary>
        public static PropertyChangeInfo Create(ApplyPatchParamsBase patchParams, StoreInfo storeInfo, Guid screenId) =>
            new PropertyChangeInfo
            {
                StoreInfo = storeInfo,
                ScreenUniqueId = screenId == Guid.Empty ? null : screenId,
                ObjectUniqueIds = (patchParams as ApplyPatchParams)?.Objects.Select(o => o.UniqueId).ToList() ?? new List<Guid>(),
                ChangeType = PropertyChangeType.Edit
            };
    }

    /// <summary>A view told before and after an edit changes objects, so it takes the changes in one go.</summary>
    public interface IPropertyChangeListener
    {
        void NotifyBeginChanges(PropertyChangeInfo propertyChangeInfo);

        /// <summary>The changes are done; <paramref name="propertyChangeInfo"/> is null when nothing was changed.</summary>
        Task NotifyCompleteChangesAsync(PropertyChangeInfo propertyChangeInfo);
    }
}
