namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Suggests a name, free in its scope, for an object that is copied or created.
    /// </summary>
    public interface INamingService
    {
        string GetSuggestedName(string suggestedName, CopyModelType copyModelType);

        bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null);
    }
}
