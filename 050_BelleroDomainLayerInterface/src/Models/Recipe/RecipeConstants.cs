/*
 * Holds shared recipe-handling values in public static fields that are not readonly, so any code
 * can reassign them: a default control id and name, key prefixes for export, import and error
 * messages, the group and family keys, and complete error-message keys.
 */
namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    public static class RecipeConstants
    {
        public static int RecipeControlDefaultId = 1;
        public static string RecipeControlName = "RecipeControl1";
        public static string string_Export = "EXPORT_";
        public static string string_Import = "IMPORT_";
        public static string string_Error_message = "ERROR_MESSAGE_";
        public static string string_Group = "GROUP";
        public static string string_Family = "FAMILY";

        /// <summary>
        /// Each of these message keys starts with the same text as string_Error_message, followed
        /// by an upper-case suffix naming the failure.
        /// </summary>
        public static string Message_File_IOError = "ERROR_MESSAGE_FILE_IOERROR";
        public static string Message_UnSuccess_Import = "ERROR_MESSAGE_UNSUCCESS_IMPORT";
        public static string Message_UnSuccess_Export = "ERROR_MESSAGE_UNSUCCESS_EXPORT";
        public static string Message_Invalid_Path = "ERROR_MESSAGE_INVALID_PATH";
    }
}
