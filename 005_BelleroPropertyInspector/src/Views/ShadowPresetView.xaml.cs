/*
 * Code-behind for a user control that loads its XAML layout and exposes one bindable string,
 * PropertyName, which the markup or a host can set or bind.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for ShadowPresetView.xaml
    /// </summary>
    public partial class ShadowPresetView : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Registered with String.Empty as its default, so an unset PropertyName reads as an empty
        /// string rather than null.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register("PropertyName", typeof(string), typeof(ShadowPresetView), new PropertyMetadata(String.Empty));

        #endregion

        #region Properties

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }
        #endregion

        #region CTOR

        public ShadowPresetView()
        {
            InitializeComponent();
        }
        #endregion 
    }
}
