/*
 * Selection modes that IScreenFocusManager.SetSelectionMode accepts; members take values 0 to 13
 * in declaration order, so reordering renumbers them.
 */
namespace Bellero.SharedInterfaces.Defines
{
    public enum ObjectSelectionMode
    {
        PlaceParts,
        FirstSelection,
        SecondSelection,
        GroupObjectSelection,
        Single,
        HigherArea,
        HigherAreaOnly,
        Multiple,
        Group,
        Selected,
        Parent,
        Marquee,
        MouseJustMovesComponent,
        Resizing
    }
}
