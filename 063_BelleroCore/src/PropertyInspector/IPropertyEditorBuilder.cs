using System.Collections.Generic;
using System.Threading.Tasks;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>Builds the editors of the property inspector.</summary>
    public interface IPropertyEditorBuilder
    {
        /// <summary>The editors of the properties that all the objects of <paramref name="context"/> have, with the objects' validation findings.</summary>
        Task<PropertyEditorBuildResult> BuildAsync(PropertyEditorContext context);

        /// <summary>The editor of <paramref name="property"/> of <paramref name="propertyObject"/> alone; it commits no edit (its owner reads it).</summary>
        PropertyEditorItem BuildEditor(PropertyObject propertyObject, IProperty property, PropertyItemBuildOptions options);
    }

    /// <summary>The top-level editors (members under their struct's editor) and the objects' validation findings.</summary>
    public class PropertyEditorBuildResult
    {
        public PropertyEditorBuildResult(IList<PropertyEditorItem> propertyEditorItems, ObjectValidationModelCollection validationModels)
        {
            PropertyEditorItems = propertyEditorItems;
            ValidationModels = validationModels;
        }

        public IList<PropertyEditorItem> PropertyEditorItems { get; }

        public ObjectValidationModelCollection ValidationModels { get; }
    }

    /// <summary>Creates the editor items of the property inspector.</summary>
    public interface IPropertyEditorItemFactory
    {
    }
}
