/*
 * Carries two WPF points for a drop: the click point and the drop point.
 */
using System.Windows;

namespace Bellero.Infrastructure.Interfaces.Screens
{
    public interface IDropData
    {
        #region Properties

        Point ClickPoint { get; set; }

        Point DropPoint { get; set; }

        #endregion
    }
}
