/*
 * Holds the string identifiers for screen-design property types as const fields in a static class,
 * so they carry no state and need no instance. C# copies const values into each calling assembly
 * at compile time, so changing a value here has no effect on other assemblies until they are
 * rebuilt against it. No two constants share a value. A few values differ from their member names,
 * so code must compare against the constant itself rather than against nameof of the member.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    ///     This constant hold StringID for property types.
    /// </summary>
    public static class PropertyTypeNames
    {
        #region Public Const Fields

        /// <summary>
        /// Like most members here, the value is the member name spelled exactly; the few members
        /// whose value differs are noted beside them.
        /// </summary>
        public const string AlarmGroup = "AlarmGroup";

        public const string AlarmGroupLabel = "AlarmGroupLabel";

        public const string AlarmSummarySortColumn = "AlarmSummarySortColumn";

        public const string Any = "Any";

        public const string BackupMemoryDataLocation = "BackupMemoryDataLocation";

        public const string BaseAddress = "BaseAddress";

        /// <summary>
        /// Bool, BoolProperty and BoolToEnum are three separate strings; nothing here relates them,
        /// so a test against one never matches another.
        /// </summary>
        public const string Bool = "Bool";

        public const string BoolProperty = "BoolProperty";

        public const string BoolToEnum = "BoolToEnum";

        /// <summary>
        /// Brush, BrushCustom and BrushPatternSelection are separate values, as are the colour
        /// constants that follow.
        /// </summary>
        public const string Brush = "Brush";

        public const string BrushCustom = "BrushCustom";

        public const string BrushPatternSelection = "BrushPatternSelection";

		public const string ClickTrigger = "ClickTrigger";

		public const string Color = "Color";

        public const string ColorCode = "ColorCode";

        public const string ColorControl = "ColorControl";

        public const string ColorID = "ColorID";

        public const string ColorStops = "ColorStops";

        public const string ColorTransparency = "ColorTransparency";

        public const string ColumnsActiveSelector = "ColumnsActiveSelector";

        public const string ColumnsHistoricalSelector = "ColumnsHistoricalSelector";

        public const string ColumnsSelector = "ColumnsSelector";

        public const string ColumnWidth = "ColumnWidth";

        public const string ContentIdList = "ContentIdList";

        public const string ConverterRangeEnum = "ConverterRangeEnum";

        public const string CornerStyle = "CornerStyle";

        public const string Criteria = "Criteria";

        public const string CurrentNavigationID = "CurrentNavigationID";

        public const string CustomEnum = "CustomEnum";

        public const string DataFolderBrowser = "DataFolderBrowser";

        public const string DataSourceIntToEnum = "DataSourceIntToEnum";

        /// <summary>
        /// Date, DateAndTime, DateTime, Time and TimeOfDay are five different values, and
        /// DateTimeFormat and TimeFormat are separate again; none is an alias of another.
        /// </summary>
        public const string Date = "Date";

        public const string DateAndTime = "DateAndTime";

        public const string DateTime = "DateTime";

        public const string DateTimeFormat = "DateTimeFormat";

        /// <summary>
        /// The value is "Commnets", not "DetailsLiteral": nameof(DetailsLiteral) yields the member
        /// name, which does not equal this constant, so comparisons must use the constant.
        /// </summary>
        public const string DetailsLiteral = "Commnets";

        public const string DisplayType = "DisplayType";

        public const string Double = "Double";

        public const string DoubleCurrentValue = "DoubleCurrentValue";

        public const string EndArrowStyle = "EndArrowStyle";

        public const string Enum = "Enum";

        public const string ExportImportDataLocation = "ExportImportDataLocation";

        public const string Expression = "Expression";

        public const string ExpressionEditorBrowser = "ExpressionEditorBrowser";

        public const string FileBrowse = "FileBrowse";

        public const string FileManagerSortColumn = "FileManagerSortColumn";

        public const string Float = "Float";

        public const string FolderBrowser = "FolderBrowser";

        public const string Font = "Font";

        public const string FontAttributes = "FontAttributes";

        public const string FontAttributeStruct = "FontAttributeStruct";

        public const string FontType = "FontType";

        public const string FontVertical = "FontVertical";

        public const string GroupId = "GroupId";

        public const string Hex = "Hex";

        public const string HVCenter = "HVCenter";

        public const string IconPath = "IconPath";

        /// <summary>
        /// Image, ImagePath and IconPath are separate values; a check for Image does not cover
        /// either path type.
        /// </summary>
        public const string Image = "Image";

        public const string ImagePath = "ImagePath";

        public const string IngredientColumnSelection = "IngredientColumnSelection";

        public const string IngredientVariablePropertyString = "IngredientVariablePropertyString";

        public const string InitialScreenID = "InitialScreenID";

        /// <summary>
        /// Int and Integer hold different strings, as do IntProperty, IntToEnum and ValidatedInt,
        /// so a type string of "Integer" does not match Int.
        /// </summary>
        public const string Int = "Int";

        public const string Integer = "Integer";

        public const string InternalDataLocation = "InternalDataLocation";

        public const string IntProperty = "IntProperty";

        public const string IntToEnum = "IntToEnum";

        public const string IntToEnumColorSet = "IntToEnumColorSet";

        /// <summary>
        /// Stored value is "IPAddressString"; nameof(IPAddress) returns "IPAddress", which matches
        /// no constant in this class.
        /// </summary>
        public const string IPAddress = "IPAddressString";

        public const string LanguageIdEnum = "LanguageIdEnum";

        public const string LanguageText = "LanguageText";

        public const string List = "List";

        public const string LocalStorageDataLocation = "LocalStorageDataLocation";

        public const string LoggingGroupEnum = "LoggingGroupEnum";

        /// <summary>
        /// Long and ULong are distinct strings; the same holds for Float and Double.
        /// </summary>
        public const string Long = "Long";

        public const string MomentaryBitDelay = "MomentaryBitDelay";

        public const string MultilineText = "MultilineText";

        public const string NoOfCertificationList = "NoOfCertificationList";

        public const string NumericTextBlock = "NumericTextBlock";

        public const string ObjectHorizontalAlignment = "ObjectHorizontalAlignment";

        public const string ObjectVerticalAlignment = "ObjectVerticalAlignment";

        public const string Oct = "Oct";

        public const string OperationLog = "OperationLog";

        public const string OverwriteInputRange = "OverwriteInputRange";

        public const string PanelId = "PanelId";

        public const string Password = "Password";

        public const string PenPatternSelection = "PenPatternSelection";

        public const string PictureDisplayProperty = "PictureDisplayProperty";

        public const string PipePoints = "PipePoints";

        public const string Points = "Points";

        /// <summary>
        /// Range, RangeConvertor, ConverterRangeEnum and OverwriteInputRange each have their own
        /// value; none is derived from another.
        /// </summary>
        public const string Range = "Range";

        public const string RangeConvertor = "RangeConvertor";

        public const string ReadOnlyStringTemplate = "ReadOnlyStringTemplate";

        public const string RecipeID = "RecipeID";

        public const string Resource = "Resource";

        public const string ResourceType = "ResourceType";

        public const string RotateSelection = "RotateSelection";

        public const string RowColor = "RowColor";

        public const string SecurityLevel = "SecurityLevel";

        /// <summary>
        /// The value ends in an extra "s": "ShadowPresets" belongs to this member, while the string
        /// "ShadowPreset" belongs to ShadowPresetStruct.
        /// </summary>
        public const string ShadowPreset = "ShadowPresets";

        /// <summary>
        /// Holds "ShadowPreset", the name of the member above, so nameof(ShadowPreset) returns this
        /// constant's value rather than ShadowPreset's; for example, a stored "ShadowPreset"
        /// compared against ShadowPreset fails, but against ShadowPresetStruct it succeeds.
        /// </summary>
        public const string ShadowPresetStruct = "ShadowPreset";

        public const string Source = "Source";

        public const string StartArrowStyle = "StartArrowStyle";

        public const string States = "States";

        public const string StorageCollection = "StorageCollection";

        public const string StorageTypeToEnum = "StorageTypeToEnum";

        /// <summary>
        /// String, StringList, StringProperty and StringToEnum are four separate values, and
        /// VariableString and ReadOnlyStringTemplate are separate again.
        /// </summary>
        public const string String = "String";

        public const string StringList = "StringList";

        public const string StringProperty = "StringProperty";

        public const string StringToEnum = "StringToEnum";

        public const string StrokeCap = "StrokeCap";

        public const string Struct = "Struct";

        public const string StructList = "StructList";

        public const string TargetInfo = "TargetInfo";

        public const string TargetToDataLocation = "TargetToDataLocation";

        public const string TextHorizontalAlignment = "TextHorizontalAlignment";

        public const string TextVerticalAlignment = "TextVerticalAlignment";

        public const string Time = "Time";

        public const string TimeFormat = "TimeFormat";

        public const string TimeOfDay = "TimeOfDay";

        public const string Transparency = "Transparency";

        public const string TrendGraphChannel = "TrendGraphChannel";

        public const string TrendGraphDivideModeChannel = "TrendGraphDivideModeChannel";

        public const string TrendGraphMark = "TrendGraphMark";

        public const string ULong = "ULong";

        public const string ValidatedInt = "ValidatedInt";

        public const string VariableAddress = "VariableAddress";

        /// <summary>
        /// Value is "VariableDataTypeList", not the member name, so nameof(VariableDataType) and
        /// this constant differ.
        /// </summary>
        public const string VariableDataType = "VariableDataTypeList";

        public const string VariableDimension = "VariableDimension";

        public const string VariablePropertyString = "VariablePropertyString";

        public const string VariableString = "VariableString";

        public const string VariableTextBox = "VariableTextBox";

        public const string VariableTypeElementType = "VariableTypeElementType";

        public const string WebBrowser = "WebBrowser";

        /// <summary>
        /// Declared after the alphabetical run, which has no effect on its value; it holds a string
        /// distinct from Password.
        /// </summary>
        public const string EnablePassword = "EnablePassword";
        #endregion
    }
}
