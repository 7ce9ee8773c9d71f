/*
 * Holds string constants for the screen design module. Some are identifiers for view models and
 * explorer icons, whose values equal their own member names through nameof. The rest are keys for
 * localized texts such as tool tips, labels, column headers and menu headers. Apart from these
 * strings and one lookup table the classes hold no state, so callers read the values directly
 * without any setup.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Bellero.Main.Localization;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

#endregion

namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>
    /// Each value is produced by nameof, so it equals its field name and follows any rename of that
    /// field.
    /// </summary>
    internal static class ViewModelKeys
    {
        internal static readonly string ScreenDesignExplorerToolBarViewModel = nameof(ScreenDesignExplorerToolBarViewModel);
        internal static readonly string ScreenSettingsMenuViewModel = nameof(ScreenSettingsMenuViewModel);
        internal static readonly string ScreenDesignStatesToolBarViewModel = nameof(ScreenDesignStatesToolBarViewModel);
    }

    /// <summary>
    /// Key strings for this module's localized texts. The properties are expression-bodied with no
    /// setter, so every read returns the same literal and nothing can assign them.
    /// </summary>
    internal static class ScreenDesignLocalizationKeys
    {
        public static string AddPanelToolTip => "BTN_ADD_CONTENT_SCREEN_LABEL";

        public static string AddFolderToolTip => "BTN_ADD_FOLDER_LABEL";

        public static string MoveUpToolTip => "BTN_MOVE_UP_LABEL";

        public static string MoveDownToolTip => "BTN_MOVE_DOWN_LABEL";

        public static string ContainerType => "TBL_NEWPANEL_CONTAINERTYPE_LABEL";

        public static string ParentFolderName => "TBL_PARENTFOLDERNAME_LABEL";

        public static string NavigationType => "TBL_NEWFOLDER_NAVIGATIONTYPE_LABEL";

        public static string SourceObject => "TBL_BINDING_LABEL_SOURCE_OBJECT";

        public static string SourceProperty => "TBL_BINDING_LABEL_SOURCE_PROPERTY";

        public static string EmptySearchResult => "EMPTYSEARCHRESULTS";

        public static string BindingTargetProperty => "DTG_COLUMN_HEADER_BINDING_TARGET";

        public static string BindingSourceProperty => "DTG_COLUMN_HEADER_BINDING_SOURCE";

        public static string IncrementColumn => "DTG_COLUMN_HEADER_INCREMENT";

        public static string CopyNamesColumn => "DTG_COLUMN_HEADER_NEXT_SOURCE";

        public static string CopyPasteBindingsWarning => "COPY_PASTE_BINDINGS_WARNING_MESSAGE";

        public static string TextSelectAction => "TEXT_SELECT_ACTION";

        public static string ButtonPaste => "BTN_PASTE_LABEL";

        public static string ButtonPasteWithBindings => "BTN_PASTE_WITH_BINDINGS_LABEL";

        public static string ButtonCancel => "BTN_CANCEL_LABEL";

        /// <summary>
        /// Maps four NavigationType values to key strings. Reading any other enum value through the
        /// indexer throws KeyNotFoundException, while TryGetValue returns false instead.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<Domain.Core.ScreenDesign.NavigationType, string> NavigationLocalizationKeys = new()
        {
            [Domain.Core.ScreenDesign.NavigationType.Left] = "Left",
            [Domain.Core.ScreenDesign.NavigationType.Icon] = "ICON",
            [Domain.Core.ScreenDesign.NavigationType.Slide] = "SLIDE",
            [Domain.Core.ScreenDesign.NavigationType.Blank] = "BLANK"
        };
    }

    /// <summary>
    /// Icon identifiers for explorer tree entries. As with the view model keys, nameof makes each
    /// value match its field name.
    /// </summary>
    internal static class ScreenExplorerIcons
    {
        public static readonly string Folder = nameof(Folder);
        public static readonly string GlobalScripts = nameof(GlobalScripts);
        public static readonly string ScreenDesign = nameof(ScreenDesign);
        public static readonly string ScreenOrContent = nameof(ScreenOrContent);
        public static readonly string InitialScreen = nameof(InitialScreen);
        public static readonly string Scripts = nameof(Scripts);
    }

    /// <summary>
    /// Keys for the grid settings menu. The snap, ruler and cursor entries each have a header key
    /// and a tool tip key; the label keys name the individual grid and layout guide settings.
    /// </summary>
    internal static class GridSettingsLocalizationKeys
    {
        public static string GridLineSettingsMenuHeader => "MNU_GRIDLINESETTINGS";

        public static string SnapGridMenuHeader => "MNU_SNAPOBJECTS";
        public static string SnapGridMenuToolTip => "TBTN_TOOLTIP_SNAPGRID";

        public static string ViewRulerMenuHeader => "MNU_VIEWRULER";
        public static string ViewRulerMenuToolTip => "TBTN_TOOLTIP_RULER";

        public static string ViewCursorMenuHeader => "MNU_VIEWCURSOR";
        public static string ViewCursorMenuToolTip => "TBTN_TOOLTIP_LINECOLOR";

        public static string ShowGridLabel => "TBL_SHOWGRID_LABEL";
        public static string GridSizeLabel => "TBL_GRIDSIZE_LABEL";
        public static string GridLineColorLabel => "TBL_GRIDLINECOLOR_LABEL";
        public static string GridTypeLabel => "TBL_GRIDTYPE_LABEL";
        public static string CursorLineColorLabel => "TBL_CURSORLINECOLOR_LABEL";

        public static string ShowLayoutGuideLineLabel => "TBL_SHOWLAYOUTDUMMYLINE_LABEL";
        public static string ShowLayoutGuideLineColorLabel => "TBL_LAYOUTDUMMYLINECOLOR_LABEL";
    }

    /// <summary>
    /// This class is public, unlike the other classes here, so its two keys can be read from
    /// outside the assembly.
    /// </summary>
    public static class ToolChestLocalizationKeys
    {
        public static string ColorSet => "TBL_TOOLCHEST_LABEL_COLORSET";

        public static string Theme => "TBL_TOOLCHEST_LABEL_THEME";
    }
}
