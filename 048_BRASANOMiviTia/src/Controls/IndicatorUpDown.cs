/*
 * Integer up-down control that turns off its spinner buttons in the constructor. It adds a
 * GraphicObject dependency property, null by default, which holds an IGraphicObjectViewModel that
 * bindings can set or read.
 */
using System.Windows;
using BRASANO.MiviTia.Controls.UpDowns;
using BRASANO.MiviTia.Interfaces;

namespace BRASANO.MiviTia.Controls
{
    public class IndicatorUpDown : DelayedIntegerUpDown
    {
        public static readonly DependencyProperty GraphicObjectProperty = DependencyProperty.Register("GraphicObject",
            typeof(IGraphicObjectViewModel), typeof(IndicatorUpDown), new PropertyMetadata(null));

        public IndicatorUpDown()
        {
            this.ShowButtonSpinner = false;
        }

        public IGraphicObjectViewModel GraphicObject
        {
            get => (IGraphicObjectViewModel)GetValue(GraphicObjectProperty);

            set => SetValue(GraphicObjectProperty, value);
        }
    }
}
