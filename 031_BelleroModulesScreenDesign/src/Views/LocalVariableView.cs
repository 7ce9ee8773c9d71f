namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for LocalVariableView.xaml
    /// </summary>
    public partial class LocalVariableView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalVariableView"/> class.
        /// </summary>
        public LocalVariableView()
        {
            // Builds the grid view together with its embedded toolbar.
            this.InitializeComponent();
        }
    }
}
