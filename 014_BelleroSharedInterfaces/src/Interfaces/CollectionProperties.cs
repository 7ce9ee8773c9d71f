namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Names used in a binding's data dictionary: the "Binding" type of the node, the "Target" binding type
    /// of a binding to a target, and the key that tells a recipe binding's kind.
    /// </summary>
    public enum CollectionProperties
    {
        Binding,
        Target,
        RecipeBindingIdentifier
    }
}
