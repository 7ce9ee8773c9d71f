/*
 * Contract for a disposable duplicate-wizard view model that exposes its device address, error and
 * dialog view models, and is initialized with a unity container and a dialog view model.
 */
using System;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Variable;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables.ViewModels
{
    public interface IVariableDuplicateWizardViewModel : IDisposable
    {
        IDuplicateDeviceAddressViewModel DuplicateDeviceAddressViewModel { get; }

        IDuplicateErrorInfo DuplicateErrorViewModel { get; }

        VariableDuplicateDialogViewModel VariableDuplicateDialogViewModel { get; }

        void Initialize(IUnityContainer unityContainer, VariableDuplicateDialogViewModel variableDuplicateDialogViewModel);
    }
}
