/*
 * Picks the editor template for a property inspector row from its IProperty data. A few
 * properties, matched by name and type, get fixed editors first. Otherwise only collection values
 * are examined: an expanded struct view model, or more than one child, selects the struct value
 * editor, and a single child's Type string picks the template. Anything that falls through keeps
 * the string template.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;

using UserControl = System.Windows.Controls.UserControl;

namespace Bellero.PropertyInspector.Controls
{
    public class ContainerTypeSelector : DataTemplateSelector
    {
        public DataTemplate BoolTypeTemplate { get; set; }

        public DataTemplate EnumTypeFramesTemplate { get; set; }

        public DataTemplate EnumTypeTemplate { get; set; }

        public DataTemplate FileBrowseTemplate { get; set; }

        public DataTemplate IntTypeTemplate { get; set; }

        public DataTemplate RangeTypeTemplate { get; set; }

        public DataTemplate StringTypeTemplate { get; set; }

        public DataTemplate StructTypeTemplate { get; set; }

        public DataTemplate StructValueTypeTemplate { get; set; }

        public PropertyTemplateSelector TemplateSelector { get; set; }

        public DataTemplate VariableStringTypeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Fallback for every path below that picks nothing else, including non-properties,
            // plain values and unknown child types.
            DataTemplate dataTemplate = StringTypeTemplate;

            IProperty property = item as IProperty;

            if (property == null)
            {
                return dataTemplate;
            }

            // These name checks run before the collection check, so these properties get their
            // special editors whatever kind of value they hold.
            if (property.Name == "IsEnabled"
                && property.Type == "Bool")
            {
                dataTemplate = BoolTypeTemplate;
                return dataTemplate;
            }

            if (property.Name == "CertificationFilePath"
                && property.Type == "String")
            {
                dataTemplate = FileBrowseTemplate;
                return dataTemplate;
            }

            if (property.Name == "CrlFilePath"
                && property.Type == "String")
            {
                dataTemplate = FileBrowseTemplate;
                return dataTemplate;
            }

            // Everything after this needs a collection value, so any other value keeps the string
            // template.
            if (!(property.Value is IPropertyCollectionValue value))
            {
                return dataTemplate;
            }

            // An expanded struct view model gets the struct editor however many children it has.
            if (item is StructPropertyViewModel structPropertyViewModel
                && structPropertyViewModel.ShowPropertyExpander)
            {
                return StructValueTypeTemplate;
            }

            // More than one child is edited as a composite, while a single child decides the
            // template by its own Type below. When Children is null, the string template stays.
            if (value.Count > 1)
            {
                dataTemplate = StructValueTypeTemplate;
            }
            else if (value.Children != null)
            {
                // Only the first child's Type string is examined. For example, a single child of
                // Type "Range" yields RangeTypeTemplate, and "Brush" maps to StructTypeTemplate.
                switch (value.Children.ToList()[0].Type)
                {
                    case "Int":
                        dataTemplate = IntTypeTemplate;
                        break;
                    case "String":
                        dataTemplate = StringTypeTemplate;
                        break;
                    case "VariableString":
                        dataTemplate = VariableStringTypeTemplate;
                        break;
                    case "Bool":
                        dataTemplate = BoolTypeTemplate;
                        break;
                    case "Enum":
                    // Both enum kinds share one editor, and "FramesEnum" gets its own below.
                    case "ConverterRangeEnum":
                        dataTemplate = EnumTypeTemplate;
                        break;
                    case "Brush":
                        dataTemplate = StructTypeTemplate;
                        break;
                    case "Range":
                        dataTemplate = RangeTypeTemplate;
                        break;
                    case "FramesEnum":
                        dataTemplate = EnumTypeFramesTemplate;
                        break;
                    // Type strings not listed here are edited as plain strings.
                    default:
                        dataTemplate = StringTypeTemplate;
                        break;
                }
            }

            return dataTemplate;
        }
    }
}
