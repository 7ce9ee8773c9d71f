namespace SymbolsDisplay
{
    /// <summary>The images of the tree icons (GraphicalResources.TreeIcons), in the order of the image list.</summary>
    public enum SymbolsImageIndex
    {
        Types = 0,
        Symbols,
        TypeGroup,
        TypeGroupSelected,
        SymbolGroup,
        SymbolGroupSelected,
        NamedType,
        Enumeration,
        Array,
        Structure,
        FunctionBlock,
        Symbol,
    }
}
