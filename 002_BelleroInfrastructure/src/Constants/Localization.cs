/*
 * Holds the fixed strings used to look up localized text: module prefixes that end in
 * ":LocalizedStrings:", then resource keys grouped by area. The areas are panel and window titles,
 * general labels and undo-stack entries, tool chest blocks, alarm columns, file management and
 * screen design. Nothing here resolves a key; members only return their text. The prefixes, the
 * first two key groups and the last member are static readonly fields read at run time. The tool
 * chest, alarm, file management and other screen design keys are const, so their text is copied
 * into referencing code when it is compiled.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace Bellero.Infrastructure.Constants
{
    /// <summary>
    /// Every member is static or const, so callers reach them through the type name and no instance
    /// carries any state.
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// Each prefix is a module name, then "LocalizedStrings", with a colon after both; a new
        /// prefix should keep that form and its trailing colon to match its siblings.
        /// </summary>
        public static readonly string AlarmLocalizationAssembly = @"Bellero.Alarm.Localization:LocalizedStrings:";
        public static readonly string ConverterLocalizationAssembly = @"Bellero.Converters.Localization:LocalizedStrings:";
        public static readonly string CrossReferenceLocalizationAssembly = @"Bellero.CrossReference.Localization:LocalizedStrings:";
        public static readonly string DataLoggingLocalizationAssembly = @"Bellero.DataLogging.Localization:LocalizedStrings:";
        public static readonly string DownloadLocalizationAssembly = @"Bellero.Download.Localization:LocalizedStrings:";
        public static readonly string FeedbackZoneLocalizationAssembly = @"Bellero.FeedbackZone.Localization:LocalizedStrings:";
        /// <summary>
        /// The module part is LanguageTable, not the Language of the field name; callers get the
        /// value, so the name alone doesn't show what is looked up.
        /// </summary>
        public static readonly string LanguageLocalizationAssembly = @"Bellero.LanguageTable.Localization:LocalizedStrings:";
        public static readonly string MainLocalizationAssembly = @"Bellero.Main.Localization:LocalizedStrings:";
        public static readonly string ProjectLocalizationAssembly = @"Bellero.Project.Localization:LocalizedStrings:";
        public static readonly string PropertyInspectorLocalizationAssembly = @"Bellero.PropertyInspector.Localization:LocalizedStrings:";
        public static readonly string RecipeLocalizationAssembly = @"Bellero.Recipe.Localization:LocalizedStrings:";
        public static readonly string ScreenDesignLocalizationAssembly = @"Bellero.ScreenDesign.Localization:LocalizedStrings:";
        /// <summary>
        /// The field name lacks the Localization word that its siblings carry, but the value keeps
        /// the same module-plus-LocalizedStrings form.
        /// </summary>
        public static readonly string SimulationAssembly = @"Bellero.Simulation.Localization:LocalizedStrings:";
        public static readonly string SystemArchitectureLocalizationAssembly = @"Bellero.SystemArchitecture.Localization:LocalizedStrings:";
        public static readonly string UserManagementLocalizationAssembly = @"Bellero.UserManagement.Localization:LocalizedStrings:";
        public static readonly string VariableLocalizationAssembly = @"Bellero.Variable.Localization:LocalizedStrings:";

        //View Panel Title
        public static readonly string AlarmEditorTitle = @"TAB_ALARMEDITOR_TITLE";
        /// <summary>
        /// Titles here use two key prefixes: TAB_ for most panel and editor titles, and WND_TITLE_
        /// for the selector windows and the expression editor.
        /// </summary>
        public static readonly string AlarmGroupSelectorTitle = @"WND_TITLE_ALARM_SELECTOR";
        public static readonly string ConverterSelectorTitle = @"WND_TITLE_CONVERTER_SELECTOR";
        public static readonly string CrossReferenceTitle = @"TAB_CROSSREFERENCE_TITLE";
        public static readonly string DataLoggingEditorTitle = @"TAB_DATALOGGING_TITLE";
        public static readonly string DataLoggingSelectorTitle = @"WND_TITLE_DATA_LOGGING_SELECTOR";
        /// <summary>
        /// This key and ImportInProgress sit among the titles but name progress messages, and they
        /// use neither title prefix.
        /// </summary>
        public static readonly string ExportInProgress = @"EXPORT_INPROGRESS";
        public static readonly string ExpressionTitle = @"WND_TITLE_EXPRESSION_EDITOR";
        public static readonly string FeedbackZoneTitle = @"TAB_FEEDBACKZONE_TITLE";
        public static readonly string GraphicObjectSelectorTitle = @"WND_TITLE_GRAPHIC_SELECTOR";
        public static readonly string ImportInProgress = @"IMPORT_INPROGRESS";
        public static readonly string LanguageSelectorTitle = @"WND_TITLE_LANGUAGE_SELECTOR";
        /// <summary>
        /// This key says LANGUAGETABLE, matching the LanguageTable module in
        /// LanguageLocalizationAssembly rather than the shorter field name.
        /// </summary>
        public static readonly string LanguageTitle = @"TAB_LANGUAGETABLE_TITLE";
        public static readonly string ObjectListTitle = @"TAB_OBJECTLIST_TITLE";
        public static readonly string PanelTreeTitle = @"TAB_PANELTREE_TITLE";
        public static readonly string PropertyInspectorTitle = @"TAB_PROPERTYINSPECTOR_TITLE";
        public static readonly string RecipeSelectorTitle = @"WND_TITLE_RECIPE_SELECTOR";
        public static readonly string RecipeTitle = @"TAB_RECIPE_TITLE";
        /// <summary>
        /// This one uses a third prefix, TREE_HEADER_, so not every member of this group is a TAB_
        /// or WND_TITLE_ key.
        /// </summary>
        public static readonly string ScreenDesignHeader = @"TREE_HEADER_SCREENDESIGN";
        /// <summary>
        /// From TabAdvanced to TabTouch each value is TAB_ plus the rest of the field name in upper
        /// case, e.g. TabSizeLocation gives TAB_SIZELOCATION. A new tab key added here should
        /// follow the same rule.
        /// </summary>
        public static readonly string TabAdvanced = @"TAB_ADVANCED";
        public static readonly string TabBasic = @"TAB_BASIC";
        public static readonly string TabDataAccess = @"TAB_DATAACCESS";
        public static readonly string TabDetail = @"TAB_DETAIL";
        public static readonly string TabFavorite = @"TAB_FAVORITE";
        public static readonly string TabFunction = @"TAB_FUNCTION";
        public static readonly string TabOptions = @"TAB_OPTIONS";
        public static readonly string TabSettings = @"TAB_SETTINGS";
        public static readonly string TabShape = @"TAB_SHAPE";
        public static readonly string TabSizeLocation = @"TAB_SIZELOCATION";
        public static readonly string TabText = @"TAB_TEXT";
        public static readonly string TabTouch = @"TAB_TOUCH";
        public static readonly string TargetSelectorTitle = @"WND_TITLE_TARGET_SELECTOR";
        public static readonly string ToolChestTitle = @"TAB_TOOLCHEST_TITLE";
        public static readonly string UniverseTitle = @"TAB_UNIVERSE_TITLE";
        /// <summary>
        /// The key names a user group editor while the field names user management; the two
        /// wordings refer to the same single key.
        /// </summary>
        public static readonly string UserManagementEditorTitle = @"TAB_USERGROUPEDITOR_TITLE";
        public static readonly string VariableSelectorTitle = @"WND_TITLE_VARIABLE_SELECTOR";
        public static readonly string VariableTitle = @"TAB_VARIABLE_TITLE";
        /// <summary>
        /// This is an ID key, not a title. It shares the TAB_WELCOMEVIEWMODEL_ stem with
        /// WelcomePageTitle, and only the _ID and _TITLE endings tell the two apart.
        /// </summary>
        public static readonly string WelcomePageID = @"TAB_WELCOMEVIEWMODEL_ID";
        public static readonly string WelcomePageTitle = @"TAB_WELCOMEVIEWMODEL_TITLE";

        // Others
        public static readonly string AddFolder = @"BTN_ADDFOLDER_LABEL";
        /// <summary>
        /// The key speaks of a family while the field speaks of a recipe folder; RecipeFamilies
        /// below uses the same family wording.
        /// </summary>
        public static readonly string AddRecipeFolder = @"BTN_ADDFAMILY_LABEL";
        public static readonly string Button_AddLabel = @"BTN_ADD_LABEL";
        public static readonly string Button_RemoveLabel = @"BTN_REMOVE_LABEL";
        /// <summary>
        /// This key and Paste_Label use the CMB_UNDOREDO_ prefix, which is a different prefix from
        /// the CMB_UNDOSTACK_ keys further down, so a key can't be moved from one family to the
        /// other by renaming its field.
        /// </summary>
        public static readonly string ChangedTo = @"CMB_UNDOREDO_CHANGED";
        public static readonly string ConvertersText_Converter = @"TXT_CONVERTERS_CONVERTER";
        public static readonly string ConvertersText_Universe = @"TXT_CONVERTERS_UNIVERSE";
        /// <summary>
        /// The three display unit change warnings are separate keys: one plain, one for OPC, and
        /// one for OPC when a port is added.
        /// </summary>
        public static readonly string DisplayUnitChangeAddPortOpcWarning = @"DISPLAY_UNIT_CHANGE_ADDPORT_OPC_WARNING";
        public static readonly string DisplayUnitChangeOpcWarning = @"DISPLAY_UNIT_CHANGE_OPC_WARNING";
        public static readonly string DisplayUnitChangeWarning = @"DISPLAY_UNIT_CHANGE_WARNING";
        /// <summary>
        /// This holds the same key as UnstackDuplicate. The two fields are independent, so changing
        /// one value leaves the other unchanged and the two can drift apart.
        /// </summary>
        public static readonly string DuplicateLabel = @"TXT_DUPLICATE";
        public static readonly string FoldersText = @"DCLM_FOLDERS_LABEL";
        /// <summary>
        /// Unlike FoldersText above, this key is in mixed case; keep its case exactly as written
        /// when reusing it, since it isn't the upper-case form its neighbour uses.
        /// </summary>
        public static readonly string FolderText = @"DCLM_Folder_LABEL";
        public static readonly string Paste_Label = @"CMB_UNDOREDO_PASTE";
        /// <summary>
        /// Here and in PI_Portrait the value is identical to the field name, mixed case included.
        /// </summary>
        public static readonly string PI_Landscape = @"PI_Landscape";
        public static readonly string PI_Portrait = @"PI_Portrait";
        /// <summary>
        /// The recipe texts share the TXT_RECIPE_ stem, and the field name's plural or singular
        /// form carries into the key, e.g. Recipes gives TXT_RECIPE_RECIPES.
        /// </summary>
        public static readonly string RecipeFamilies = @"TXT_RECIPE_FAMILIES";
        public static readonly string RecipeGroups = @"TXT_RECIPE_GROUPS";
        public static readonly string RecipeIngredients = @"TXT_RECIPE_INGREDIENTS";
        public static readonly string Recipes = @"TXT_RECIPE_RECIPES";
        public static readonly string RecipeValue = @"TXT_RECIPE_RECIPEVALUE";
        /// <summary>
        /// This key and SimulateTransferFailed form a pair with the same FAILED_TRANSFER_SIMULATE
        /// stem, told apart only by the MSG_CAP_ and MSG_MSG_ prefixes.
        /// </summary>
        public static readonly string SimulateCaption = @"MSG_CAP_FAILED_TRANSFER_SIMULATE";
        public static readonly string SimulateTransferFailed = @"MSG_MSG_FAILED_TRANSFER_SIMULATE";
        public static readonly string TargetChangeDisplayValue = @"LBL_TARGT_CHANGE";
        /// <summary>
        /// Each Unstack_ value is CMB_UNDOSTACK_ followed by the action in upper case without
        /// separators, e.g. Unstack_DeleteFolders gives CMB_UNDOSTACK_DELETEFOLDERS. Singular and
        /// plural actions such as Folder and Folders are distinct keys.
        /// </summary>
        public static readonly string Unstack_AddFolder = @"CMB_UNDOSTACK_ADDFOLDER";
        public static readonly string Unstack_AddPanel = @"CMB_UNDOSTACK_ADDPANEL";
        public static readonly string Unstack_BringToFront = @"CMB_UNDOSTACK_BRINGTOFRONT";
        public static readonly string Unstack_DeleteContents = @"CMB_UNDOSTACK_DELETECONTENTS";
        public static readonly string Unstack_DeleteFolder = @"CMB_UNDOSTACK_DELETEFOLDER";
        public static readonly string Unstack_DeleteFolders = @"CMB_UNDOSTACK_DELETEFOLDERS";
        public static readonly string Unstack_DeleteObjects = @"CMB_UNDOSTACK_DELETEOBJECTS";
        public static readonly string Unstack_DeletePanel = @"CMB_UNDOSTACK_DELETEPANEL";
        public static readonly string Unstack_DeletePanels = @"CMB_UNDOSTACK_DELETEPANELS";
        public static readonly string Unstack_GroupObjects = @"CMB_UNDOSTACK_GROUPOBJECTS";
        public static readonly string Unstack_MaskObject = @"CMB_UNDOSTACK_MASKOBJECT";
        public static readonly string Unstack_MoveBackward = @"CMB_UNDOSTACK_MOVEBACKWARD";
        public static readonly string Unstack_MoveForward = @"CMB_UNDOSTACK_MOVEFORWARD";
        public static readonly string Unstack_OverwriteContents = @"CMB_UNDOSTACK_OVERWRITECONTENTS";
        public static readonly string Unstack_OverwriteFolder = @"CMB_UNDOSTACK_OVERWRITEFOLDER";
        public static readonly string Unstack_OverwriteFolders = @"CMB_UNDOSTACK_OVERWRITEFOLDERS";
        public static readonly string Unstack_OverwritePanel = @"CMB_UNDOSTACK_OVERWRITEPANEL";
        public static readonly string Unstack_OverwritePanels = @"CMB_UNDOSTACK_OVERWRITEPANELS";
        public static readonly string Unstack_PasteContents = @"CMB_UNDOSTACK_PASTECONTENTS";
        public static readonly string Unstack_PasteFolder = @"CMB_UNDOSTACK_PASTEFOLDER";
        public static readonly string Unstack_PasteFolders = @"CMB_UNDOSTACK_PASTEFOLDERS";
        public static readonly string Unstack_PasteObjects = @"CMB_UNDOSTACK_PASTEOBJECTS";
        public static readonly string Unstack_PastePanel = @"CMB_UNDOSTACK_PASTEPANEL";
        public static readonly string Unstack_PastePanels = @"CMB_UNDOSTACK_PASTEPANELS";
        public static readonly string Unstack_SendToBack = @"CMB_UNDOSTACK_SENDTOBACK";
        public static readonly string Unstack_UngroupObjects = @"CMB_UNDOSTACK_UNGROUPOBJECTS";
        public static readonly string UnstackDuplicate = @"TXT_DUPLICATE";
        /// <summary>
        /// This doesn't follow the Unstack_ rule above: its key is CMB_UNDO_STACK_, with an
        /// underscore between UNDO and STACK, and another between DUPLICATE and OBJECTS.
        /// </summary>
        public static readonly string UnstackDuplicateObjects = @"CMB_UNDO_STACK_DUPLICATE_OBJECTS";
        /// <summary>
        /// The key orders its words as CONVERTER, ITEM, USERDEFINED, so the field name doesn't
        /// carry over directly.
        /// </summary>
        public static readonly string User_DefinedConverter = @"CMB_CONVERTER_ITEM_USERDEFINED";
        public static readonly string VariablesText_Universe = @"TXT_VARIABLES_UNIVERSE";
        public static readonly string VariableText = @"TXT_VARIABLE_VARIABLE";
        public static readonly string Message_Invalid_Path = @"ERROR_MESSAGE_INVALID_PATH";
        /// <summary>
        /// The duplicate keys that follow use three prefixes, TXT_, ERROR_ and WARNING_.
        /// DuplicateVariableCount and ErrorDuplicateVariableCount differ only by TXT_ versus
        /// ERROR_, so they are two separate keys.
        /// </summary>
        public static readonly string DuplicateExistingErrorCaption = @"TXT_DUPLICATE_EXISTING_ERROR_CAPTION";
        public static readonly string DuplicateExistingErrorTitle = @"TXT_DUPLICATE_EXISTING_ERROR_TITLE";
        public static readonly string DuplicateMaxLimitScreen = @"TXT_DUPLICATE_MAX_LIMIT_SCREEN";
        public static readonly string DuplicateMaxLimitVariable = @"TXT_DUPLICATE_MAX_LIMIT_VARIABLE";
        public static readonly string DuplicateObjectSummary = @"TXT_DUPLICATE_SUMMARY";
        public static readonly string DuplicateVariableCount = @"TXT_DUPLICATE_VARIABLE_COUNT";
        /// <summary>
        /// The error and warning field names match their keys word for word, e.g.
        /// ErrorDeviceAddressOutOfRange gives ERROR_DEVICE_ADDRESS_OUT_OF_RANGE.
        /// </summary>
        public static readonly string ErrorDeviceAddressOutOfRange = @"ERROR_DEVICE_ADDRESS_OUT_OF_RANGE";
        public static readonly string ErrorDuplicateChildNotFound = @"ERROR_DUPLICATE_CHILD_NOT_FOUND";
        public static readonly string ErrorDuplicateObjectCount = @"ERROR_DUPLICATE_OBJECT_COUNT";
        public static readonly string ErrorDuplicateSameNextSource = @"ERROR_DUPLICATE_SAME_NEXT_SOURCE";
        public static readonly string ErrorDuplicateVariableCount = @"ERROR_DUPLICATE_VARIABLE_COUNT";
        public static readonly string WarningDuplicateMismatch = @"WARNING_DUPLICATE_MISMATCH";
        public static readonly string WarningDuplicateUndefined = @"WARNING_DUPLICATE_UNDEFINED";
        /// <summary>
        /// This is the last static readonly key before the const groups; its key uses the MSG_
        /// prefix and names a dialog.
        /// </summary>
        public static readonly string PasswordSaveWarning = @"MSG_PASSWORD_DIALOG_WARNING";
        
        // Tool Chest Trigger
        public const string AlarmGroupOperation = @"TBL_ALARMGROUP_OPERATION_TOOLCHEST_LABEL";
        /// <summary>
        /// From here the keys are const, so their text is compiled into each assembly that
        /// references them and changing a value needs those assemblies rebuilt. Const also lets a
        /// key serve as an attribute argument or switch case label, which the static readonly
        /// fields above can't. Tool chest keys take the form TBL_ + name + kind + _TOOLCHEST_LABEL,
        /// where the kind is OPERATION, TRIGGER or VALUE.
        /// </summary>
        public const string AlarmGroupValue = @"TBL_ALARMGROUP_VALUE_TOOLCHEST_LABEL";
        public const string AlarmOccurrenceTrigger = @"TBL_ALARMOCCURRENCE_TRIGGER_TOOLCHEST_LABEL";
        public const string AlarmStatusTrigger = @"TBL_ALARMSTATUS_TRIGGER_TOOLCHEST_LABEL";
        public const string AlarmSummaryOperation = @"TBL_ALARMSUMMARY_OPERATION_TOOLCHEST_LABEL";
        public const string AlarmValue = @"TBL_ALARM_VALUE_TOOLCHEST_LABEL";
        public const string ArrayOperation = @"TBL_ARRAY_OPERATION_TOOLCHEST_LABEL";
        /// <summary>
        /// The value is the field name in upper case with the OPERATION kind, just as for its
        /// neighbours.
        /// </summary>
        public const string TalvizaOperation = @"TBL_TALVIZA_OPERATION_TOOLCHEST_LABEL";
        public const string BeepOperation = @"TBL_BEEP_OPERATION_TOOLCHEST_LABEL";
        public const string BlockTrendOperation = @"TBL_BLOCKTREND_OPERATION_TOOLCHEST_LABEL";
        public const string BoolValueChangeOperation = @"TBL_BOOLVALUECHANGE_OPERATION_TOOLCHEST_LABEL";
        public const string CancelBlinkOperation = @"TBL_CANCELBLINK_OPERATION_TOOLCHEST_LABEL";
        /// <summary>
        /// This key carries EXPRESSION where others carry a kind word, and it drops the Block of
        /// the field name.
        /// </summary>
        public const string CastExpressionBlock = @"TBL_CAST_EXPRESSION_TOOLCHEST_LABEL";
        /// <summary>
        /// Keys don't always repeat the whole field name: this one drops Change.
        /// LaunchControlPanelOperation and ScreenContentStatusTrigger below likewise give
        /// CONTROLPANEL and STATUS.
        /// </summary>
        public const string ChangeDataDisplayOperation = @"TBL_DATADISPLAY_OPERATION_TOOLCHEST_LABEL";
        public const string ChangePictureDisplayOperation = @"TBL_PICTUREDISPLAY_OPERATION_TOOLCHEST_LABEL";
        public const string ChangeSliderOperation = @"TBL_CHANGESLIDER_OPERATION_TOOLCHEST_LABEL";
        public const string ClearOpeLogOperation = @"TBL_CLEAROPELOG_OPERATION_TOOLCHEST_LABEL";
        public const string ColorBlinkOperation = @"TBL_COLORBLINK_OPERATION_TOOLCHEST_LABEL";
        /// <summary>
        /// Condition and flow blocks such as this one, IfDo, IfElse, Constant, Math and Not have no
        /// kind word, just TBL_ + name + _TOOLCHEST_LABEL.
        /// </summary>
        public const string ComparisonCondition = @"TBL_COMPARISON_TOOLCHEST_LABEL";
        public const string ConditionTrigger = @"TBL_CONDITION_TRIGGER_TOOLCHEST_LABEL";
        public const string Constant = @"TBL_CONSTANT_TOOLCHEST_LABEL";
        public const string ContentChangeOperation = @"TBL_CONTENTCHANGE_OPERATION_TOOLCHEST_LABEL";
        public const string ContentIDList = @"TBL_CONTENTID_VALUE_TOOLCHEST_LABEL";
        public const string DataLoggingOperation = @"TBL_DATALOGGING_OPERATION_TOOLCHEST_LABEL";
        public const string DataLoggingValue = @"TBL_DATALOGGING_VALUE_TOOLCHEST_LABEL";
        public const string DebugPrintOperation = @"TBL_DEBUGPRINT_OPERATION_TOOLCHEST_LABEL";
        public const string DelayOperation = @"TBL_DELAY_OPERATION_TOOLCHEST_LABEL";
        public const string ExportAlarmData = @"TBL_EXPORTALARMDATA_OPERATION_TOOLCHEST_LABEL";
        public const string ExportLogDataOperation = @"TBL_EXPORTLOGDATA_OPERATION_TOOLCHEST_LABEL";
        public const string ExportOpeLogOperation = @"TBL_EXPORTOPELOG_OPERATION_TOOLCHEST_LABEL";
        public const string ExternalDeviceOperation = @"TBL_EXTERNALDEVICE_OPERATION_TOOLCHEST_LABEL";
        public const string FileManagement = @"TBL_FILEMANAGEMENT_OPERATION_TOOLCHEST_LABEL";
        public const string GestureTrigger = @"TBL_GESTURE_TRIGGER_TOOLCHEST_LABEL";
        /// <summary>
        /// Gesture keys put a qualifier before GESTURE, e.g. HOVER here and RIGHT for
        /// RightButtonGestureTrigger, which drops Button.
        /// </summary>
        public const string HoverGestureTrigger = @"TBL_HOVER_GESTURE_TRIGGER_TOOLCHEST_LABEL";
        public const string IfDo = @"TBL_IFDO_TOOLCHEST_LABEL";
        public const string IfElse = @"TBL_IFELSE_TOOLCHEST_LABEL";
        public const string InactivityTrigger = @"TBL_INACTIVITY_TRIGGER_TOOLCHEST_LABEL";
        public const string InitializeVariableOperation = @"TBL_INITIALIZEVARIABLE_OPERATION_TOOLCHEST_LABEL";
        public const string InputVariableValueTrigger = @"TBL_INPUTVARIABLE_TRIGGER_TOOLCHEST_LABEL";
        public const string InternalStorage = @"TBL_INTERNALSTORAGE_OPERATION_TOOLCHEST_LABEL";
        public const string KeypadTrigger = @"TBL_KEYPAD_TRIGGER_TOOLCHEST_LABEL";
        public const string LanguageChangeOperation = @"TBL_LANGUAGECHANGE_OPERATION_TOOLCHEST_LABEL";
        public const string LaunchAppOperation = @"TBL_LAUNCHAPP_OPERATION_TOOLCHEST_LABEL";
        public const string LaunchControlPanelOperation = @"TBL_CONTROLPANEL_OPERATION_TOOLCHEST_LABEL";
        public const string LogCustomMessageOperation = @"TBL_LOGCUSTOMMESSAGE_OPERATION_TOOLCHEST_LABEL";
        public const string LogicalCondition = @"TBL_LOGICALCONDITION_TOOLCHEST_LABEL";
        /// <summary>
        /// Both low space triggers share the LOWSPACE stem; the internal one adds INTERNAL before
        /// TRIGGER.
        /// </summary>
        public const string LowSpaceInternalTrigger = @"TBL_LOWSPACE_INTERNAL_TRIGGER_TOOLCHEST_LABEL";
        public const string LowSpaceTrigger = @"TBL_LOWSPACE_TRIGGER_TOOLCHEST_LABEL";
        /// <summary>
        /// Inside this class the name Math now refers to this string, so any code added here must
        /// write System.Math to reach the library type.
        /// </summary>
        public const string Math = @"TBL_MATH_TOOLCHEST_LABEL";
        /// <summary>
        /// Each Math_ key puts the function name before MATH, as TBL_ + name +
        /// _MATH_TOOLCHEST_LABEL, e.g. Math_Atan2 gives TBL_ATAN2_MATH_TOOLCHEST_LABEL and
        /// Math_IEEEremainder gives TBL_IEEEREMAINDER_MATH_TOOLCHEST_LABEL.
        /// </summary>
        public const string Math_Abs = @"TBL_ABS_MATH_TOOLCHEST_LABEL";
        public const string Math_Acos = @"TBL_ACOS_MATH_TOOLCHEST_LABEL";
        public const string Math_Asin = @"TBL_ASIN_MATH_TOOLCHEST_LABEL";
        public const string Math_Atan = @"TBL_ATAN_MATH_TOOLCHEST_LABEL";
        public const string Math_Atan2 = @"TBL_ATAN2_MATH_TOOLCHEST_LABEL";
        public const string Math_Ceil = @"TBL_CEIL_MATH_TOOLCHEST_LABEL";
        public const string Math_Cos = @"TBL_COS_MATH_TOOLCHEST_LABEL";
        public const string Math_E = @"TBL_E_MATH_TOOLCHEST_LABEL";
        public const string Math_Exp = @"TBL_EXP_MATH_TOOLCHEST_LABEL";
        public const string Math_Floor = @"TBL_FLOOR_MATH_TOOLCHEST_LABEL";
        public const string Math_IEEEremainder = @"TBL_IEEEREMAINDER_MATH_TOOLCHEST_LABEL";
        public const string Math_Log = @"TBL_LOG_MATH_TOOLCHEST_LABEL";
        public const string Math_Max = @"TBL_MAX_MATH_TOOLCHEST_LABEL";
        public const string Math_Min = @"TBL_MIN_MATH_TOOLCHEST_LABEL";
        public const string Math_PI = @"TBL_PI_MATH_TOOLCHEST_LABEL";
        public const string Math_Pow = @"TBL_POW_MATH_TOOLCHEST_LABEL";
        public const string Math_Random = @"TBL_RANDOM_MATH_TOOLCHEST_LABEL";
        public const string Math_Rint = @"TBL_RINT_MATH_TOOLCHEST_LABEL";
        public const string Math_Round = @"TBL_ROUND_MATH_TOOLCHEST_LABEL";
        public const string Math_Sin = @"TBL_SIN_MATH_TOOLCHEST_LABEL";
        public const string Math_Sqrt = @"TBL_SQRT_MATH_TOOLCHEST_LABEL";
        public const string Math_Tan = @"TBL_TAN_MATH_TOOLCHEST_LABEL";
        public const string Not = @"TBL_NOT_TOOLCHEST_LABEL";
        public const string OperationLogValue = @"TBL_OPERATIONLOG_VALUE_TOOLCHEST_LABEL";
        public const string OperationResult = @"TBL_OPERATIONRESULT_TOOLCHEST_LABEL";
        public const string PeriodicTrigger = @"TBL_PERIODIC_TRIGGER_TOOLCHEST_LABEL";
        public const string PhysicalKeyTrigger = @"TBL_PHYSICALKEY_TRIGGER_TOOLCHEST_LABEL";
        public const string PhysicalLedOperation = @"TBL_PHYSICALLED_OPERATION_TOOLCHEST_LABEL";
        public const string RecipeControlValue = @"TBL_RECIPECONTROL_VALUE_TOOLCHEST_LABEL";
        public const string RecipeOperation = @"TBL_RECIPE_OPERATION_TOOLCHEST_LABEL";
        public const string RecipeValueBlock = @"TBL_RECIPEVALUE_VALUE_TOOLCHEST_LABEL";
        public const string RightButtonGestureTrigger = @"TBL_RIGHT_GESTURE_TRIGGER_TOOLCHEST_LABEL";
        public const string RTAppOperation = @"TBL_RTAPP_OPERATION_TOOLCHEST_LABEL";
        public const string RTAppTrigger = @"TBL_RTAPP_TRIGGER_TOOLCHEST_LABEL";
        public const string ScheduleDailyTrigger = @"TBL_SCHEDULEDAILY_TRIGGER_TOOLCHEST_LABEL";
        public const string ScheduleHourlyTrigger = @"TBL_SCHEDULEHOURLY_TRIGGER_TOOLCHEST_LABEL";
        public const string ScheduleMonthlyTrigger = @"TBL_SCHEDULEMONTHLY_TRIGGER_TOOLCHEST_LABEL";
        public const string ScheduleWeeklyTrigger = @"TBL_SCHEDULEWEEKLY_TRIGGER_TOOLCHEST_LABEL";
        public const string ScheduleYearlyTrigger = @"TBL_SCHEDULEYEARLY_TRIGGER_TOOLCHEST_LABEL";
        public const string ScreenChangeOperation = @"TBL_SCREENCHANGE_OPERATION_TOOLCHEST_LABEL";
        public const string ScreenContentStatusTrigger = @"TBL_STATUS_TRIGGER_TOOLCHEST_LABEL";
        public const string ScreenIDList = @"TBL_SCREENID_VALUE_TOOLCHEST_LABEL";
        public const string ScreenObjectValue = @"TBL_SCREENOBJECT_VALUE_TOOLCHEST_LABEL";
        public const string SecurityOperation = @"TBL_SECURITY_OPERATION_TOOLCHEST_LABEL";
        /// <summary>
        /// Like the condition blocks, this key has no kind word.
        /// </summary>
        public const string SelfDownload = @"TBL_SELFDOWNLOAD_TOOLCHEST_LABEL";
        public const string StringValueChangeOperation = @"TBL_STRINGVALUECHANGE_OPERATION_TOOLCHEST_LABEL";
        public const string SystemKeypadValue = @"TBL_SYSTEMKEYPAD_VALUE_TOOLCHEST_LABEL";
        public const string TargetValue = @"TBL_TARGET_VALUE_TOOLCHEST_LABEL";
        public const string TrendGraphOperation = @"TBL_TRENDGRAPH_OPERATION_TOOLCHEST_LABEL";
        public const string UserInputTrigger = @"TBL_USERINPUT_TRIGGER_TOOLCHEST_LABEL";
        /// <summary>
        /// This key ends its name with LIST, which falls between the name and the TOOLCHEST part,
        /// where other keys put their kind word.
        /// </summary>
        public const string UserLanguageList = @"TBL_USERLANGUAGE_LIST_TOOLCHEST_LABEL";
        public const string ValueChangeOperation = @"TBL_VALUECHANGE_OPERATION_TOOLCHEST_LABEL";
        public const string ValueChangeTrigger = @"TBL_VALUECHANGE_TRIGGER_TOOLCHEST_LABEL";
        public const string VariableValue = @"TBL_VARIABLE_VALUE_TOOLCHEST_LABEL";
        public const string WebBrowserOperation = @"TBL_WEBBROWSER_OPERATION_TOOLCHEST_LABEL";

        // Alarm Model
        public const string AcknowledgeCount = @"PI_ACKCOUNT";
        /// <summary>
        /// Most alarm column keys start with PI_; Width, plain WIDTH, is the one exception in this
        /// group.
        /// </summary>
        public const string AcknowledgeDate = @"PI_ACK_DATE";
        /// <summary>
        /// The key ends in 1, unlike its partner PI_ACK_DATE, so this name can't be built by
        /// swapping DATE for TIME.
        /// </summary>
        public const string AcknowledgeTime = @"PI_ACK_TIME1";
        /// <summary>
        /// The average keys put TIME first and use ACKED or RTNED, while the date and time keys put
        /// ACK or RTN first; compare PI_ACK_TIME1 and PI_RTN_TIME.
        /// </summary>
        public const string AcknowledgeTimeAverage = @"PI_TIME_ACKED_AVG";
        public const string ActiveDate = @"PI_ACTIVEDATE";
        public const string ActiveTime = @"PI_ACTIVETIME";
        public const string ActiveValue = @"PI_ACTIVEVALUE";
        public const string AlarmCount = @"PI_ALARMCOUNT";
        public const string AlarmMessage = @"PI_ALARMMESSAGE";
        public const string AlarmSeverity = @"PI_ALARMSEVERITY";
        public const string AlarmStatus = @"PI_ALARM_STATUS";
        public const string AlarmType = @"PI_ALARMTYPE";
        /// <summary>
        /// The key shortens the field name to COND.
        /// </summary>
        public const string Condition = @"PI_COND";
        public const string ContentAlignH = @"PI_CONTENT_HALIGN";
        public const string ContentAlignV = @"PI_CONTENT_VALIGN";
        public const string ConverterParameter = @"PI_CONVERTERPARAMETER";
        public const string Date = @"PI_DATE";
        public const string DeadBand = @"PI_DEADBAND";
        public const string ElapsedTime = @"PI_ELAPSEDTIME";
        public const string EquipmentName = @"PI_EQUIPMENTNAME";
        public const string GroupName = @"PI_GROUPNAME";
        public const string Name = @"PI_NAME";
        public const string Pattern = @"PI_PATTERN";
        /// <summary>
        /// The three RegisterTransferNotation fields all map to keys built on RTN, as written in
        /// the values.
        /// </summary>
        public const string RegisterTransferNotationDate = @"PI_RTN_DATE";
        public const string RegisterTransferNotationTime = @"PI_RTN_TIME";
        public const string RegisterTransferNotationTimeAverage = @"PI_TIME_RTNED_AVG";
        public const string TargetVariable = @"PI_TARGETVARIABLE";
        public const string Time = @"PI_TIME";
        public const string Title = @"PI_TITLE";
        public const string TitleAlignH = @"PI_TITLE_HALIGN";
        public const string TitleAlignV = @"PI_TITLE_VALIGN";
        public const string Value = @"PI_VALUE";
        /// <summary>
        /// This key has no PI_ prefix, and neither does Height in the screen design group.
        /// </summary>
        public const string Width = @"WIDTH";

        // File Management
        public const string FileName = @"PI_FILENAME";
        /// <summary>
        /// The file management keys share the PI_ prefix with the alarm columns and follow the
        /// field names, with DateModified split as DATE_MODIFIED.
        /// </summary>
        public const string Size = @"PI_SIZE";
        public const string DateModified = @"PI_DATE_MODIFIED";
        public const string File = @"PI_FILE";

        // Screen Design
        public const string NextScreen = @"PI_DRAWINGMODE_NEXTSCREEN";
        /// <summary>
        /// Both screen keys here and CompatibleMode share the PI_DRAWINGMODE_ stem.
        /// </summary>
        public const string PreviousScreen = @"PI_DRAWINGMODE_PREVIOUSSCREEN";
        public const string CompatibleMode = @"PI_DRAWINGMODE_COMPATIBLEMODE";
        public const string Height = @"HEIGHT";
        /// <summary>
        /// Unlike its const neighbours this is static readonly, so it can't serve as an attribute
        /// argument or case label. Its value repeats the field name exactly.
        /// </summary>
        public static readonly string ERROR_MESSAGE_TARGETSETTING_NOT_SUPPORTED = @"ERROR_MESSAGE_TARGETSETTING_NOT_SUPPORTED";
    }
}
