/*
 * Base source parameter item holding only a public SourceType field.
 */
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
    public class SourceParameterItem
    {
        public SourceType SourceType;
    }
}
