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

        /// <summary>An import of objects of <paramref name="objectType"/>.</summary>
        public ImportInfoParams(ImportOption importOption, Common.ObjectType objectType)
            : this(importOption)
        {
            ObjectType = objectType;
        }

        /// <summary>The type of the objects imported.</summary>
        public Common.ObjectType ObjectType { get; }
    }
}
