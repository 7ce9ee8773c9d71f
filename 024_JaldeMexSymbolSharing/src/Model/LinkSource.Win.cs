using System;

namespace JaldeMex.SymbolSharing
{
    public partial interface ISymbolsLink
    {
        /// <summary>The source the link reads: its connection's identifier (a file, a project).</summary>
        string Source { get; }
        /// <summary>The part of the source the symbols come from, when the source holds several.</summary>
        SymbolsContainerIdentifier SourceSymbolContainer { get; }
        event LinkEventHandler OnLastUpdateDateChanged;
        event LinkEventHandler OnSourceChanged;
    }

    public partial class SymbolsLink
    {
        private DateTime _LastUpdateDate;

        public event LinkEventHandler OnLastUpdateDateChanged;
        public event LinkEventHandler OnSourceChanged;

        public string Source => _Connection != null ? _Connection.IdentifierName ?? string.Empty : string.Empty;

        public SymbolsContainerIdentifier SourceSymbolContainer => _Module?.SourceSymbolContainer;
    }

    public partial class SymbolsContainerIdentifier
    {
        public override string ToString() => string.IsNullOrEmpty(Path) ? Name ?? string.Empty : Path;
    }

    public partial class DataTypeList
    {
        public DataTypeListItem GetByName(string Name) => FindByName(Name);
    }
}
