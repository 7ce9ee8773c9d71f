// Stand-in for the COM type library SYMBOLSHARINGSERVICELib of the maker's symbol sharing service
// (another tool, not rebuilt here). Only what the designer's start names: the symbol data reader
// that App registers with the domain services. The designer calls no member of it.
namespace SYMBOLSHARINGSERVICELib
{
    /// <summary>The reader of the symbol sharing service's symbol data.</summary>
    public interface ISymbolDataReader
    {
    }

    /// <summary>The service's symbol data reader class.</summary>
    public class SymbolDataReader : ISymbolDataReader
    {
    }
}
