/*
 * Opens two modal pickers through the dialog service and returns the symbol path chosen in each.
 * Both methods fetch the Unity container from the IocContainer resource, build a view model, set
 * it as the view's DataContext and show the view. Only when the dialog returns true is the view
 * model's SymbolPath returned; in every other case the result is an empty string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Models.Device;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Variables.Helper;
using Bellero.Modules.Variables.Views;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Unity;
namespace Bellero.Modules.Variables.ViewModels
{
    public class DeviceExplorerViewDialog
    {
        /// <summary>
        /// Assigned on each OpenSystemDeviceExplorer call and passed into the presenter view model;
        /// OpenDeviceSelector does not use it.
        /// </summary>
        private ILocalizationFactory localizationFactory;

        /// <summary>
        /// Returns the symbol path chosen in the explorer, which the presenter view model is built
        /// with so it can offer the equipment list, the current equipment and the selected format.
        /// </summary>
        public string OpenSystemDeviceExplorer(ObservableCollection<IEquipment> equipmentList, IEquipment equipment, string selectedFormat)
        {
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this.localizationFactory = container.Resolve<ILocalizationFactory>();

            DeviceExplorerContentPresenterViewModel deviceExplorerContentPresenterViewModel =
                new DeviceExplorerContentPresenterViewModel (equipmentList, equipment, selectedFormat, this.localizationFactory);

            DeviceExplorerContentPresenter deviceExplorerContentPresenter = new DeviceExplorerContentPresenter { DataContext = deviceExplorerContentPresenterViewModel };

            // A null dialog service gives null, which is not true, so this ends in the
            // empty-string return just like a cancelled dialog.
            if (container.Resolve<IDialogService>()?.ShowDialogWindow(deviceExplorerContentPresenter, deviceExplorerContentPresenterViewModel) == true)
            {
                return deviceExplorerContentPresenterViewModel.SymbolPath;
            }

            return string.Empty;
        }

        public string OpenDeviceSelector(List<string> containerList)
        {
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            // The selector view model gets only the symbol link service; the container list is set
            // on it before the view is built and shown.
            var viewModel = new DeviceSelectorViewModel(container.Resolve<DomainLayer.Interface.Services.SymbolLink.ISymbolLinkService>());
            viewModel.ContainerList = containerList;
            DeviceSelector view = new DeviceSelector {DataContext = viewModel};

            if (container.Resolve<IDialogService>()?.ShowDialogWindow(view, viewModel) == true)
            {
                return viewModel.SymbolPath;
            }

            return string.Empty;
        }
    }
}
