/*
 * Holds the fixed string keys this module uses for column headers, button labels and tooltips.
 * AddLoggingGroupLabel is also passed as a key to GetLocalizedText, where it serves as the
 * singular description of logging-group undo commands.
 */
namespace Bellero.Modules.DataLogging.Helpers;

internal static class Constants
{

    #region Column header Keys
    public static string AddLoggingGroupLabel => "BTN_ADD_LABEL";

    public static string AddLoggingGroupTooltip => "ADD_LOGGING_GROUP_TOOLTIP";

    public static string GroupNameColumnHeader => "TXT_LOGGINGGROUP_NAME";

    public static string VariableNameColumnHeader => "TXT_VARIABLE_NAME";

    public static string CommentColumnHeader => "TXT_VARIABLE_COMMENT";

    public static string SourceColumnHeader => "TXT_VARIABLE_SOURCE";

    public static string DeviceAddressColumnHeader => "TXT_VARIABLE_DEVICE_ADDRESS";
    #endregion

    /// <summary>
    /// Keys outside the column-header region are labels for the add-record, import and export
    /// actions.
    /// </summary>
    public static string AddLoggingRecordLabel => "BTN_ADDASSIGNMENT_LABEL";

    public static string ImportLabel => "TBL_IMPORT_LABEL";

    public static string ExportLabel => "TBL_EXPORT_LABEL";
}
