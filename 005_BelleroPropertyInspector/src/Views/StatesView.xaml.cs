/*
 * Code-behind for a user control that loads its XAML layout and exposes two bindable properties,
 * an int Count and an IPropertyValue Value, for the markup or a host to bind.
 */
using Bellero.SharedInterfaces.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    public partial class StatesView : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof(int), typeof(StatesView), new PropertyMetadata(null));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(IPropertyValue), typeof(StatesView), new PropertyMetadata(null));
        #endregion

        #region Properties

        /// <summary>
        /// CLR wrapper over CountProperty; the getter unboxes the stored dependency value to int.
        /// </summary>
        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        /// <summary>
        /// CLR wrapper over ValueProperty; the getter casts the stored object to IPropertyValue, so
        /// it reads null while nothing has been set or bound.
        /// </summary>
        public IPropertyValue Value
        {
            get { return (IPropertyValue)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion

        #region CTOR

        public StatesView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
