/*
 * Pairs a section index with an element identifier of any type, both fixed at construction; the
 * identifier may be null.
 */
namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class CurrentElementInfo
    {
        public CurrentElementInfo(int sectionIndex, object elementId)
        {
            SectionIndex = sectionIndex;
            ElementId = elementId;
        }
        public int SectionIndex { get; }
        public object ElementId { get; }
    }
}
