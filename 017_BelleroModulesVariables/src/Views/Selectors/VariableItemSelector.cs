namespace Bellero.Modules.Variables.Views.Selectors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Bellero.DomainLayer.Interface;
    using Bellero.Modules.Variables.ViewModels;

    /// <summary>
    /// Class for table data template selector
    /// </summary>
    public class VariableItemSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets data template for bool type
        /// </summary>
        public DataTemplate BoolTemplate { get; set; }

        /// <summary>
        /// Gets or sets data template for date type
        /// </summary>
        public DataTemplate DateTemplate { get; set; }

        /// <summary>
        /// Gets or sets data template for date and time type
        /// </summary>
        public DataTemplate DateTimeTemplate { get; set; }

        /// <summary>
        /// Gets or sets decimal type data template
        /// </summary>
        public DataTemplate DecimalTemplate { get; set; }

        /// <summary>
        /// Gets or sets double type data template
        /// </summary>
        public DataTemplate DoubleTemplate { get; set; }

        /// <summary>
        /// Gets or sets null type data template
        /// </summary>
        public DataTemplate NullTemplate { get; set; }

        /// <summary>
        /// Gets or sets string type data template
        /// </summary>
        public DataTemplate StringTemplate { get; set; }

        /// <summary>
        /// Gets or sets time and day type data template
        /// </summary>
        public DataTemplate TimeDayTemplate { get; set; }

        /// <summary>
        /// Gets or sets time type data template
        /// </summary>
        public DataTemplate TimeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            VariableTypes variableType;
            // A missing item, a null Type or an unknown name leaves variableType at its default
            // enum value. The switch then maps it like any other value, so it reaches NullTemplate
            // only if that default is not one of the listed cases.
            Enum.TryParse((item as VariableItemViewModel)?.Type, out variableType);

            switch (variableType)
            {
                case VariableTypes.BOOL:
                    return this.BoolTemplate;

                // All integer and bit-string types share one decimal editor, whatever their width
                // or sign.
                case VariableTypes.BYTE:
                case VariableTypes.WORD:
                case VariableTypes.DWORD:
                case VariableTypes.LWORD:
                case VariableTypes.SINT:
                case VariableTypes.INT:
                case VariableTypes.DINT:
                case VariableTypes.LINT:
                case VariableTypes.USINT:
                case VariableTypes.UINT:
                case VariableTypes.UDINT:
                case VariableTypes.ULINT:
                    return this.DecimalTemplate;

                case VariableTypes.REAL:
                case VariableTypes.LREAL:
                    return this.DoubleTemplate;

                case VariableTypes.STRING:
                case VariableTypes.WSTRING:
                    return this.StringTemplate;

                case VariableTypes.DATE:
                    return this.DateTemplate;

                case VariableTypes.DATE_AND_TIME:
                    return this.DateTimeTemplate;

                case VariableTypes.TIME:
                    return this.TimeTemplate;

                // TOD uses the time-and-day template. TIME gets the plain time template.
                case VariableTypes.TIME_OF_DAY:
                    return this.TimeDayTemplate;

                default:
                    return this.NullTemplate;
            }
        }
    }
}
