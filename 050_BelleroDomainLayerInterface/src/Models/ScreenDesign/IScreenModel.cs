/*
 * Combines the screen, property-object, serialization, description and naming contracts with load
 * state and settable load counters. It also holds a TokenNode collection of root operations, and
 * GetNextTokenId hands out token identifiers.
 */
namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.SharedInterfaces.Interfaces;
    using System.Collections.ObjectModel;

    public interface IScreenModel : IScreen, IPropertyObject, IDictionarySerializer, IDescription, INamingService
    {
        bool IsLoaded { get; set; }

        int LoadedOperationsCount { get; set; }

        int LoadedTokenCount { get; set; }

        ObservableCollection<TokenNode> RootOperations { get; set; }

        int GetNextTokenId();

        void ValidateScreenObjectCount();
    }
}
