/*
 * Gives the current language as a string.
 */
namespace Bellero.DomainLayer.Interfaces
{
    internal interface IResourceManager
    {
        string GetCurrentLanguage();
    }
}
