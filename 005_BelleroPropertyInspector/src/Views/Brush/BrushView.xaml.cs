namespace Bellero.PropertyInspector.Views.Brush
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BrushView
    /// </summary>
    public partial class BrushView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BrushView" /> class.
        /// </summary>
        public BrushView()
        {
            // Code-behind only; the brush editor is defined in XAML.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
