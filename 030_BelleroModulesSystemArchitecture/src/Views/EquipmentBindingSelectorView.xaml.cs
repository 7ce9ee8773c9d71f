/*
 * Code-behind for the equipment binding selector; the constructor only loads its XAML-defined
 * component tree.
 */
namespace Bellero.Modules.SystemArchitecture.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EquipmentBindingSelectorView.xaml
    /// </summary>
    public partial class EquipmentBindingSelectorView : UserControl
    {
        public EquipmentBindingSelectorView()
        {
            this.InitializeComponent();
        }
    }
}
