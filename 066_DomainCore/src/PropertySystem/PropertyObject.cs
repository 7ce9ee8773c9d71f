using System;
using System.Collections.Generic;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>An object of the project as the property system shows it (in the property inspector and the editors).</summary>
    public partial class PropertyObject
    {
        /// <summary>The identity of the object in its store; it stays the same across undo and redo.</summary>
        public Guid UniqueId { get; set; }

        /// <summary>The kind of project object.</summary>
        public ObjectType Type { get; set; }

        /// <summary>The variant of <see cref="Type"/> (a driver's or an equipment's model, for instance); null when the kind has none.</summary>
        public string SubType { get; set; }

        public string Name { get; set; }

        /// <summary>The ids of the objects above this one, the nearest first.</summary>
        public IList<Guid> ParentIds { get; set; } = new List<Guid>();

        /// <summary>The number of the object on the panel (a recipe's, a group's, an alarm's); 0 for kinds that have none.</summary>
        public long Id { get; set; }
    }
}
