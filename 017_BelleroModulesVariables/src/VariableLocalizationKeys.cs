/*
 * Static catalogue of the string keys used to fetch localized labels, tooltips, column headers and
 * button texts for the variable screens. Each property is expression-bodied, so every read returns
 * the same literal and nothing is cached or changeable at runtime. Keys are plain identifiers, not
 * display text, and must match entries in whichever resource file the caller looks them up in.
 */
namespace Bellero.Modules.Variables
{
    public static class VariableLocalizationKeys
    {
        /// <summary>
        /// The "DCLM_" keys here and for ScanRate share one prefix; keep new entries of that group
        /// on the same prefix so they sit together in the resource file.
        /// </summary>
        public static string NumberOfBytesLabel => "DCLM_NUMBEROFBYTES_LABEL";
        public static string ArrayLabel => "DCLM_ARRAY_LABEL";
        public static string DimensionLabel => "DCLM_DIMENSION_LABEL";
        public static string NumberOfElementLabel => "DCLM_NUMBEROFELEMENT_LABEL";
        /// <summary>
        /// Button keys do not share one pattern: these use "BTN_..._LABEL", while NextButton,
        /// BackButton and CancelButton below use "BTN_LABEL_...".
        /// </summary>
        public static string ButtonExpandAllLabel => "BTN_EXPANDALL_LABEL";
        public static string ButtonCollapseAllLabel => "BTN_COLLAPSEALL_LABEL";
        /// <summary>
        /// Data grid column header keys share the "DTG_COLUMNHEADER_" prefix, except
        /// ColumnHeaderNoOfDuplicates, whose key starts with "TEXT_".
        /// </summary>
        public static string ColumnHeaderVariableName => "DTG_COLUMNHEADER_VARNAME";
        public static string ColumnHeaderSourceType => "DTG_COLUMNHEADER_SOURCETYPE";
        public static string ColumnHeaderValue => "DTG_COLUMNHEADER_VALUE";
        public static string ColumnHeaderIncrement => "DTG_COLUMNHEADER_INCREMENT";
        public static string ColumnHeaderNextValue => "DTG_COLUMNHEADER_NEXTVALUE";
        public static string ColumnHeaderNoOfDuplicates => "TEXT_NO_OF_DUPLICATES";
        public static string TitleDuplicate => "TXT_DUPLICATE";
        /// <summary>
        /// Wizard navigation and summary keys; CancelButton ("BTN_LABEL_CANCEL") is a different key
        /// from ButtonCancel ("BTN_CANCEL_LABEL") further down, so changing one does not change the
        /// other.
        /// </summary>
        public static string NextButton => "BTN_LABEL_NEXT";
        public static string BackButton => "BTN_LABEL_BACK";
        public static string CancelButton => "BTN_LABEL_CANCEL";
        public static string DuplicateSettingsLabel => "HEADER_DUPLICATE_SETTINGS";
        /// <summary>
        /// Property name and key differ here: IncrementAddressLabel resolves to
        /// "HEADER_BINDING_SOURCE", so search by the literal when tracing where it appears.
        /// </summary>
        public static string IncrementAddressLabel => "HEADER_BINDING_SOURCE";
        public static string ErrorWarningLabel => "TXT_ERRORS_WARNING";
        public static string SummaryLabel => "TXT_SUMMARY";
        public static string SummaryDetailLabel => "WIZARD_SUMMARY_INFORMATION";
        public static string WatermarkVariables => "TXT_VARIABLES_UNIVERSE";
        public static string ImportLabel => "TBL_IMPORT_LABEL";
        public static string ExportLabel => "TBL_EXPORT_LABEL";
        public static string AddFolderLabel => "BTN_ADDFOLDER_LABEL";
        public static string AddFolderToolTip => "BTN_ADDFOLDER_TOOLTIP";
        /// <summary>
        /// Keys in this block carry no prefix; Structure maps to "ADD_STRUCTURE" and AddVariable
        /// maps to "ADD_ARRAY", not to a variable-named key.
        /// </summary>
        public static string Arrays => "ARRAYS";
        public static string Structure => "ADD_STRUCTURE";
        public static string AddStructureElement => "ADD_STRUCTURE_ELEMENT";
        public static string AddVariable => "ADD_ARRAY";
        public static string Structures => "STRUCTURES";
        public static string ScanRate => "DCLM_SCAN_RATE_LABEL";
        public static string SymbolLink => "SYMBOL_LINK";
        public static string UserUdtTypes => "USER_UDT_TYPES";
        public static string ExportDetails => "EXPORT_DETAILS";
        /// <summary>
        /// The update and add tooltip keys for symbol links follow the "BTN_..._TOOLTIP" form used
        /// by AddFolderToolTip.
        /// </summary>
        public static string SymbolUpdateToolTip => "BTN_UPDATEFOLDER_TOOLTIP";
        public static string SymbolAddToolTip => "BTN_ADD_SYMBOL_LINK_TOOLTIP";
        public static string CrossReferenceSearchTooltip => "CROSSREFERENCE_SEARCH_TOOLTIP";
        /// <summary>
        /// The "PI_" keys name individual properties of a variable; DataType resolves to
        /// "PI_DATATYPENAME", not "PI_DATATYPE".
        /// </summary>
        public static string Name => "PI_NAME";
        public static string DataType => "PI_DATATYPENAME";
        public static string AlarmType => "PI_ALARMTYPE";
        public static string Source => "PI_SOURCE";
        public static string Type => "PI_TYPE";
        public static string Dimension => "PI_DIMENSION";
        public static string InitialValue => "PI_INITIALVALUE";
        public static string Minimum => "PI_MINIMUM";
        public static string Maximum => "PI_MAXIMUM";
        public static string InputRange => "PI_INPUTRANGE";
        public static string Value => "PI_VALUE";
        public static string Comments => "PI_COMMENTS";
        public static string Retentive => "PI_RETENTIVE";
        public static string DataSharing => "PI_DATASHARING";
        /// <summary>
        /// ButtonTextAdd and None sit between property keys but are general texts;
        /// ExpandBindingVariableAdd has its own "EXPD_" prefix.
        /// </summary>
        public static string ButtonTextAdd => "BTN_LABEL_ADD";
        public static string None => "NONE";
        public static string ExpandBindingVariableAdd => "EXPD_BINDING_LABEL_VARIABLE_ADD";
        public static string DeviceAddress => "PI_DEVICEADDRESS";
        public static string NoOfBytes => "PI_NO_OF_BYTES";
        public static string NoOfWords => "PI_NO_OF_WORDS";

        /// <summary>
        /// Keys for the paste dialog: the warning message, the two paste choices, cancel and the
        /// action prompt.
        /// </summary>
        public static string Ok => "BTN_OK_LABEL";
        public static string CopyPasteBindingsWarning => "COPY_PASTE_BINDINGS_WARNING_MESSAGE";
        public static string ButtonPaste => "BTN_PASTE_LABEL";
        public static string ButtonPasteWithBindings => "BTN_PASTE_WITH_BINDINGS_LABEL";
        public static string ButtonCancel => "BTN_CANCEL_LABEL";
        public static string TextSelectAction => "TEXT_SELECT_ACTION";
    }
}
