/*
 * Holds the text of each import summary section as plain strings, one newline-separated block per
 * section. VariableImportMessageViewModel overwrites most of them from the import result and reads
 * them back for display, copy and export.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableImportMessageModel
    {
        public string GroupsCreated { get; set; }

        public string GroupsUpdated { get; set; }

        public string InvalidDataTypes { get; set; }

        public string InvalidVariableDataType { get; set; }

        public string InvalidStructure { get; set; }

        public string Others { get; set; }

        public string InvalidName { get; set; }

        public string InvalidWStringVariable { get; set; }

        public string InvalidArrayDimension { get; set; }

        public string InvalidXsyVariable { get; set; }

        public string InvalidUnityProVariable { get; set; }
    }
}
