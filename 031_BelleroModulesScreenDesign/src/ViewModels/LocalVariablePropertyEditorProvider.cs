/*
 * Supplies property editors for local variables. For the names InitialValue, Min and Max it builds
 * a value item context; any other name gets no custom context. When asked for an editor it
 * switches on the full name. DataType gets an enum picker limited to the supported variable types.
 * The three value names get a template chosen by primitive type, IsArray gets its own item, and
 * any other name gets null.
 */
using System;
using System.Windows;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class LocalVariablePropertyEditorProvider : PropertyEditorProvider
    {
        protected override PropertyEditorItemContext CreateCustomContextOverride(IProperty property, string fullName, PropertyDefinition propertyDefinition, PropertyEditorContext context)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (fullName == null)
            {
                throw new ArgumentNullException("fullName");
            }

            if (propertyDefinition == null)
            {
                throw new ArgumentNullException("propertyDefinition");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The comparisons are exact and case-sensitive. DataType and IsArray get no custom
            // context here, yet they still receive editors from the switch below, built from
            // whatever context is passed in.
            if (fullName == "InitialValue" || fullName == "Min" || fullName == "Max")
            {
                return new ValuePropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
            }

            return null;
        }

        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
        {
            if (editorItemContext == null)
            {
                throw new ArgumentNullException("editorItemContext");
            }

            switch (editorItemContext.FullName)
            {
                case "DataType":
                    return CreateDataTypeEditor(editorItemContext);
                case "InitialValue":
                    return CreateValueEditor(editorItemContext);
                case "Min":
                    return CreateValueEditor(editorItemContext);
                case "Max":
                    return CreateValueEditor(editorItemContext);
                case "IsArray":
                    return CreateEditorInfo(new IsArrayPropertyItem(editorItemContext));
                default:
                    return null;
            }
        }

        private PropertyEditorInfo CreateDataTypeEditor(PropertyEditorItemContext editorItemContext)
        {
            // The list comes from LocalVariableViewModel.SupportedVariableTypes, so the picker
            // offers those types rather than every value of the enum.
            var editorItem = new EnumPropertyEditorItem(editorItemContext, false);
            editorItem.SetSupportedEnums(LocalVariableViewModel.SupportedVariableTypes);
            return CreateEditorInfo(editorItem);
        }

        private PropertyEditorInfo CreateValueEditor(PropertyEditorItemContext editorItemContext)
        {
            // The template is keyed by the context's primitive type, so InitialValue, Min and Max
            // share one editor for a given variable type. When no template matches, the method
            // returns null and no editor is built.
            var template = GetValueDataTemplate(editorItemContext.PrimitiveType);
            if (template != null)
            {
                return CreateEditorInfo(template);
            }

            return null;
        }

        private static DataTemplate GetValueDataTemplate(PrimitiveType valueType)
        {
            // The null-conditional yields null instead of throwing when no default type editors
            // are registered.
            return EditorTemplateSelector.Instance.DefaultTypeEditors?.GetVariableValueEditorTemplate(valueType);
        }
    }
}
