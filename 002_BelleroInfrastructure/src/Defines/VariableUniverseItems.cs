/*
 * Lists the node kinds of the variable and symbol trees. Near-synonyms such as UDT, Udt and
 * UserDefinedDataType are separate values, not aliases, so a check for one kind misses the others.
 */
namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The kind of an item in the variable universe.
    /// </summary>
    public enum VariableUniverseItems
    {
        UnKnownItems,
        AllVariables,
        Variable,
        VariableFolder,
        Folder,
        VariableTable,
        VariableArrayRoot,
        Array,
        Structure,
        Alias,
        VariableLink,
        UDT,
        Udt,
        UserDefinedDataType,
        UserType,
        UserVariableType,
        AllSymbol,
        AllSymbolsTable,
        Symbol,
        SymbolTable,
        SymbolLink,
        SymbolUniverse,
        SymbolFolderUniverse,
        RootSymbolFolder,
    }
}
