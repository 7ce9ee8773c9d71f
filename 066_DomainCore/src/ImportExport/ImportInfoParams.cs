namespace Domain.Core.ImportExport
{
    /// <summary>How imported objects meet the ones the project already holds.</summary>
    public enum ImportOption
    {
        Import,
        ImportAsNew,
        ImportGroup,
        ImportAllGroups,
        AppendOrUpdate,
        CreateNewOnly,
        Overwrite
    }

    /// <summary>What an import dialog imports: the caller's import option, handed back with the source chosen.</summary>
    public class ImportInfoParams
    {
        public ImportInfoParams(ImportOption importOption)
        {
            ImportOption = importOption;
        }

        public ImportOption ImportOption { get; }
    }
}
