using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Represents a constant block.
    /// </summary>
    public sealed class Constant : AbstractBlock, IDataErrorInfo
    {
        public static readonly DependencyProperty ConstantTypesProperty = DependencyProperty.Register(
            "ConstantTypes",
            typeof(IEnumerable),
            typeof(Constant),
            new PropertyMetadata(null));

        /// <summary>
        /// Holds an item of ConstantTypes; the indexer compares its text to choose validation.
        /// </summary>
        public static readonly DependencyProperty SelectedConstantTypeProperty = DependencyProperty.Register(
            "SelectedConstantType",
            typeof(object),
            typeof(Constant),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// A new constant starts as a long zero.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(IPropertyValue),
            typeof(Constant),
            new PropertyMetadata(new LongValue(0L)));

        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;
        /// <summary>
        /// Constants never grow: CalcWidth returns this whatever the node holds.
        /// </summary>
        private static double baseWidth = 250;

        /// <summary>
        /// Initializes static members of the <see cref="Constant"/> class.
        /// </summary>
        static Constant()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Constant),
                new FrameworkPropertyMetadata(typeof(Constant)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));
            foregroundBrush = new SolidColorBrush(Colors.White);
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class.
        /// </summary>
        public Constant()
        {
            // A single output connector on the left edge at half height, which makes this block
            // plug into another block's parameter slot.
            AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));

            Width = Constant.baseWidth;
            Height = 40;
            // The list offered for SelectedConstantType.
            ConstantTypes = new[] { "Long", "Bool", "String", "Double", "Time", "Date", "TimeOfDay", "DateAndTime" };
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        /// <summary>
        /// Gets or sets constant type.
        /// </summary>
        public IEnumerable ConstantTypes
        {
            get { return (IEnumerable)GetValue(ConstantTypesProperty); }
            set { SetValue(ConstantTypesProperty, value); }
        }

        /// <summary>
        /// Gets empty error string.
        /// </summary>
        public string Error
        {
            // Always empty, so no error is reported at object level; errors come from the per
            // column indexer.
            get { return ""; }
        }

        /// <summary>
        /// Gets or sets target item in the constant types.
        /// </summary>
        public object SelectedConstantType
        {
            get { return GetValue(SelectedConstantTypeProperty); }
            set { SetValue(SelectedConstantTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public IPropertyValue Value
        {
            get { return (IPropertyValue)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets background brush.
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <summary>
        /// Gets or sets foreground brush.
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <param name="columnName">Column.</param>
        /// <returns>Returns column.</returns>
        public string this[string columnName]
        {
            // Only float text is checked; for every other type each column reports no error.
            get
            {
                if (SelectedConstantType?.ToString() == "Float" || SelectedConstantType?.ToString() == "Double")
                {
                    return ValidateFloat();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Calculate height.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        /// <returns>Calculated height.</returns>
        internal override double CalcHeight(BlockNode node)
        {
            return 40;
        }

        /// <summary>
        /// Calculate width.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        /// <returns>Calculated width.</returns>
        internal override double CalcWidth(BlockNode node)
        {
            return Constant.baseWidth;
        }

        /// <summary>
        /// On focus text box load.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event argument.</param>
        private void FocusTextBoxOnLoad(object sender, RoutedEventArgs e)
        {
            // Focus is given only when the sender is a UIElement; anything else is ignored.
            if (!(sender is UIElement element))
            {
                return;
            }

            element.Focus();
        }

        /// <summary>
        /// Returns the message to show, or empty when the value is fine or is not an
        /// IValueContainer.
        /// </summary>
        private string ValidateFloat()
        {
            if (Value is IValueContainer toaValue)
            {
                // Null data and empty text both count as missing, so they get the input prompt
                // rather than a format error.
                if (string.IsNullOrEmpty(toaValue.Data?.ToString()))
                {
                    return "Please input value";
                }

                if (!TOAHelper.ValidateFloatString(toaValue.Data?.ToString() ?? "0.0"))
                {
                    return "Invalid Float Format";
                }
            }

            return string.Empty;
        }
    }
}
