/*
 * Holds static string fields for undo/redo entries and progress-bar titles in the data-logging
 * module. Each value is identical to its field name. Callers therefore pass the key text itself,
 * not a translated message.
 */
namespace Bellero.Modules.DataLogging.Constants
{
    public class StringConstants
    {
        // Undorodo strings
        public static string TXT_UNDOREDO_ADDGROUP = "TXT_UNDOREDO_ADDGROUP";
        /// <summary>
        /// Paste and remove come as singular and plural pairs, for one item versus several. Add and
        /// assignment-update have only one form.
        /// </summary>
        public static string TXT_UNDOREDO_ADDRECORD = "TXT_UNDOREDO_ADDRECORD";
        public static string TXT_UNDOREDO_PASTERECORD = "TXT_UNDOREDO_PASTERECORD";
        public static string TXT_UNDOREDO_PASTERECORDS = "TXT_UNDOREDO_PASTERECORDS";
        public static string TXT_UNDOREDO_PASTEGROUP = "TXT_UNDOREDO_PASTEGROUP";
        public static string TXT_UNDOREDO_PASTEGROUPS = "TXT_UNDOREDO_PASTEGROUPS";
        public static string TXT_UNDOREDO_REMOVERECORD = "TXT_UNDOREDO_REMOVERECORD";
        public static string TXT_UNDOREDO_REMOVERECORDS = "TXT_UNDOREDO_REMOVERECORDS";
        public static string TXT_UNDOREDO_REMOVEGROUP = "TXT_UNDOREDO_REMOVEGROUP";
        public static string TXT_UNDOREDO_REMOVEGROUPS = "TXT_UNDOREDO_REMOVEGROUPS";
        public static string TXT_UNDOREDO_ASSIGNMENTUPDATED = "TXT_UNDOREDO_ASSIGNMENTUPDATED";

        // ProgressBar Title
        public static string TITLE_PASTE_PGBAR = "TITLE_PASTE_PGBAR";
        /// <summary>
        /// Undo and redo each get their own progress-bar title, separate from the paste title.
        /// </summary>
        public static string TITLE_UNDO_PGBAR = "TITLE_UNDO_PGBAR";
        public static string TITLE_REDO_PGBAR = "TITLE_REDO_PGBAR";
    }
}
