using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Presenter representing <see cref="BlockElement"/> resides in <see cref="BlockElementPresenter"/>.
    /// </summary>
    public class BlockElementChildPresenter : ContentPresenter
    {
        /// <summary>
        /// Nothing needs to be set up here; the empty constructor only exists so the presenter can
        /// be created from XAML.
        /// </summary>
        public BlockElementChildPresenter()
        {
        }
    }
}
