namespace Domain.Core.Common
{
    /// <summary>The kinds of project objects that explorers show and that navigation and notifications name.</summary>
    public enum ObjectType
    {
        ProjectDashboard,
        ApplicationFolder,
        ApplicationFolderSystem,
        ProjectSettingsExplorerItems,
        AlarmGroup,
        AllLogging,
        AllLoggingGroups,
        AllLoggingSetting,
        AllUdts,
        AllVariables,
        Application,
        ArrayType,
        Container,
        Dataset,
        Equipment,
        EquipmentModel,
        ExportProfile,
        ExternalEditor,
        Folder,
        LogginSettingsModuleSetting,
        LoggingGroup,
        LoggingInfo,
        LoggingRecord,
        LoggingSetting,
        MphyProtocol,
        PdoMapping,
        ScanRate,
        ScanRates,
        Structure,
        SymbolLink,
        Task,
        TaskGroup,
        TraceMsg,
        Udt,
        User,
        UserDefinedType,
        UserGroup,
        UserGroupEditor,
        UserGroupExplorer,
        UserSettings,
        UserSettingsExplorer,
        ValidationProfile,
        Variable,
        VariableDefinition,
        VariableFolder,
        VariableMessage,
        VariableRecord,
        VariableType,
        ViewVariable,
        Driver,
        Project,
        T2TProject,
        RecipeControl,
        RecipeFamily,
        RecipeGroup,
        Recipe,
        Ingredient,
        RecipeFamilyInfo,
        RecipeGroupInfo,
        RecipeInfo,
        RecipeGroupIngredient,
        AlarmObject,
        BoolAlarm,
        LevelAlarm,
        CalculateAlarm,
        AllAlarm,
        OperationLog,
        SystemErrorGroup,
        AllAlarmExplorer,
        SystemErrorExplorer,
        OperationLogEditor,
        Language,
        LanguageTable,
        LanguageText,
        Converter,
        Accessory,
        Target,
        AllDrivers,
        Root,
        Screen,
        MasterScreen,
        ScreenFolder,
        Content,
        ContentFolder,
        Numpad,
        Stringpad,
        Panel,
        GraphicObject,
        XValueBinding,
        Block,
        Argument,
        Local,
        Loop,
        Output,
        Source,
        Image,
        Role,
        LocalVariable,

        /// <summary>A resource file of the project (an image, a font...).</summary>
        ResourceFile,

        /// <summary>A menu of a screen folder (it stands among the folder's screens).</summary>
        Menu,

        /// <summary>The system itself as a binding source (its system error group, for instance).</summary>
        System,

        /// <summary>An object of the project's library.</summary>
        Library,

        /// <summary>A section of a script's blocks (a trigger with the blocks it runs).</summary>
        BlockSection,

        /// <summary>An object of any kind (a step that changes one property of it names no kind).</summary>
        PropertyObject,

        /// <summary>A type of production the project's objects are made for.</summary>
        ProductionType,

        /// <summary>An object that is a binding.</summary>
        IBinding,

        /// <summary>An object of the project's security.</summary>
        ISecurityObject,

        /// <summary>The text script of a screen (its scripts written as text rather than as blocks).</summary>
        TextScript,

        /// <summary>A parameter of a recipe group (navigation goes to its group, as for an ingredient).</summary>
        RecipeGroupParameter,

        /// <summary>Objects whose changes the recipe editor shows again.</summary>
        RecipeProcedure,
        RecipeManagementElement,
        RecipeManagementEditorObject,
        UserFunction,
        ControlModule,

        /// <summary>The application's settings (its limits among them).</summary>
        ApplicationSettings,

        /// <summary>The root of the project's screens in the screen-design explorer.</summary>
        Screens,

        /// <summary>The root of the project's contents in the screen-design explorer.</summary>
        ContentTreeFolder,

        /// <summary>The screen editor's work space (its explorer of screens).</summary>
        WorkSpace,

        /// <summary>A shape of the vector graphics editor placed on a screen (kept by its type string).</summary>
        VgeShape,

        /// <summary>The project's global script (the scripts not bound to one screen).</summary>
        GlobalScript,

        /// <summary>The connections of script blocks, which a change to blocks can carry beside the blocks.</summary>
        ConnectionCollection,

        /// <summary>A graphic object that shows a content on a screen.</summary>
        ContentDisplay,

        /// <summary>The information of a module of the project (its texts among them).</summary>
        ModuleInfo,

        /// <summary>A user interface element placed on a screen (it keeps its own name when pasted).</summary>
        UserInterfaceElement,

        /// <summary>The scripts of a screen (their script mode among them).</summary>
        ScreenDesignScript,

        /// <summary>A content that shows a message (pasted among the contents, counted as a screen).</summary>
        MessageContent,

        /// <summary>A folder of message contents.</summary>
        MessageContentFolder,

        /// <summary>A sub-folder of a screen folder whose screens navigate in a circle.</summary>
        ScreenCircularNavigationFolderInfo,

        /// <summary>An object embedded in a screen object (a numeric display's value part).</summary>
        EmbeddedObject,

        /// <summary>The screen-design explorer's own data of the user interface (what a delete there removes besides the objects).</summary>
        ScreenExplorerUIData,

        /// <summary>A popup screen (a screen shown over another one); its graphic objects belong to it as to a screen.</summary>
        PopupScreen,

        /// <summary>The alarm of the explorer and the editors, the same kind as <see cref="AlarmObject"/> (an alias last, so that it moves no other member's value).</summary>
        Alarm = AlarmObject
    }
}
