/*
 * Holds one DataTemplate per value kind, which a template selector reads. Each setter stores its
 * template and raises TemplateChanged only when a different instance is assigned.
 * GetVariableValueEditorTemplate maps a variable's PrimitiveType to one of these templates, with
 * the string editor as the fallback. Every template is null until it is set, and the getters and
 * the mapping then hand back null.
 */
using System;
using System.Windows;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// The default editor templates of the property inspector, one per value type (declared in its resources); a
    /// template selector reads them and builds its map again on <see cref="TemplateChanged"/>.
    /// </summary>
    public class DefaultTypeEditors
    {
        /// <summary>
        /// The backing fields start null and are written only through SetTemplate.
        /// </summary>
        private DataTemplate _booleanEditor;
        private DataTemplate _integerEditor;
        private DataTemplate _longEditor;
        private DataTemplate _uIntegerEditor;
        private DataTemplate _uInteger64Editor;
        private DataTemplate _doubleEditor;
        private DataTemplate _decimalEditor;
        private DataTemplate _dateEditor;
        private DataTemplate _dateTimeEditor;
        private DataTemplate _timeSpanEditor;
        private DataTemplate _stringEditor;
        private DataTemplate _readOnlyStringEditor;
        private DataTemplate _enumEditor;

        /// <summary>A template was set.</summary>
        public event EventHandler TemplateChanged;

        /// <summary>
        /// Assigning the same instance again raises nothing; assigning another instance raises
        /// TemplateChanged even if its content is the same.
        /// </summary>
        public DataTemplate BooleanEditor { get => _booleanEditor; set => SetTemplate(ref _booleanEditor, value); }

        public DataTemplate IntegerEditor { get => _integerEditor; set => SetTemplate(ref _integerEditor, value); }

        public DataTemplate LongEditor { get => _longEditor; set => SetTemplate(ref _longEditor, value); }

        /// <summary>
        /// UIntegerEditor serves UInt8, UInt16 and UInt32; the 64-bit kinds each have their own
        /// template.
        /// </summary>
        public DataTemplate UIntegerEditor { get => _uIntegerEditor; set => SetTemplate(ref _uIntegerEditor, value); }

        public DataTemplate UInteger64Editor { get => _uInteger64Editor; set => SetTemplate(ref _uInteger64Editor, value); }

        public DataTemplate DoubleEditor { get => _doubleEditor; set => SetTemplate(ref _doubleEditor, value); }

        public DataTemplate DecimalEditor { get => _decimalEditor; set => SetTemplate(ref _decimalEditor, value); }

        public DataTemplate DateEditor { get => _dateEditor; set => SetTemplate(ref _dateEditor, value); }

        public DataTemplate DateTimeEditor { get => _dateTimeEditor; set => SetTemplate(ref _dateTimeEditor, value); }

        public DataTemplate TimeSpanEditor { get => _timeSpanEditor; set => SetTemplate(ref _timeSpanEditor, value); }

        public DataTemplate StringEditor { get => _stringEditor; set => SetTemplate(ref _stringEditor, value); }

        /// <summary>Shows a value as text the user cannot edit.</summary>
        public DataTemplate ReadOnlyStringEditor { get => _readOnlyStringEditor; set => SetTemplate(ref _readOnlyStringEditor, value); }

        public DataTemplate EnumEditor { get => _enumEditor; set => SetTemplate(ref _enumEditor, value); }

        /// <summary>The template that edits a value of the number kind <paramref name="primitiveType"/> of a variable; the text editor for another kind.</summary>
        public DataTemplate GetVariableValueEditorTemplate(Domain.Core.Common.PrimitiveType primitiveType)
        {
            // For example, Int16 gives IntegerEditor, UInt64 gives UInteger64Editor, and any value
            // not listed below gives StringEditor.
            switch (primitiveType)
            {
                case Domain.Core.Common.PrimitiveType.Int8:
                case Domain.Core.Common.PrimitiveType.Int16:
                case Domain.Core.Common.PrimitiveType.Int32:
                    return IntegerEditor;
                case Domain.Core.Common.PrimitiveType.UInt8:
                case Domain.Core.Common.PrimitiveType.UInt16:
                case Domain.Core.Common.PrimitiveType.UInt32:
                    return UIntegerEditor;
                case Domain.Core.Common.PrimitiveType.Int64:
                    return LongEditor;
                case Domain.Core.Common.PrimitiveType.UInt64:
                    return UInteger64Editor;
                case Domain.Core.Common.PrimitiveType.Real32:
                // Both floating-point widths share DoubleEditor, while Decimal has its own
                // template.
                case Domain.Core.Common.PrimitiveType.Real64:
                    return DoubleEditor;
                case Domain.Core.Common.PrimitiveType.Decimal:
                    return DecimalEditor;
                default:
                    return StringEditor;
            }
        }

        /// <summary>
        /// Compares references, not content, so only a different template instance counts as a
        /// change.
        /// </summary>
        private void SetTemplate(ref DataTemplate field, DataTemplate value)
        {
            if (ReferenceEquals(field, value))
            {
                return;
            }

            field = value;
            // Raised after the field is written, so handlers read the new template; with no
            // subscriber nothing is called.
            TemplateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
