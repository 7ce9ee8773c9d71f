/*
 * Holds an immutable pair of source name and source property, set once in the constructor.
 * CrossReferenceInstanceHelper fills it from an ISourceItem.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.Modules.CrossReference
{
    public class SourceInfo : ISourceInfo
    {
        public SourceInfo(string sourceName, string sourceProperty)
        {
            SourceName = sourceName;
            SourceProperty = sourceProperty;
        }

        public string SourceName
        {
            get;
        }

        public string SourceProperty
        {
            get;
        }
    }
}
