/*
 * Declares a settable pair of an int index and its text.
 */
namespace Bellero.DomainLayer.Interface.Services.Multilanguage
{
    public interface IIndexedText
    {
        int Index { get; set; }

        string Text { get; set; }
    }
}
