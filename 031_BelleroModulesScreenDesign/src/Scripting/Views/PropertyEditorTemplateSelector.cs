/*
 * Chooses the editor template for a block property item. A custom template is tried first, keyed
 * by "ScriptObjectConnector" for script-block properties or by the presentation type otherwise,
 * and loaded through CustomTemplateHelper from the shared resource dictionary. Without one, a
 * default is chosen by item kind or by primitive type. The primitive-type map is rebuilt from
 * DefaultTypeEditors whenever that object is replaced or raises TemplateChanged, so default
 * lookups depend on it being assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.UI.Shared.Helpers;
using Bellero.Shared.Extensions;
using Caliburn.Micro;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.Scripting.Views
{
    public sealed class PropertyEditorTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Relative component URI built from this assembly's full name, pointing at the shared
        /// templates dictionary.
        /// </summary>
        private static readonly Uri TemplateUriShared = new Uri($"/{typeof(PropertyEditorTemplateSelector).Assembly.FullName};component/Scripting/Views/Resources/TemplatesResources.xaml", UriKind.Relative);

        /// <summary>
        /// Stays empty until DefaultTypeEditors is assigned.
        /// </summary>
        private readonly Dictionary<PrimitiveType, DataTemplate> _defaultTemplateMap = new Dictionary<PrimitiveType,DataTemplate>();

        private DefaultTypeEditors _defaultTypeEditors;
        public DefaultTypeEditors DefaultTypeEditors
        {
            get => _defaultTypeEditors;
            set
            {
                // Setting the same instance again skips resubscribing and rebuilding.
                if (Equals(value, _defaultTypeEditors))
                {
                    return;
                }

                if (_defaultTypeEditors != null)
                {
                    // The old instance is unsubscribed so its changes no longer rebuild this
                    // selector's map.
                    _defaultTypeEditors.TemplateChanged -= OnDefaultTypeEditorsTemplateChanged;
                }

                _defaultTypeEditors = value;

                if (_defaultTypeEditors != null)
                {
                    _defaultTypeEditors.TemplateChanged += OnDefaultTypeEditorsTemplateChanged;
                }

                // Runs even for null, which leaves the map empty.
                BuildPrimitiveTypeTemplateMap();
            }
        }


        private void OnDefaultTypeEditorsTemplateChanged(object sender, EventArgs e)
        {
            BuildPrimitiveTypeTemplateMap();
        }

        private void BuildPrimitiveTypeTemplateMap()
        {
            // Cleared first so no stale entries remain when the editors are removed or changed.
            _defaultTemplateMap.Clear();

            var textEditors = DefaultTypeEditors;

            if (textEditors == null)
            {
                return;
            }

            _defaultTemplateMap[PrimitiveType.Boolean] = textEditors.BooleanEditor;
            // Several primitive types share one editor. For example Int8, Int16 and Int32 all
            // map to IntegerEditor.
            _defaultTemplateMap[PrimitiveType.Int8] = _defaultTemplateMap[PrimitiveType.Int16] = _defaultTemplateMap[PrimitiveType.Int32] = textEditors.IntegerEditor;
            // Timestamp shares the long editor with Int64, and unsigned and floating types are
            // grouped the same way.
            _defaultTemplateMap[PrimitiveType.Int64] = _defaultTemplateMap[PrimitiveType.Timestamp] = textEditors.LongEditor;
            _defaultTemplateMap[PrimitiveType.UInt8] = _defaultTemplateMap[PrimitiveType.UInt16] = _defaultTemplateMap[PrimitiveType.UInt32] = textEditors.UIntegerEditor;
            _defaultTemplateMap[PrimitiveType.UInt64] = textEditors.UInteger64Editor;
            _defaultTemplateMap[PrimitiveType.Real32] = _defaultTemplateMap[PrimitiveType.Real64] = textEditors.DoubleEditor;
            _defaultTemplateMap[PrimitiveType.Decimal] = textEditors.DecimalEditor;
            _defaultTemplateMap[PrimitiveType.Date] = textEditors.DateEditor;
            _defaultTemplateMap[PrimitiveType.DateTime] = textEditors.DateTimeEditor;
            _defaultTemplateMap[PrimitiveType.Time] = textEditors.TimeSpanEditor;
            _defaultTemplateMap[PrimitiveType.String] = textEditors.StringEditor;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is BlockPropertyItem propertyItem))
            {
                // Items that are not block properties get no template.
                return null;
            }

            return SelectTemplate(propertyItem);
        }

        private DataTemplate SelectTemplate(BlockPropertyItem editor)
        {
            // A custom template always wins; the defaults are consulted only when none resolves.
            return GetCustomTemplate(editor) ?? GetDefaultTemplate(editor);
        }

        private static DataTemplate GetCustomTemplate(BlockPropertyItem editor)
        {
            var key = GetKey(editor);
            // A null or empty key means no custom template is looked up.
            if (!(key?.Length > 0))
            {
                return null;
            }

            return GetTemplate(key);
        }

        private static DataTemplate GetTemplate(string templateKey)
        {
            return CustomTemplateHelper.GetTemplate(templateKey, TemplateUriShared);
        }

        private DataTemplate GetDefaultTemplate(BlockPropertyItem editor)
        {
            // Without DefaultTypeEditors no default is returned, not even the binding or
            // text-block templates, which do not use it.
            if (DefaultTypeEditors == null)
            {
                return null;
            }

            // Arms are tested top-down. Any other item falls back on its property type name, for
            // example "Int16" parses to PrimitiveType.Int16 and yields IntegerEditor, while an
            // unparsable name yields null.
            return editor switch
            {
                BlockEnumPropertyItem _ => DefaultTypeEditors.EnumEditor,
                BlockBindingPropertyItem _ => GetTemplate("BlockBindingEditor"),
                BlockTextBlockEditorPropertyItem _ => GetTemplate("TextBlockEditor"),
                _ => Enum.TryParse<PrimitiveType>(editor.Property.Type, out var type) ? _defaultTemplateMap.GetValueOrDefault(type) : null,
            };
        }

        private static string GetKey(BlockPropertyItem editor)
        {
            // Script-block properties always use the connector key, whatever their presentation
            // type.
            return editor.PropertyDefinition.PropertyType == "ScriptBlock" ? "ScriptObjectConnector" : editor.PropertyDefinition.PresentationType;
        }
    }
}
