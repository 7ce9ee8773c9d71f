/*
 * Describes a disposable wizard view model that exposes view models for device address
 * duplication, duplication errors and graphic object duplication. Initialize supplies a Unity
 * container and the graphic object duplication view model.
 */
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Variable;
using System;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.ScreenDesign.ViewModels.Dialogs
{
	public interface IScreenObjectDuplicateWizardViewModel : IDisposable
	{
		IDuplicateDeviceAddressViewModel DuplicateDeviceAddressViewModel { get; }
		IDuplicateErrorInfo DuplicateErrorViewModel { get; }
		GraphicObjectDuplicateViewModel GraphicObjectDuplicateViewModel { get; }
		void Initialize(IUnityContainer unityContainer, GraphicObjectDuplicateViewModel graphicObjectDuplicateViewModel);
	}
}
