/*
 * Code-behind of a WPF user control exposing one bindable IPropertyValue Value dependency
 * property. Apart from loading its markup, it has no logic.
 */
using System.Windows;
using System.Windows.Controls;

using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for IngredientColumnSelectionView.xaml
    /// </summary>
    public partial class IngredientColumnSelectionView : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Registered with a null default, so the Value getter returns null until a binding or a
        /// caller assigns it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(IPropertyValue), typeof(IngredientColumnSelectionView), new PropertyMetadata(null));

        #endregion Dependency Properties

        #region Constructors

        public IngredientColumnSelectionView()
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
    }
}
