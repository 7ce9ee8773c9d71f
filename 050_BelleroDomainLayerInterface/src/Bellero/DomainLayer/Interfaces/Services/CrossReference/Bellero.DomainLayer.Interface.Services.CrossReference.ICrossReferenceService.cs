/*
 * Contract for a query provider that searches references across scopes and replaces them. Prepare,
 * replace and undo are separate operations that take the same item list and replacement parameter.
 * A running search can be cancelled, and an intellisense flag is exposed.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.Services.CrossReference
{
	public interface ICrossReferenceService : Bellero.DomainLayer.Interface.Services.IQueryProvider
	{
		bool EnableIntellisense { get; set; }

		void CancelSearch();

		void PrepareReplace(IReadOnlyList<IReferenceItem> toBeReplacedItemList, SourceParameterItem toReplaceWith);

		void Replace(IReadOnlyList<IReferenceItem> toBeReplacedItemList, SourceParameterItem toReplaceWith);

		void Search(IEnumerable<ScopeParameterItem> scopeParameterItemList, SourceParameterItem sourceParameterItem);

		void SetGraphicalSelectorData(ScreenDesignItemType screen, int screenId);

		void UndoReplace(IReadOnlyList<IReferenceItem> toBeReplacedItemList, SourceParameterItem toReplaceWith);
	}
}
