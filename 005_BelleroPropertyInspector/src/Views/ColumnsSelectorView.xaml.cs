/*
 * Code-behind of a WPF user control exposing a bindable IPropertyValue Value dependency property.
 * When its value-changed handler fires, it pushes Value back to the binding source straight away.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for ColumnsSelectorView.xaml
    /// </summary>
    public partial class ColumnsSelectorView : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(IPropertyValue), typeof(ColumnsSelectorView), new PropertyMetadata(null));

        #endregion Dependency Properties

        #region Constructors

        public ColumnsSelectorView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Properties

        public IPropertyValue Value
        {
            get { return (IPropertyValue)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion Public Properties
        
        #region Event Handlers

        /// <summary>
        /// Writes Value back to its source as soon as the control reports a change. With no binding
        /// on Value, GetBindingExpression returns null and the null-conditional call skips the
        /// update.
        /// </summary>
        private void OnIntegerUpDownValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var bindingExpression = GetBindingExpression(ValueProperty);
            bindingExpression?.UpdateSource();
        }

        #endregion Event Handlers
    }
}
