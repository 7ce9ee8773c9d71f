/*
 * Supplies custom property-inspector editors for alarm objects. CreateCustomContextOverride gives
 * a level alarm's Value property its own editor context. GetPropertyEditorInfoOverride then picks
 * templates: a display-name template for AlarmType, and for a level alarm's Value either a numeric
 * variable editor or a read-only string editor. Every other property gets null from both methods.
 */
using System;
using System.Linq;
using System.Windows;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement
{
    public class AlarmPropertyEditorProvider : PropertyEditorProvider
    {
        private const string AlarmTypeDisplayNameTemplate = "AlarmTypeDisplayNameTemplate";

        /// <summary>
        /// Relative pack URI of the custom template resource dictionary inside this assembly, built
        /// from the assembly's full name.
        /// </summary>
        internal static readonly Uri TemplateUriShared =
            new Uri("/" + typeof(AlarmPropertyEditorProvider).Assembly.FullName + ";component/Views/PropertyInspector/Resources/CustomTemplatesResources.xaml", UriKind.Relative);

        protected override Uri TemplateUri => TemplateUriShared;

        protected override PropertyEditorItemContext CreateCustomContextOverride(IProperty property, string fullName, PropertyDefinition propertyDefinition, PropertyEditorContext context)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));

            if (fullName == null)
                throw new ArgumentNullException(nameof(fullName));

            if (propertyDefinition == null)
                throw new ArgumentNullException(nameof(propertyDefinition));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Only the first selected object decides. A selection whose first item is a level
            // alarm gets the alarm value context, and a non-alarm first item gets null.
            var alarmObject = (context.PropertyObjects[0] as AlarmObject);

            if (alarmObject != null && alarmObject.AlarmRecordType == AlarmRecordType.LevelAlarm && fullName == nameof(AlarmObject.Value))
            {
                return new AlarmValuePropertyEditorItemContext(property.Name, fullName, property.Type, context.PropertyObjects, propertyDefinition);
            }

            return null;
        }

        protected override PropertyEditorInfo GetPropertyEditorInfoOverride(PropertyEditorItemContext editorItemContext)
        {
            if (editorItemContext == null)
                throw new ArgumentNullException(nameof(editorItemContext));

            // Uses the first alarm in the selection and skips non-alarm objects. With no alarm,
            // recordType is null, so only the AlarmType case can match.
            var alarmObject = editorItemContext.PropertyObjects.OfType<AlarmObject>().FirstOrDefault();
            var recordType = alarmObject?.AlarmRecordType;

            switch (editorItemContext.FullName)
            {
                case nameof(AlarmObject.AlarmType):
                    return CreateEditorInfo(AlarmTypeDisplayNameTemplate);
                case nameof(AlarmObject.Value) when recordType == AlarmRecordType.LevelAlarm:
                    return CreateEditorInfo(GetValueDataTemplate(editorItemContext.PrimitiveType));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null when the default type editors are unavailable. Numeric types get a
        /// variable-value editor for that type, and every other type gets a read-only string
        /// editor.
        /// </summary>
        private static DataTemplate GetValueDataTemplate(PrimitiveType valueType)
        {
            var typeEditors = EditorTemplateSelector.Instance.DefaultTypeEditors;

            if (typeEditors == null)
                return null;

            if (valueType.IsNumeric())
            {
                return typeEditors.GetVariableValueEditorTemplate(valueType);
            }

            return typeEditors.ReadOnlyStringEditor;
        }
    }
}
