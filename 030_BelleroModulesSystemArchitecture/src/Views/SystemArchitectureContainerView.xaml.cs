using Bellero.Core.Controls;
namespace Bellero.Modules.SystemArchitecture.Views
{
    public partial class SystemArchitectureContainerView : StoreSpecificView
    {
        /// <summary>
        /// All behaviour comes from StoreSpecificView and the XAML.
        /// </summary>
        public SystemArchitectureContainerView()
        {
            InitializeComponent();
        }
    }
}
