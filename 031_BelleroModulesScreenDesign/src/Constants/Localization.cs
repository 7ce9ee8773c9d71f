/*
 * Holds resource keys for this module's localized texts; each constant is a lookup key, not the
 * displayed text.
 */
namespace Bellero.Modules.ScreenDesign.Constants;

public static class Localization
{
    public const string DragAndDrop = "STCK_UNDO_REDO";
    public const string GraphicObject_Specify_Range_Interval = "TXT_GRAPHIC_OBJECT_DUPLICATE_BYINTERVAL";
    public const string GraphicObject_Specify_Range_Mouse = "TXT_GRAPHIC_OBJECT_DUPLICATE_BYMOUSE";
    public const string ScreenTypes_Screen = "TBL_TOOLBAR_LABEL_SCREEN";
    public const string ScreenTypes_Script = "TBL_TOOLBAR_LABEL_SCRIPT";
}
