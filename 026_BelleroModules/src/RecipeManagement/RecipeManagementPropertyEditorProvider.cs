/*
 * Supplies the property inspector with custom editors for the InputMin and InputMax properties.
 * CreateCustomContextOverride gives those two names a RecipeValuePropertyEditorItemContext, which
 * narrows the item's primitive type to Real64 or Decimal. GetPropertyEditorInfoOverride then reads
 * that type to pick the double or decimal template from the resource dictionary at TemplateUri.
 * Any other property falls back to the base context and gets no custom editor info.
 */
using Bellero.Core.PropertyInspector;
using Domain.Core.PropertySystem;
using System;

namespace Bellero.Modules.RecipeManagement
{
    /// <inheritdoc />
    internal class RecipeManagementPropertyEditorProvider : PropertyEditorProvider
    {
        /// <summary>
        /// The property editor template for basic recipe order properties of double type
        /// </summary>
        private const string DoubleTemplate = "DoubleTemplate";

        /// <summary>
        /// The property editor template for basic recipe order properties of decimal type
        /// </summary>
        private const string DecimalTemplate = "DecimalTemplate";

        /// <summary>
        /// Relative component URI built from the assembly's full name, so the templates resolve
        /// from this assembly's CustomTemplatesResources.xaml.
        /// </summary>
        internal static readonly Uri TemplateUriShared = new Uri("/" + typeof(RecipeManagementPropertyEditorProvider).Assembly.FullName + ";component/Views/Editors/Resources/CustomTemplatesResources.xaml", UriKind.Relative);

        protected override Uri TemplateUri => TemplateUriShared;


        /// <inheritdoc />
        protected override PropertyEditorItemContext CreateCustomContextOverride(IProperty property, string fullName, PropertyDefinition propertyDefinition, PropertyEditorContext context)
        {
            return fullName switch
            {
                "InputMin" or "InputMax"
                => new RecipeValuePropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition),

                _ => base.CreateCustomContextOverride(property, fullName, propertyDefinition, context)
            };
        }

        /// <inheritdoc />
        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
        {
            return editorItemContext.FullName switch
            {
                "InputMin" or "InputMax"
                => editorItemContext.PrimitiveType != Domain.Core.Common.PrimitiveType.Real64 ? CreateEditorInfo(DecimalTemplate) : CreateEditorInfo(DoubleTemplate),

                _ => null
            };
        }
    }
}
