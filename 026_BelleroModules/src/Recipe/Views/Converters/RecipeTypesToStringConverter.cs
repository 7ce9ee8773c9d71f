using Bellero.SharedInterfaces.Defines;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Bellero.Modules.Recipe.Views.Converters
{
    /// <summary>
    /// Converter used to give a label to the start of the DataGrid that dispays data for ingredients or recipes
    /// </summary>
    public class RecipeTypesToStringConverter : IValueConverter
    {
        /// <summary>
        /// Method to convert either RecipeTypes.Ingredient or RecipeTypes.Recipe to a string to act as a DataGrid label
        /// </summary>
        /// <param name="value">RecipeTypes.Ingredient or RecipeTypes.Recipe</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Localization key of the label</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns a localization key, not display text; the binding must look the key up.
            if (value is RecipeTypes)
            {
                // A RecipeTypes value outside Ingredient and Recipe leaves the switch and gets
                // UnsetValue.
                switch ((RecipeTypes)value)
                {
                    case RecipeTypes.Ingredient:
                        {
                            return "TBL_TOOLBAR_LABEL_INGREDIENT";
                        }
                    case RecipeTypes.Recipe:
                        {
                            return "TBL_TOOLBAR_LABEL_RECIPE";
                        }
                }
            }
            // UnsetValue, not null, so the binding falls back to its FallbackValue or the default
            // instead of showing an empty label.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; a TwoWay binding on this converter throws when it writes back.
            throw new NotSupportedException();
        }
    }
}
