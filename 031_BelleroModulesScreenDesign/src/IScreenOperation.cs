using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;
using BRASANO.MiviTia.Interfaces;

namespace Bellero.Modules.ScreenDesign
{
    /// <summary>
    /// What the screen's edit executors and undoable commands reach through the open screen:
    /// its command groups, its factories and the screen information of its selection.
    /// </summary>
    public interface IScreenOperation
    {
        ICommandGroupAggregator CommandGroup { get; }

        IFactoryAggregator FactoryAggregator { get; }

        ISelectScreenInformation ScreenInformation { get; }
    }
}
