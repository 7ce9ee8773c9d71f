using System.Collections.Generic;
using Bellero.Core.PropertyInspector;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>The context of a property presented as a "Dimension" (a size of the selected objects), edited as one value of all of them.</summary>
    public class DimensionPropertyEditorItemContext : PropertyEditorItemContext
    {
        public DimensionPropertyEditorItemContext(
            string name,
            string fullName,
            string type,
            IList<PropertyObject> propertyObjects,
            PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }
    }
}
