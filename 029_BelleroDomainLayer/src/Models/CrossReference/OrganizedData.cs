/*
 * Groups reference items under one OrganizedDataType; both are set by the constructor, read-only
 * afterwards, and the sequence is stored as passed in.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class OrganizedData
    {
        public IEnumerable<IReferenceItem> Data { get; }

        public OrganizedDataType Type { get; }

        public OrganizedData(OrganizedDataType organizedDataType, IEnumerable<IReferenceItem> referenceItems)
        {
            Type = organizedDataType;
            Data = referenceItems;
        }
    }
}
