/*
 * Searches a tree of script token nodes, given as an observable collection of root operations, for
 * one source within the given scopes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IScriptSourceFinder
    {
        void Find(ObservableCollection<TokenNode> rootOperations, SourceParameterItem sourceParameterItem, IEnumerable<IScopeItem> scopeItems);
    }
}
