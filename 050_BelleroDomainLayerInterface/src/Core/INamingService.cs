namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Suggests a name, free in its scope, for an object that is copied or created.
    /// </summary>
    public interface INamingService
    {
        string GetSuggestedName(string suggestedName, CopyModelType copyModelType);
    }
}
