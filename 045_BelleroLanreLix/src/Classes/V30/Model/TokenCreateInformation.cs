/*
 * Property bag that carries the current screen, the target service and the selected objects, typed
 * as ITokenCreateInformation for token creation.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.Model
{
    internal class TokenCreateInformation : ITokenCreateInformation
    {
        public IScreenModel CurrentScreen { get; set; }

        public ITargetService ExternalAccessor { get; set; }

        public IList<IPropertyObject> SelectedObjects { get; set; }
    }
}
