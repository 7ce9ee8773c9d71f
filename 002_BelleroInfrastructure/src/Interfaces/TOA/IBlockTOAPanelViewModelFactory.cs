/*
 * A factory whose single method produces an IBlockToaPanelViewModel for a given IScreenModel.
 */
#region Using Directives

using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Infrastructure.Defines;

#endregion

namespace Bellero.Infrastructure.Interfaces.TOA
{
    public interface IBlockTOAPanelViewModelFactory
    {
        #region Methods

        IBlockToaPanelViewModel GetViewModel(IScreenModel screen);

        #endregion
    }
}
