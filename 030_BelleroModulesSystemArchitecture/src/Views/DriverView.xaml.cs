/*
 * Code-behind for the driver view; the constructor only loads the component tree defined in XAML.
 */
namespace Bellero.Modules.SystemArchitecture.Views
{
    using System.Windows.Controls;

    using LocalizationTextProvider = Bellero.Core.Localization.LocalizationTextProvider;

    /// <summary>
    /// Interaction logic for DriverView.xaml
    /// </summary>
    public partial class DriverView
    {
        public DriverView()
        {
            this.InitializeComponent();
        }
    }
}
