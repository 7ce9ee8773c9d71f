using System.Collections.Generic;
using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>The context of a converter's list of ranges ("Range").</summary>
    public class RangePropertyEditorItemContext : PropertyEditorItemContext
    {
        public RangePropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }
    }

    /// <summary>An editor of one range of a converter's list of ranges: its members are edited in one row.</summary>
    public class RangePropertyEditorItem : StructPropertyEditorItem
    {
        public RangePropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }
    }

    /// <summary>An editor of a converter's expression.</summary>
    public class ExpressionPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public ExpressionPropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }
    }
}
