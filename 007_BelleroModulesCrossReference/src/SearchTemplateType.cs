namespace Bellero.Modules.CrossReference
{
    /// <summary>The search bar the cross-reference view shows: a binding's name, a security-level condition, or a direct text.</summary>
    public enum SearchTemplateType
    {
        GeneralBinding,
        SecurityLevel,
        DirectText
    }
}
