/*
 * Source parameter item carrying its extra data as a single string.
 */
namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
    public class NonbindingSourceParameterItem : SourceParameterItem
    {
        public string NonbindingData { get; set; }
    }
}
