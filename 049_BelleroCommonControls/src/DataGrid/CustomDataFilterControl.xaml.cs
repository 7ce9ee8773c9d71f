using System.Windows;

namespace Bellero.CommonControls.DataGrid
{
    /// <summary>
    /// Interaction logic for CustomDataFilterControl.xaml
    /// </summary>
    public partial class CustomDataFilterControl : ResourceDictionary
    {
        #region "Constructors"

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomDataFilterControl()
        {
            
        }

        #endregion
    }
}
