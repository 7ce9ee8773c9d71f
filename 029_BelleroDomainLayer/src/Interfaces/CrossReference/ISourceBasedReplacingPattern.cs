/*
 * Replaces one source across a fixed list of reference items, which the factory receives together
 * with the replacement. The pattern then runs prepare, replace and undo steps, and each step is
 * given the replacement source again.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface ISourceBasedReplacingPattern
    {
        void ExecutePrepareReplace(SourceParameterItem toBeReplacedWith);

        void ExecuteReplace(SourceParameterItem toBeReplacedWith);

        void ExecuteUndoReplace(SourceParameterItem toBeReplacedWith);
    }

    public interface ISourceBasedReplacingPatternFactory
    {
        ISourceBasedReplacingPattern GetSourceBasedReplacingPattern(IReadOnlyList<IReferenceItem> toBeReplacedItemList, SourceParameterItem toBeReplacedWith);
    }
}
