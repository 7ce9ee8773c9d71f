/*
 * Pairs a target id with a target scope as two public mutable fields.
 */
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
    public class ScopeParameterItem
    {
        public int TargetId;
        public TargetScope TargetScope;
    }
}
