/*
 * Replaces sources in organized cross-reference data in three steps (prepare, replace and undo),
 * each given the same item list and replacement source.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IReplaceExecutor
    {
        void ExecutePrepareReplace(IReadOnlyList<OrganizedData> toBeReplacedItemList, SourceParameterItem toBeReplacedWith);
        void ExecuteReplace(IReadOnlyList<OrganizedData> toBeReplacedItemList, SourceParameterItem toBeReplacedWith);
        void ExecuteUndoReplace(IReadOnlyList<OrganizedData> toBeReplacedItemList, SourceParameterItem toBeReplacedWith);
        IProperty GetProperty(IReferenceItem referenceItem);
        /// <summary>
        /// The replacement item is passed by ref, so changes made for this reference item reach the
        /// caller's variable.
        /// </summary>
        void ModifySourceProperty(ref SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem);
    }
}
