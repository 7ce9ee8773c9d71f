namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.SharedInterfaces.Interfaces;

    using System.Collections.Generic;

    /// <summary>
    /// Context handed to code that creates a token: the screen, access to targets, and the current
    /// selection.
    /// </summary>
    public interface ITokenCreateInformation
    {
        /// <summary>Gets the current screen.</summary>
        IScreenModel CurrentScreen { get; }

        /// <summary>Gets the target service, which has all method to access random target.</summary>
        ITargetService ExternalAccessor { get; }

        /// <summary>Gets the selected objects.</summary>
        IList<IPropertyObject> SelectedObjects { get; }
    }
}
