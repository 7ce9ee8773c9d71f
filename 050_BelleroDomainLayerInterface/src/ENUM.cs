using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The order of these enum members sets their integer values. Inserting or reordering members
    /// changes any value that has been stored as a number.
    /// </summary>
    public enum PhysicalKeyGestureTypes
    {
        Press,
        Release
    }

    /// <summary>
    /// Members alternate minus and plus for each axis from 1st to 6th, so Minus_n is 2*(n-1) and
    /// Plus_n is 2*(n-1)+1. For example, Plus_3rd is 5. Adding a member in the middle shifts every
    /// value after it.
    /// </summary>
    public enum PhysicalKeyTypes
    {
        Minus_1st,
        Plus_1st,
        Minus_2nd,
        Plus_2nd,
        Minus_3rd,
        Plus_3rd,
        Minus_4th,
        Plus_4th,
        Minus_5th,
        Plus_5th,
        Minus_6th,
        Plus_6th,
        Servo,
        Go_to_point,
        Play,
        Pause,
        Jog_mode,
        Slow,
        Fast,
        Smart_Frame
    }

    public enum PhysicalLedOperations
    {
        On,
        Off
    }

    public enum PhysicalLedTypes
    {
        POWER,
        SERVO,
        ERROR
    }

    /// <summary>
    /// The member order here differs from Storages, where SDCard comes first. Numeric values
    /// therefore do not carry over between the two enums.
    /// </summary>
    public enum PictureDisplayDataLocation {
        [Description("PI_SAVEIN_USB")]
        USBStorage,
        [Description("PI_SAVEIN_SDCARD")]
        SDCard,
        [Description("PI_DATALOCATION_INTERNAL")]
        Internal
    }

    public enum PictureDisplayOperations
    {
        Next,
        Previous,
        /// <summary>A V30 picture change of value 1 (Image).</summary>
        Image,
        /// <summary>A V30 picture change of value 2 (Animation).</summary>
        Animation
    }
    public enum PlatformTypes
    {
        Windows,
        ZenzaiPower
    }

    /// <summary>
    /// The value of Loading is 0, so it is also the default of an unset field of this type.
    /// </summary>
    public enum ProjectStates {
        Loading,
        Loaded,
        Closed,
        Converting,
        Opened,
        NotLoaded,
        Saving,
        /// <summary>Opening the project failed.</summary>
        OpenFailed
    }

    public enum ProjectType
    {
        Legacy,
        Current,
        Unsupported,
        /// <summary>
        /// ProjectType has the extra member Later that ProjectVersion lacks, so the two enums
        /// cannot be cast into each other past Unsupported.
        /// </summary>
        Later,
        Unknown
    }

    public enum ProjectVersion
    {
        Legacy,
        Current,
        Unsupported,
        Unknown
    }

    /// <summary>
    /// A CategoryId of -1 marks the favourite category. Key is the setting name, and its spelling
    /// is "Favourite" while the tab below uses "Favorite".
    /// </summary>
    public static class PropertyInspectorFavoriteDisable
    {
        public const int CategoryId = -1;

        public const string Key = "FavouriteTabEnabled";
    }

    /// <summary>
    /// Descriptions give the displayed tab captions. Member order sets the numeric value of each
    /// tab.
    /// </summary>
    public enum PropertyInspectorTabs
    {
        [Description("Function")]
        TAB_FUNCTION,

        [Description("Shape")]
        TAB_SHAPE,

        [Description("Basic")]
        TAB_BASIC,

        [Description("Touch")]
        TAB_TOUCH,

        [Description("Detail")]
        TAB_DETAIL,

        [Description("Text")]
        TAB_TEXT,

        [Description("Size/Location")]
        TAB_SIZELOCATION,

        [Description("Advanced")]
        TAB_ADVANCED,

        [Description("Options")]
        TAB_OPTIONS,

        [Description("Settings")]
        TAB_SETTINGS,

        [Description("Data Access")]
        TAB_DATAACCESS,

        [Description("Favorite")]
        TAB_FAVORITE
    }

    /// <summary>
    /// The "PI_" descriptions are resource keys, not display text. "PI_NUMRIC" is spelled this way
    /// and must match the resource name exactly.
    /// </summary>
    public enum RangeFromFields
    {
        [Description("PI_BOOLEAN")]
        Boolean,

        [Description("PI_NUMRIC")]
        Numeric,

        [Description("PI_STRING")]
        String,

        [Description("PI_DATETIME")]
        Date_time
    }

    /// <summary>
    /// The first four members match RangeFromFields in order and value. The last member name
    /// differs in case: Date_Time here, Date_time there.
    /// </summary>
    public enum RangeToFields
    {
        [Description("PI_BOOLEAN")]
        Boolean,

        [Description("PI_NUMRIC")]
        Numeric,

        [Description("PI_STRING")]
        String,

        [Description("PI_DATETIME")]
        Date_Time,

        [Description("PI_RANGE_COLORID")]
        ColorID,

        [Description("PI_RANGE_COLORCODE")]
        ColorCode,

        [Description("PI_RANGE_LANGTEXT")]
        LanguageText
    }

    public static class Recipe
    {
        /// <summary>
        /// The leading underscore is part of the key.
        /// </summary>
        public const string Key = "_Recipe";
        public const string RecipeControl = "RecipeControls";
    }

    public static class RecipeBindingKey
    {
        public const string FamilyId = "FamilyId";
        public const string FamilyName = "FamilyName";
        public const string FamilyType = "FamilyType";
        public const string GroupId = "GroupId";
        public const string GroupName = "GroupName";
        public const string GroupType = "GroupType";
        public const string Ingredient = "Ingredient";
        public const string IngredientName = "IngredientName";
        public const string IngredientType = "IngredientType";
        public const string RecipeControlId = "RecipeControlId";
        public const string RecipeTarget = "RecipeTarget";
        public const string Source = "Source";
        public const string SourceProperty = "SourceProperty";
        public const string TypeValue = "Recipe";
    }

    public enum RecipeBindingType
    {
        RecipeControl,
        Ingredient,
        None
    }

    public enum RecipeContents
    {
        All,
        Family,
        Group,
        Recipe,
        /// <summary>A V30 recipe export/import content that is not a family, group or recipe.</summary>
        Item
    }

    public static class RecipeControlFields
    {
        public const string FamilyID = "FamilyID";
        public const string GroupID = "GroupID";
        public const string RecipeID = "RecipeID";
        public const string Status = "Status";
    }

    public enum RecipeIdTypes
    {
        Number,
        RecipeControl
    }

    public enum RecipeOperations
    {
        Create,
        Delete,
        Save,
        Load,
        Send,
        Snapshot,
        Compare,
        Export,
        Import,
        /// <summary>No recipe operation (a V30 recipe action whose operation is none of the others).</summary>
        None
    }

    public static class RecipeProperty
    {
        public static class Family
        {
            public const string Description = "Description";
            public const string Groups = "Groups";
            public const string ID = "ID";
            public const string Label = "Label";
            public const string Name = "Name";
        }

        public static class Group
        {
            public const string Description = "Description";
            public const string ID = "ID";
            public const string Ingredients = "Ingredients";
            public const string Label = "Label";
            public const string Name = "Name";
            public const string Recipes = "Recipes";
        }

        public static class Ingredient
        {
            public const string InputMax = "InputMax";
            public const string InputMin = "InputMin";
            public const string InputMode = "InputMode";
            public const string OverwriteInputRange = "OverwriteInputRange";
            public const string Description = "Description";
            public const string Label = "Label";
            public const string Name = "Name";
            public const string Order = "Order";
            public const string Value = "Value";
        }

        public static class Recipe
        {
            public const string Description = "Description";
            public const string ID = "ID";
            public const string Label = "Label";
            public const string Name = "Name";
        }

        public static class RecipeControl
        {
            public const string DataLocation = "DataLocation";
            public const string EncryptDatabase = "EncryptDatabase";
            public const string ExportImportDataLocation = "ExportImportDataLocation";
            public const string ExportImportFolderName = "ExportImportFolderName";
            /// <summary>
            /// The Family, Group and Recipe members store their keys with an "ID" suffix:
            /// "FamilyID", "GroupID" and "RecipeID".
            /// </summary>
            public const string Family = "FamilyID";
            public const string FamilyLabel = "FamilyLabel";
            public const string Group = "GroupID";
            public const string GroupLabel = "GroupLabel";
            public const string ID = "ID";
            public const string Name = "Name";
            public const string NumberOfMismatchedData = "NumberOfMismatchedData";
            public const string Recipe = "RecipeID";
            public const string RecipeDataDirection = "RecipeDataDirection";
            public const string RecipeLabel = "RecipeLabel";
            public const string Status = "Status";
        }

        public static class RecipeValues
        {
            public const string FamilyID = "FamilyID";
            public const string GroupID = "GroupID";
            public const string ID = "ID";
            public const string Value = "Value";
        }
    }

    public static class RecipeTarget
    {
        public const string Family = "Family";
        public const string Group = "Group";
        public const string Ingredient = "Ingredient";
        public const string Recipe = "Recipe";
        public const string RecipeControl = "RecipeControl";
        /// <summary>
        /// This is the only target with a "t_" prefix, which keeps it separate from the plain
        /// "Ingredient".
        /// </summary>
        public const string TargetIngredient = "t_Ingredient";
    }

    public static class ResourceBindTypeNames
    {
        public const string FontSize = "FontSize";
        public const string FontType = "FontType";
        public const string StringTable = "StringTable";
    }

    /// <summary>
    /// The underlying type is uint, so values are never negative. Ok = 0 is also the default of an
    /// unset field.
    /// </summary>
    public enum ResultCode : uint
    {
        Ok = 0,
        ParameterError = 1,
        FormatError = 2,
        OverRangeError = 3,
        InvalidDataTypeError = 4,
        UnsupportedDataTypeError = 5,
        MismatchDataTypeError = 6,
        ModuleNotFound = 7
    }

    public enum Rounding
    {
        [Description("PI_ROUNDOFF")]
        Round_off,

        [Description("PI_ROUNDUP")]
        Round_up,

        [Description("PI_ROUNDDOWN")]
        Round_down
    }

    public enum RowType
    {
        Variable, ChildVariable, StructureElement, VariableType,

        /// <summary>A logging record row of the data-logging export.</summary>
        LoggingRecord,

        /// <summary>A variable block row of the variable import.</summary>
        VariableBlock
    }

    public enum RuntimeAppConditions
    {
        Start,
        Stop,
    }

    public enum RuntimeOperationType
    {
        Shutdown,
        Reboot
    }

    public static class RuntimePathConfig
    {
        public const string FileName = "RuntimePathConfig.config";
    }

    public static class ScaleConverterPropertyNames
    {
        public const string From = "From";
        public const string IsKeepRange = "IsKeepRange";
        public const string IsUnitDisplayOn = "IsUnitDisplayOn";
        public const string Name = "Name";
        public const string RoundingOption = "RoundingOption";
        public const string SelectedConverterType = "SelectedConverterType";
        public const string SelectedMaximumValueFrom = "SelectedMaximumValueFrom";
        public const string SelectedMaximumValueTo = "SelectedMaximumValueTo";
        public const string SelectedMinimumValueFrom = "SelectedMinimumValueFrom";
        public const string SelectedMinimumValueTo = "SelectedMinimumValueTo";
        public const string SelectedStartingPoint = "SelectedStartingPoint";
    }

    /// <summary>
    /// Numbering starts at 1, so a default value of 0 is not any defined format.
    /// </summary>
    public enum ScaleLabelFormat
    {
        Hex = 1,
        Octal = 2,
        Binary = 3,
        BCD = 4,
        Decimal = 5
    }

    public enum ScreenChangeClickTriggerOperation
    {
        [Description("CLICKTRIGGEROPERATION_PREVIOUS")]
        Previous,
        [Description("CLICKTRIGGEROPERATION_SPECIFICID")]
        SpecificID,
        Next
    }

    public enum ScreenDesignItemType
    {
        ScreensFolder,
        ContentsFolder,
        MasterScreen,
        Screen,
        Content,
        FirstLevelFolder,
        Folder,
        Invalid,
        ScriptsFolder,
        GlobalScripts,
        Keypad,
        KeypadFolder,
        SystemNumericKeypad,
        SystemStringKeypad,
        ChildScreen,

        // The item types below are the names the screen models and their validation read and
        // store as text (Type == X.ToString()); they follow the ones above so no number moves.
        ClipboardData,
        CommonKeypad,
        CommonScreen,
        CommonScreenFolder,
        ConfiguredContent,
        ConfiguredScreen,
        ContentFolder,
        FileManager,
        GlobalFolder,
        GlobalObject,
        GlobalScript,
        NavigationFolder,
        NumBox,
        ObjectScripts,
        Panel,
        Popup,
        Root,
        ScreenContent,
        ScreenFolder,
        ScreenScripts,
        Script,
        SourceFolder,
        StringBox,
        SystemFolder,
        SystemKeypadShared,
        Template,
        UserFolder,
        VisibleScreenDesign,
        Symbol,
        // Model kinds whose global property definitions have their own key (DefaultPropertyStore).
        Form,
        ImageWall,
        Document,
        /// <summary>The alarm editor's document, as it tells the screen toolbar it is shown.</summary>
        AlarmView,
        /// <summary>The variable editor (published as the current item when it is selected).</summary>
        Variable,
        /// <summary>A screen opened in the editor on its own; the screen tool bar lets its type change.</summary>
        Infra,
        /// <summary>A library screen opened from a block TOA screen; the screen tool bar keeps its type fixed.</summary>
        Library,

        // The item types below are the names the screen service reads and stores; they follow the ones above so no number moves.
        /// <summary>A summary screen, placed in the screen tree beside the screens.</summary>
        SummaryScreen,
        /// <summary>A first-level folder below the screen root (a function block).</summary>
        FunctionBlock,
        /// <summary>A second-level folder below the screen root (a sub function block).</summary>
        SubFunctionBlock,
        /// <summary>A content placed in the contents tree beside the contents.</summary>
        SubContent,
        /// <summary>The sub keypad the keypad tree holds beside the main keypad.</summary>
        KeypadSub,
        /// <summary>The master screen a rebuilt screen tree starts with (id 1).</summary>
        MasterScreenIdSetting,
        /// <summary>A screen-tree item of the stop-key setting, kept with the screens.</summary>
        StopKeySetting,
        /// <summary>A screen-tree item of the eco setting, kept with the screens.</summary>
        EcoSetting,
        /// <summary>A screen-tree item of the eco start screen, kept with the screens.</summary>
        EcoStartScreenSetting,
        /// <summary>A search item of the script tree; the screen service does not save it.</summary>
        Search,
        /// <summary>A section folder of the screen tree; a folder holding one is not moved.</summary>
        Section,
        /// <summary>The blank content panel that the master screen is read from (id 0).</summary>
        BlankContentPanel,
        /// <summary>A navigation screen, kept with the screens.</summary>
        Navigation,
        /// <summary>A screen outside the navigation; moved into a non-navigation item it becomes a child screen.</summary>
        NonNavigation,
        /// <summary>A window screen, kept in the screen hierarchy and counted like screens and contents.</summary>
        Window,
        /// <summary>The keypad tree's header item.</summary>
        Header,
        /// <summary>The keypad tree's footer item.</summary>
        Footer,
        /// <summary>A slide folder that takes screens.</summary>
        Slide,
        /// <summary>A stack-panel folder that takes screens.</summary>
        StackPanel,
        /// <summary>A tab-view folder that takes screens.</summary>
        Tab_View,
        /// <summary>A grid-view folder that takes screens; one is not moved into another.</summary>
        GridView,
        /// <summary>A container, kept with the contents.</summary>
        Container,
        /// <summary>A slideshow screen, counted with the screens against the screen limit.</summary>
        SlideshowScreen,
        /// <summary>A slideshow popup, counted with the popups against the screen limit.</summary>
        SlideshowPopup,
        /// <summary>A keypad made as a screen: kept with the screens and their files, unlike the keypad tree's Keypad.</summary>
        KeypadScreen,

        // The item types below are the older panel tree's and screen host's; they follow the ones above so no number moves.
        /// <summary>The scripts root of the older panel tree (its sub folders are ScriptsFolder).</summary>
        Scripts,
        /// <summary>The colour palette item of the older panel tree's keypad branch; it is not copied.</summary>
        ColorPalette,
        /// <summary>A screen link of the older panel tree's screen branch.</summary>
        ScreenLink,
        /// <summary>A simulation panel of the older panel tree's screen branch.</summary>
        SimulationPanel,
        /// <summary>A screen of the older panel tree: a new panel under the screens branch gets this type.</summary>
        Generic,
        /// <summary>The folder type of the older panel tree that a new folder directly under the screens root gets.</summary>
        IconEx,
        /// <summary>The folder type of the older panel tree that a new folder under an IconEx folder gets.</summary>
        SlidePanel,
        /// <summary>A content panel of the older panel tree: a new panel under the contents branch gets this type.</summary>
        TemplatePanel,
        /// <summary>The older panel tree's folder level below a Folder; pasted as a folder.</summary>
        GroupScreen,
        /// <summary>A screen set of the older panel tree; pasted as a folder.</summary>
        ScreenSet,
        /// <summary>A designer panel of the older panel tree; pasted as a panel, like a screen.</summary>
        PanelDesigner,
        /// <summary>The master screen of a child folder in the older panel tree.</summary>
        ChildMasterScreen,
        /// <summary>A master screen moved under another master screen in the older panel tree; nothing is dropped on it.</summary>
        ConditionalMasterScreen,
        /// <summary>A conditional screen of the older panel tree; screens are not dropped under it.</summary>
        ConditionalScreen,
        /// <summary>A conditional folder of the older panel tree; screens are not dropped under it.</summary>
        ConditionalFolder,
        /// <summary>The panels item of the older screen panel view; it is not deleted as a panel.</summary>
        Panels,
        /// <summary>A group item of the older screen panel view, deleted from its panel's folder.</summary>
        Group,
        /// <summary>A block TOA screen; the older screen host opens the block TOA editor for it.</summary>
        Blocks,

        // The item types below are the older cross-reference search's; they follow the ones above so no number moves.
        /// <summary>An extra navigation screen that the older cross-reference search loads as a screen.</summary>
        ExtraScreen,
        /// <summary>A navigation screen of one resolution that the older cross-reference search loads as a screen.</summary>
        ScreenResoulution
    }

    public static class ScreenPropertyNames
    {
        public const string ContentId = "ContentID";
        public const string IconPath = "IconPath";
        public const string IconPathInfo = "IconPathInfo";
        public const string Id = "Id";
        public const string InitialScreenId = "InitialScreenID";
        public const string Label = "Label";
        public const string NavigationSwitch = "NavigationSwitch";
        public const string NavigationType = "NavigationType";
        public const string ScreenId = "ScreenID";
        public const string SecurityLevel = "SecurityLevel";
    }

    public static class SearchKey
    {
        public const string AllScripts = "AllScripts";
        public const string BindingSourceValue = "BindingSourceValue";
        public const string ContentId = "ContentId";
        public const string ScreenId = "ScreenId";
        public const string Source = "Source";
    }

    public enum SearchType
    {
        Contains,
        ExactMatch,
        OR,
        AND
    }

    public enum SecurityOperationType
    {
        Login,
        Logout,
        PopupSystemLoginDialog,
        Export,
        Import
    }

    public enum SelectionType
    {
        RefreshItem,
        ParentItem,
        LastItem
    }

    public enum SelfDownloadMode
    {
        Active,
        PASV
    }

    public enum ServiceType
    {
        ProjectService,
        DeviceInformation,
        DriverService,
        ResourceService,
        TargetService,
        VariableService,
        AlarmService,
        LanguageService,
        ScreenService,
        VariableTypeService,
        SymbolLinkService,
        BindingService,
        UserService,
        ConverterService,
        RecipeService,
        DataLoggingService,
        CompatibilityService,
        BlocklyService,
        CrossReferenceService,
        ArchiveConverterService,
        BlockScriptService,
        FrameGraphicService,
        LoggingManagementService,
        RecipeControl,
        SystemArchitectureService,
        UDTTypeService,
        UserManagementService,
        // The feedback zone names the source of a message with these.
        SCREEN,
        LOCAL_VARIABLE,
        NET_VARIABLE,
        SYMBOLIC_VARIABLE,
        PROJECT,
        TARGET,
        LANGUAGE,
        CONVERTER,
        UNIVERSE,
        SCRIPT,
        RECIPE,
        ALARM,
        LOGGING,
        TAG,
        VARIABLE,
        SCREENDESIGN,
        MAINNAVIGATION,
        USERMANAGEMENT,
        BLOCK,
        SCREENSYMBOL,
        DATALOGGING,
        /// <summary>The feedback source of the target's SRAM size check.</summary>
        SRAM
    }

    public static class SlideContentDisplayStrings
    {
        public const string NumberOfContent = "NumberOfContent";
        public const string SlideNumber = "SlideNumber";
    }

    public enum SlideFrameOperations
    {
        Next,
        Previous
    }

    public enum SourceType
    {
        Variable,
        GraphicObject,
        Converter,
        Target,
        Alarm,
        Recipe,
        LanguageTable,
        LanguageID,
        SecurityLevel,
        DirectText,
        ConstantValue
    }

    /// <summary>
    /// SDCard is 0 here but 1 in PictureDisplayDataLocation. Convert between the two by name, not
    /// by number.
    /// </summary>
    public enum Storages
    {
        [Description("PI_SAVEIN_SDCARD")]
        SDCard,

        [Description("PI_SAVEIN_USB")]
        USBStorage,

        [Description("PI_DATALOCATION_LOCALSTORAGE")]
        LocalStorage,

        USBFlashMemory
    }

    public enum StringClickTriggerOperation
    {
        [Description("Set")]
        Set,
        /// <summary>
        /// The display text spells the name "ConCatenate", which differs from the member name.
        /// </summary>
        [Description("ConCatenate")]
        Concatenate
    }

    /// <summary>
    /// Numbering starts at 1, so 0 is not a defined level.
    /// </summary>
    public enum SystemErrorLevel
    {
        Error = 1,
        Warning = 2,
        Notification,
        Suppress,
        Ignore
    }

    public enum SystemErrorType
    {
        Communication = 1,
        Application = 2,
        System = 3,
        CommunicationPrivate = 4,
        Connection,
        HumanMachineInterface
    }

    /// <summary>
    /// The descriptions are resource keys for scope labels. The numeric values follow the member
    /// order.
    /// </summary>
    public enum TargetScope
    {
        [Description("SCOPE_SELECTALL")]
        SelectAll,
        [Description("SCOPE_ALLSCREEN")]
        AllScreens,
        [Description("SCOPE_SCREENID")]
        ScreenId,
        [Description("SCOPE_ALLCONTENT")]
        AllContents,
        [Description("SCOPE_CONTENTID")]
        ContentId,
        [Description("SCOPE_ALLSCRIPTS")]
        AllScripts,
        [Description("SCOPE_GLOBALSCRIPTS")]
        GlobalScript,
        [Description("SCOPE_SCRIPTSCREENID")]
        ScriptScreenId,
        [Description("SCOPE_SCRIPTCONTENTID")]
        ScriptContentId,
        [Description("SCOPE_VARIABLE")]
        Variables,
        [Description("SCOPE_CONVERTER")]
        Converters,
        [Description("SCOPE_ALARM")]
        Alarm,
        [Description("SCOPE_LANGUAGE")]
        Language,
        [Description("SCOPE_TARGET")]
        Target,
        [Description("SCOPE_LOGGING")]
        Logging,
        [Description("SCOPE_RECIPE")]
        Recipe,
        [Description("SCOPE_SECURITY")]
        Security,
        [Description("SCOPE_SCRIPTS")]
        Scripts,
        [Description("SCOPE_SYSTEMKEYPAD")]
        SystemKeypad,
        /// <summary>The project as a whole.</summary>
        Project,
        /// <summary>The state texts of every object.</summary>
        AllStateTexts,
        /// <summary>The levels of every project view.</summary>
        AllProjectViewLevels,
        /// <summary>A screen picked by its name.</summary>
        ScreenName,
        /// <summary>A content picked by its name.</summary>
        ContentName,
        /// <summary>A content picked by its name path.</summary>
        ContentNamePath,
        /// <summary>A script picked by its name.</summary>
        ScriptName,
        /// <summary>A script picked by its number.</summary>
        ScriptNumber,
        /// <summary>A script picked by its name path.</summary>
        ScriptNamePath
    }

    /// <summary>
    /// Each value is a separate bit (1, 2, 4), and the vertical values use bits 0x20 to 0x80. This
    /// means one horizontal flag and one vertical flag can be combined into a single value without
    /// overlapping, for example Center|Center = 0x84.
    /// </summary>
    public enum TextHorizontalAlignment
    {
        Left = 0x0001,
        Right = 0x0002,
        Center = 0x0004
    }

    public enum TextVerticalAlignment
    {
        Top = 0x0020,
        Bottom = 0x0040,
        Center = 0x0080
    }
}
