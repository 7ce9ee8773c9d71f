/*
 * Passes an equipment's IEC address change on to the target service's variable service, which it
 * resolves lazily from the domain service locator.
 */
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interfaces.Device;

namespace Bellero.DomainLayer.Services.Device
{
	internal sealed class DriverServiceModelHandler : IDriverServiceModelHandler
	{
		private ITargetService targetService;

		private ITargetService TargetService
		{
			get
			{
				// Queries the locator only while the field is null and caches what it returns, so
				// a null result is looked up again next time.
				ITargetService service = targetService ?? DomainServiceLocator.Default.Resolve<ITargetService>();
				return targetService = service;
			}
		}

		public void HandleIecAddressChange(IEquipment equipment)
		{
			if (equipment != null)
			{
				TargetService?.VariableService?.UpdateAddressOnPropertyChanged(equipment);
			}
		}
	}
}
