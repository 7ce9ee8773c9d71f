/*
 * Holds a name, its new name and a nullable paste flag whose null default differs from false.
 */
namespace Bellero.DomainLayer.Interface.Helpers
{
    public class UdtPasteInfo
    {
        public string Name;

        public string NewName;

        public bool? CanPaste;
    }
}
