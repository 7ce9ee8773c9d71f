/*
 * Code-behind of a WPF user control that exposes an int Count and an IPropertyValue Value as
 * dependency properties for binding. When its value-changed handler fires, the control pushes the
 * current Value back through its binding at once.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for CertificationPropertyView.xaml
    /// </summary>
    public partial class CertificationPropertyView : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof(int), typeof(CertificationPropertyView), new PropertyMetadata(null));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(IPropertyValue), typeof(CertificationPropertyView), new PropertyMetadata(null));

        #endregion Dependency Properties

        #region Constructors

        public CertificationPropertyView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Properties

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public IPropertyValue Value
        {
            get { return (IPropertyValue)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion Public Properties

        #region Event Handlers

        private void OnIntegerUpDownValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Forces the Value binding to write back immediately rather than wait for its usual
            // update trigger. When Value is not bound, the expression is null and nothing happens.
            var bindingExpression = GetBindingExpression(ValueProperty);
            bindingExpression?.UpdateSource();
        }

        #endregion Event Handlers
    }
}
