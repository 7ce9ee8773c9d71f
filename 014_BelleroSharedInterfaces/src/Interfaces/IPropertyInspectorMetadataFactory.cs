using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A factory proxy of PropertyInspector so we can trigger custom property inspector additions.  For example,
    /// for some reason binding to a two-way observable collection is not possible within the PropertyEditorControl
    /// or the Value.MultiError fields.  Boo.
    /// </summary>
    public interface IPropertyInspectorMetadataFactory
    {
        Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject);

        /// <summary>
        /// The presentation set is separate from the categorization metadata.
        /// </summary>
        Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject);
    }
}
