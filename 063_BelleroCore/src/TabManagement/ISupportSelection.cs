using System;
using System.Collections.Generic;

namespace Bellero.Core.TabManagement
{
    /// <summary>An editor whose objects can be selected by their ids (the property inspector narrows a selection to some types).</summary>
    public interface ISupportSelection
    {
        void SelectObjects(ICollection<Guid> objectIds);
    }
}
