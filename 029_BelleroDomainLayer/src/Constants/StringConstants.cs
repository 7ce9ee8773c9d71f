/*
 * Holds fixed text shared across the domain layer: type identifiers, format and regex patterns,
 * setting and property keys, port names and object type names, grouped by region.
 */
namespace Bellero.DomainLayer.Constants
{
    /// <summary>
    /// Defines the data layer's string constants.
    /// </summary>
    public static class StringConstants
    {
        #region Variables
        /// <summary>
        /// Composite format taking a dimension and an element type; for example string.Format with
        /// "3" and "INT" gives "ARRAY[3] OF INT".
        /// </summary>
        public static readonly string ArrayDimensionFormat = "ARRAY[{0}] OF {1}";
        /// <summary>
        /// Anchored at both ends, so the whole text must be an optional leading minus followed by
        /// one or more characters from the class; "1,2" matches, while an empty string or "a" does
        /// not.
        /// </summary>
        public static readonly string ArrayDimensionPattern = @"^-?[0-9+()-:.,]+$";
        public static readonly string ArrayTypeIdentifier = "ARRAY";
        
        /// <summary>
        /// Kept as text rather than a number, so it fits directly into the first placeholder of
        /// ArrayDimensionFormat.
        /// </summary>
        public static readonly string DefaultArrayDimension = "3";
        
        public static readonly string StructListType = "StructList";
        public static readonly string StructType = "Struct";
        public static readonly string Variables = "Variables";
        #endregion

        #region Symbol Library

        /// <summary>
        /// Same text as the app settings key that SymbolBrickManager reads; being const, its value
        /// is copied into calling assemblies at compile time, so changing it needs those rebuilt,
        /// unlike the static readonly fields.
        /// </summary>
        public const string IsSymbolKeyRequired = "IsSymbolKeyRequired";

        #endregion


        public static readonly string AllAlarm = "AllAlarm";
        public static readonly string AllDataLogging = "AllDataLogging";

        #region Logging Groups

        public static readonly string OperationLoggingGroup = "OperationLog";
        #endregion

        #region Languages

        public static readonly string LanguageTables = "LanguageTables";
        public static readonly string LanguageTexts = "LanguageTexts";

        #endregion

        #region UserDefineLimits

        public static readonly string RangeConverter = "RangeConverter";
        #endregion
        public const string DeviceProperties = "DeviceProperties";
        public const string FilePath = "FilePath";

        #region Drivers
        /// <summary>
        /// "COM" is a prefix of Com1 and Com2, and "ADDITIONALPORT" of AdditionalPort1, so only
        /// exact comparisons, not prefix tests, tell these values apart.
        /// </summary>
        public static readonly string SerialPort = @"COM";
        public static readonly string UsbPort = @"USB";
        public static readonly string EthernetPort = @"ETHERNET";
        public static readonly string Com1 = @"COM1";
        public static readonly string Com2 = @"COM2";
        public static readonly string AdditionalPort = @"ADDITIONALPORT";
        public static readonly string AdditionalPort1 = @"ADDITIONALPORT1";
        public const string IsEncrypted = "IsEncrypted";
        public const string Source = "Source";
        public const string VariableId = "VariableId";

        #endregion

        #region Alarm Group
        public static readonly string SystemErrorGroup = "SystemErrorGroup";
        

        #endregion
        public static readonly string IconPathProperty = "IconPath";
        public static readonly string ImagePathProperty = "ImagePath";
        public static readonly string ImageResourceType = "Image";
        public static readonly string Location = "Location";

        #region Screen objects

        public const string Name = "Name";
        public const string Type = "Type";
        public const string Theme = "Theme";
        public const string PanelId = "PanelId";
        public const string ScreenDesignItemType = "ScreenDesignItemType";
        public const string PropertyObjects = "PropertyObjects";
        public const string WebBrowser = "WebBrowser";
        public const string PictureDisplay = "PictureDisplay";
        public const string FileManager = "FileManager";
        public const string GroupObjectType = "GroupObject";
        public const string DataFolderInPC = "DataFolderInPC";
        public const string NameChangedCancelEvent = "NameChangedCancelEvent";

        #endregion
        public static readonly string ShowImageProperty = "ShowImage";
    }
}
