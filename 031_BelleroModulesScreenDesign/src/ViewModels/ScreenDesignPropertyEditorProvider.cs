/*
 * Chooses property editors for screen-design objects. CreateCustomContextOverride gives a
 * numeric-display context to CurrentValue, InputMax and InputMin on an embedded NumericDisplay
 * object. Otherwise it picks a context by the definition's presentation type, for five such types.
 * GetPropertyEditorInfoOverride tries the presentation type first: dedicated editor items, then
 * screen-id items, then a template whose key is the presentation type itself. Only when none of
 * these applies does a numeric-display context get a double or integer up-down template, chosen by
 * its primitive type.
 */
using System;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.ScreenDesign.PropertyItems;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenDesignPropertyEditorProvider : PropertyEditorProvider
    {
        /// <summary>
        /// Relative component URI built from this assembly's full name, pointing at
        /// CustomTemplatesResources.xaml. It is handed to the base provider through TemplateUri.
        /// </summary>
        internal static readonly Uri TemplateUriShared = new Uri("/" + typeof(ScreenDesignPropertyEditorProvider).Assembly.FullName + ";component/Views/PropertyInspector/Resources/CustomTemplatesResources.xaml", UriKind.Relative);

        /// <summary>
        /// Template keys passed to CreateEditorInfo for numeric-display properties.
        /// </summary>
        private const string IntegerUpDownTemplate = "IntegerUpDownTemplate";
        private const string DoubleTemplate = "DoubleTemplate";

        /// <summary>
        /// Each constant serves both as a presentation-type case label and as the key passed along
        /// with the matching editor item.
        /// </summary>
        private const string InitialScreenId = "InitialScreenId";
        private const string AvailableScreenId = "AvailableScreenId";

        protected override Uri TemplateUri => TemplateUriShared;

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

            // This check runs before the presentation-type switch. So these three properties get
            // the numeric-display context even if their definition names a presentation type.
            if (IsNumericDisplayValueProperty(fullName, context))
            {
                return new NumericDisplayValuePropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
            }

            // LoggingGroupSelector, ColumnListEditor and the screen-id types get no custom context
            // here. They still reach their editors in the lookups below through whatever context
            // is supplied.
            switch (propertyDefinition.PresentationType)
            {
                case "MomentaryDelay":
                    return new MomentaryDelayPropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
                case "AlarmGroupEditor":
                    return new AlarmGroupPropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
                case "DataScalesDataSourceSelector":
                    return new DataSourcePropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
                case "StateConditionEditor":
                    return new StateConditionPropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
                case "Dimension":
                    return new DimensionPropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
                default:
                    return null;
            }
        }

        private static bool IsNumericDisplayValueProperty(string fullName, PropertyEditorContext context)
        {
            // Object type and subtype must both match before the name is tested. An embedded
            // NumericDisplay with "InputMin" yields true, while a different subtype with
            // "CurrentValue" yields false.
            var isCorrect = context.PrimaryObject.Type == ObjectType.EmbeddedObject && context.PrimaryObject.SubType == "NumericDisplay";
            if (isCorrect)
            {
                isCorrect = fullName == "CurrentValue"
                    || fullName == "InputMax"
                    || fullName == "InputMin";
            }

            return isCorrect;
        }

        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
        {
            if (editorItemContext == null)
            {
                throw new ArgumentNullException("editorItemContext");
            }

            // A result found by presentation type wins. A numeric-display context whose
            // presentation type resolves therefore never reaches the up-down templates.
            var byPresentationType = GetByPresentationType(editorItemContext);
            if (byPresentationType != null)
            {
                return byPresentationType;
            }

            if (editorItemContext is NumericDisplayValuePropertyEditorItemContext)
            {
                // Number maps to DoubleTemplate, and every other primitive type falls back to
                // IntegerUpDownTemplate.
                var template = editorItemContext.PrimitiveType == PrimitiveType.Number
                    ? DoubleTemplate
                    : IntegerUpDownTemplate;
                return CreateEditorInfo(template);
            }

            return null;
        }

        private PropertyEditorInfo GetByPresentationType(PropertyEditorItemContext editorItemContext)
        {
            // A null or empty presentation type returns null at once, so no template lookup runs
            // with an empty key.
            if (editorItemContext.PresentationType == null)
            {
                return null;
            }

            if (editorItemContext.PresentationType.Length == 0)
            {
                return null;
            }

            // The two lookups share no case labels, so the order only decides which runs first.
            // Null from both falls through to the template lookup.
            var propertyEditorInfo = GetSpecificPresentationType(editorItemContext) ?? GetScreenIdPresentationType(editorItemContext);
            if (propertyEditorInfo != null)
            {
                return propertyEditorInfo;
            }

            // As a last resort the presentation type is used directly as a template key. An
            // unknown key leaves the result null.
            var dataTemplate = GetTemplate(editorItemContext.PresentationType);
            if (dataTemplate != null)
            {
                return CreateEditorInfo(dataTemplate);
            }

            return null;
        }

        private PropertyEditorInfo GetSpecificPresentationType(PropertyEditorItemContext editorItemContext)
        {
            switch (editorItemContext.PresentationType)
            {
                case "MomentaryDelay":
                    return CreateEditorInfo(new MomentaryDelayPropertyEditorItem(editorItemContext), "MomentaryDelay");
                case "AlarmGroupEditor":
                    return CreateEditorInfo(new AlarmGroupsPropertyEditorItem(editorItemContext), "AlarmGroupEditor");
                case "LoggingGroupSelector":
                    return CreateEditorInfo(new LoggingGroupsEditorPropertyItem(editorItemContext), "LoggingGroupSelector");
                case "DataScalesDataSourceSelector":
                    return CreateEditorInfo(new DataSourcePropertyEditorItem(editorItemContext), "DataScalesDataSourceSelector");
                case "ColumnListEditor":
                    return CreateEditorInfo(new ColumnListPropertyEditorItem(editorItemContext), "ColumnListEditor");
                // The read-only variant builds the same item type under the same
                // "ColumnListEditor" key, so nothing here tells the two apart.
                case "ColumnListReadOnlyEditor":
                    return CreateEditorInfo(new ColumnListPropertyEditorItem(editorItemContext), "ColumnListEditor");
                case "StateConditionEditor":
                    return CreateStateConditionEditor(editorItemContext);
                case "Dimension":
                    // Unlike the other cases, Dimension is created without a template key.
                    return CreateEditorInfo(new DimensionPropertyEditorItem(editorItemContext));
                default:
                    return null;
            }
        }

        private PropertyEditorInfo GetScreenIdPresentationType(PropertyEditorItemContext editorItemContext)
        {
            switch (editorItemContext.PresentationType)
            {
                case InitialScreenId:
                    return CreateEditorInfo(new InitialScreenIdPropertyEditorItem(editorItemContext), InitialScreenId);
                case AvailableScreenId:
                    return CreateEditorInfo(new AvailableScreenIdPropertyEditorItem(editorItemContext), AvailableScreenId);
                default:
                    return null;
            }
        }

        private PropertyEditorInfo CreateStateConditionEditor(PropertyEditorItemContext editorItemContext)
        {
            var template = CreateEditorInfo(new StateConditionPropertyEditorItem(editorItemContext), "StateConditionEditor");
            // Only the state-condition editor sets SkipBuildingChildren on its info before
            // returning it.
            template.SkipBuildingChildren = true;
            return template;
        }
    }
}
