namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>
    /// Key strings used in the local-variable and binding UI of the screen design module. Each
    /// property returns a fixed key that must match an entry in the localization resources. A
    /// renamed key falls back to missing text and raises no compile error. Several keys here are
    /// shared with other dialogs and some names differ from their keys, for example AddVariable
    /// returns ADD_ARRAY and IncrementAddressLabel returns HEADER_BINDING_SOURCE. Look up the key
    /// string itself when tracing a label, not the property name. DeviceAddressColumn keeps the
    /// spelling of its resource key as written, and changing it here alone breaks the lookup.
    /// </summary>
    public static class LocalVariableLocalizationKeys
    {
        /// <summary>
        /// Gets the localization key for Expand_ Binding_Label_LocalVariable Add
        /// </summary>
        public static string ExpandBindingLabelLocalVariableAdd => "EXPD_BINDING_LABEL_LOCAL_VARIABLE_ADD";

        /// <summary>
        /// Gets the localization key for CROSSREFERENCE_SEARCH_TOOLTIP
        /// </summary>
        public static string CrossReferenceSearchTooltip => "CROSSREFERENCE_SEARCH_TOOLTIP";

        /// <summary>
        /// Gets the localization key for LocalVariableWatermark
        /// </summary>
        public static string WatermarkVariables => "WATERMARK_VARIABLES";

        /// <summary>
        /// Gets the localization key for Name
        /// </summary>
        public static string Name => "PI_NAME";

        /// <summary>
        /// Gets the localization key for Data Type
        /// </summary>
        public static string DataType => "PI_DATATYPENAME";

        /// <summary>
        /// Gets the localization key for Dimension
        /// </summary>
        public static string Dimension => "PI_DIMENSION";

        /// <summary>
        /// Gets the localization key for Initial Value
        /// </summary>
        public static string InitialValue => "PI_INITIALVALUE";

        /// <summary>
        /// Gets the localization key for Minimum
        /// </summary>
        public static string Minimum => "PI_MINIMUM";

        /// <summary>
        /// Gets the localization key for Maximum
        /// </summary>
        public static string Maximum => "PI_MAXIMUM";

        /// <summary>
        /// Gets the localization key for Input Range
        /// </summary>
        public static string InputRange => "PI_INPUTRANGE";

        /// <summary>
        /// Gets the localization key for Value
        /// </summary>
        public static string Value => "PI_VALUE";

        /// <summary>
        /// Gets the localization key for Comments
        /// </summary>
        public static string Comments => "PI_COMMENTS";

        /// <summary>
        /// Gets the localization key for Add
        /// </summary>
        public static string ButtonTextAdd => "BTN_LABEL_ADD";

        /// <summary>
        /// Gets the localization key for None
        /// </summary>
        public static string None => "NONE";

        /// <summary>
        /// Gets the localization key for Expand_Binding_Label_Variable_Add
        /// </summary>
        public static string ExpandBindingVariableAdd => "EXPD_BINDING_LABEL_VARIABLE_ADD";

        /// <summary>
        /// Gets the localization key for Screen Or Content Label Property
        /// </summary>
        public static string ScreenOrContentLabelProperty => "TBL_BINDING_LABEL_SCREEN_CONTENT";

        /// <summary>
        /// Gets the localization key for Source Object
        /// </summary>
        public static string BindingLabelSourceObject => "TBL_BINDING_LABEL_SOURCE_OBJECT";

        /// <summary>
        /// Gets the localization key for Source Property
        /// </summary>
        public static string BindingLabelSourceProperty => "TBL_BINDING_LABEL_SOURCE_PROPERTY";

        /// <summary>
        /// Gets the localization key for Number Of Bytes Label
        /// </summary>
        public static string NumberOfBytesLabel => "DCLM_NUMBEROFBYTES_LABEL";

        /// <summary>
        /// Gets the localization key for Array Label
        /// </summary>
        public static string ArrayLabel => "DCLM_ARRAY_LABEL";

        /// <summary>
        /// Gets the localization key for Dimension
        /// </summary>
        public static string DimensionLabel => "DCLM_DIMENSION_LABEL";

        /// <summary>
        /// Gets the localization key for Number Of Element Label
        /// </summary>
        public static string NumberOfElementLabel => "DCLM_NUMBEROFELEMENT_LABEL";

        /// <summary>
        /// Gets the localization key for Button_ExpandAll_Label
        /// </summary>
        public static string ButtonExpandAllLabel => "BTN_EXPANDALL_LABEL";

        /// <summary>
        /// Gets the localization key for Button_CollapseAll_Label
        /// </summary>
        public static string ButtonCollapseAllLabel => "BTN_COLLAPSEALL_LABEL";

        /// <summary>
        /// Gets the localization key for Column_Header_VariableName
        /// </summary>
        public static string ColumnHeaderVariableName => "DTG_COLUMNHEADER_VARNAME";

        /// <summary>
        /// Gets the localization key for Column_Header_SourceType
        /// </summary>
        public static string ColumnHeaderSourceType => "DTG_COLUMNHEADER_SOURCETYPE";

        /// <summary>
        /// Gets the localization key for Column_Header_Value
        /// </summary>
        public static string ColumnHeaderValue => "DTG_COLUMNHEADER_VALUE";

        /// <summary>
        /// Gets the localization key for Column_Header_Increment
        /// </summary>
        public static string ColumnHeaderIncrement => "DTG_COLUMNHEADER_INCREMENT";

        /// <summary>
        /// Gets the localization key for Column_Header_Next_Value
        /// </summary>
        public static string ColumnHeaderNextValue => "DTG_COLUMNHEADER_NEXTVALUE";

        /// <summary>
        /// Gets the localization key for Column_Header_NO_OF_Duplicates
        /// </summary>
        public static string ColumnHeaderNoOfDuplicates => "TEXT_NO_OF_DUPLICATES";

        /// <summary>
        /// Gets the localization key for TitleDuplicate
        /// </summary>
        public static string TitleDuplicate => "TXT_DUPLICATE";

        /// <summary>
        /// Gets the localization key for Button_Text_Next
        /// </summary>
        public static string NextButton => "BTN_LABEL_NEXT";

        /// <summary>
        /// Gets the localization key for Button_Text_Back
        /// </summary>
        public static string BackButton => "BTN_LABEL_BACK";

        /// <summary>
        /// Gets the localization key for Button_Text_Cancel
        /// </summary>
        public static string CancelButton => "BTN_LABEL_CANCEL";

        /// <summary>
        /// Gets the localization key for DuplicateSettingsLabel
        /// </summary>
        public static string DuplicateSettingsLabel => "HEADER_DUPLICATE_SETTINGS";

        /// <summary>
        ///  Gets the localization key for IncrementAddress Label
        /// </summary>
        public static string IncrementAddressLabel => "HEADER_BINDING_SOURCE";

        /// <summary>
        /// Gets the localization key for Errors/Warning label
        /// </summary>
        public static string ErrorWarningLabel => "TXT_ERRORS_WARNING";

        /// <summary>
        /// Gets the localization key for Summary Label
        /// </summary>
        public static string SummaryLabel => "TXT_SUMMARY";

        /// <summary>
        /// Gets the localization key for summary detail label
        /// </summary>
        public static string SummaryDetailLabel => "WIZARD_SUMMARY_INFORMATION";

        /// <summary>
        /// Gets the localization key for Column_Header_Source_DevieAddress
        /// </summary>
        public static string DeviceAddressColumn => "DTG_COLUMNHEADER_SOURCEDEVIEADDRESS";

        /// <summary>
        /// Gets the localization key for Column_Header_Increment
        /// </summary>
        public static string CopyDeviceAddressColumn => "DTG_DEVICE_COLUMNHEADER_INCREMENT";

        /// <summary>
        /// Gets the localization key for ADD_ARRAY
        /// </summary>
        public static string AddVariable => "ADD_ARRAY";

        /// <summary>
        /// Gets the localization key for MSG_ADD_LOCAL_VARIABLE_NOT_ALLOWED_WARNING
        /// </summary>
        public static string AddLocalVariableNotAllowed => "MSG_ADD_LOCAL_VARIABLE_NOT_ALLOWED_WARNING";
    }
}
