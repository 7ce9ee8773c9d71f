namespace Bellero.Core.Controls
{
    /// <summary>A view of one screen of the project (its editor, its scripts, its properties), kept in the screen's store.</summary>
    public class ScreenSpecificView : StoreSpecificView
    {
    }
}
