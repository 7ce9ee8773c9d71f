using System.Windows;
using JaldeMex.BrandIdentity.Controls;
using JaldeMex.BrandIdentity.Controls.Extensions;


namespace Bellero.Modules.Project.Views.Icons
{
    /// <summary>
    /// Provides attached property for reducing <see cref="MenuSplitButton"/> icon size.
    /// </summary>
    public static class SystemIconSizeReducer
    {
        #region [Properties]
        /// <summary>
        /// Uniquely identifies an attached property that controls actions when changing the icon size.
        /// </summary>
        public static readonly DependencyProperty IsIconSizeReductionEnabledProperty =
            DependencyProperty.RegisterAttached("IsIconSizeReductionEnabled", typeof(bool), typeof(SystemIconSizeReducer),
                new FrameworkPropertyMetadata(false, OnIconSizeReductionEnabledChanged));

        /// <summary>
        /// Used for both the icon height and width, so the icon is always a 13.5 by 13.5 square.
        /// </summary>
        private const double IconHeight = 13.5;
        #endregion

        #region [Private]
        #region [Helpers]
        private static void OnIconSizeReductionEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only MenuSplitButton targets are affected. Both true and false hook up the handler,
            // so setting the value to false does not undo the reduction.
            var splitButton = d as MenuSplitButton;
            if (splitButton == null)
                return;
            // Removing before adding keeps the handler from being attached twice when the value
            // changes more than once.
            splitButton.Loaded -= MenuSplitButton_Loaded;
            splitButton.Loaded += MenuSplitButton_Loaded;
        }
        #endregion
        #region [Methods]
        private static void MenuSplitButton_Loaded(object sender, RoutedEventArgs e)
        {
            var split = sender as MenuSplitButton;
            if (split == null)
                return;
            // The handler detaches itself, so the size is applied once per attach, not on every
            // reload.
            split.Loaded -= MenuSplitButton_Loaded;
            // The primary button exists only once the template is applied, which is why this runs
            // on Loaded; without that part nothing changes.
            if (!(split.Template.FindName("PrimaryFunctionButton", split) is System.Windows.Controls.Button button))
            {
                return;
            }
            button.SetValue(ControlExtensions.IconHeightProperty, IconHeight);
            button.SetValue(ControlExtensions.IconWidthProperty, IconHeight);
        }
        #endregion
        #endregion
        #region [Public]
        #region [Getters]
        /// <summary>
        /// Calls a get method to obtain the value of the specified object's <see cref="System.Windows.DependencyProperty" />.
        /// </summary>
        /// <param name="element">The object for which the property is desired.</param>
        /// <returns>
        /// The value of the dependency property for the specified object.
        /// </returns>
        public static bool GetIsIconSizeReductionEnabled(UIElement element)
        {
            // A null element reads as false.
            return (element != null) && (bool)element.GetValue(IsIconSizeReductionEnabledProperty);
        }
        #endregion
        #region [Setters]
        /// <summary>
        /// Calls a set method to modify the specified object's <see cref="System.Windows.DependencyProperty" />.
        /// </summary>
        /// <param name="element">The object for which the property value is to be set.</param>
        /// <param name="value">The new value to set as the property value.</param>
        public static void SetIsIconSizeReductionEnabled(UIElement element, bool value)
        {
            // A null element is ignored.
            element?.SetValue(IsIconSizeReductionEnabledProperty, value);
        }
        #endregion
        #endregion
    }
}
