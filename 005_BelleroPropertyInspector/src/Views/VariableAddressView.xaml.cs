/*
 * Code-behind for a user control that loads its XAML layout and exposes a bindable
 * DevicePropertyCollection of property view models. Each change to that property goes from the
 * static change callback to the instance method SetCollection.
 */
using System.Collections.ObjectModel;
using Bellero.PropertyInspector.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for VariableAddressView.xaml
    /// </summary>
    public partial class VariableAddressView : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// The metadata gives only a change callback and no default value, so the collection reads
        /// null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty DevicePropertyCollectionProperty = DependencyProperty.Register(
            "DevicePropertyCollection", typeof(ObservableCollection<AbstractPropertyViewModel>), typeof(VariableAddressView), new PropertyMetadata(SetCollection));

        #endregion

        #region Properties

        public ObservableCollection<AbstractPropertyViewModel> DevicePropertyCollection
        {
            get { return (ObservableCollection<AbstractPropertyViewModel>)GetValue(DevicePropertyCollectionProperty); }
            set { SetValue(DevicePropertyCollectionProperty,value); }
        }
        #endregion

        #region CTOR

        public VariableAddressView()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// WPF calls this static callback with the object whose value changed; the as-cast with ?.
        /// skips the call for any object that isn't a VariableAddressView.
        /// </summary>
        private static void SetCollection(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VariableAddressView)?.SetCollection(e);
        }

        /// <summary>
        /// Receives the change arguments, whose OldValue and NewValue hold the previous and new
        /// collections.
        /// </summary>
        private void SetCollection(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
    }
}
