using System.Collections.Generic;
using System.Linq;

namespace Domain.Core.Common
{
    public partial class ObjectModifiedEventArgs
    {
        /// <summary>The kinds of the objects that were modified; a view refreshes only when one of its kinds is among them.</summary>
        public IList<ObjectType> ObjectTypes { get; set; } = new List<ObjectType>();

        public ObjectModifiedEventArgs()
        {
        }

        /// <summary>Objects of <paramref name="objectTypes"/> were modified.</summary>
        public ObjectModifiedEventArgs(params ObjectType[] objectTypes)
        {
            ObjectTypes = objectTypes.ToList();
        }
    }
}
