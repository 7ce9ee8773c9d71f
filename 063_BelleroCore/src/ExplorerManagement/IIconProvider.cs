using System.Windows.Media;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>Gives the icon of an explorer node by its icon name (<see cref="ExplorerNode.IconName"/>).</summary>
    public interface IIconProvider
    {
        VisualBrush GetIcon(string iconName);
    }
}
