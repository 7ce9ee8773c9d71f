// Stand-in for Xceed.Wpf.AvalonDock: the look of a docking manager; the generic theme is the default one.
namespace Xceed.Wpf.AvalonDock.Themes
{
    public abstract class Theme
    {
    }

    public class GenericTheme : Theme
    {
    }
}
