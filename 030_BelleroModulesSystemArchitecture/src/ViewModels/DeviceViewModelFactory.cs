/*
 * Picks and prepares the view model for a system architecture tab from the item type the user
 * selected. Create resolves a named registration from the injected Unity container and also fills
 * in the shared selected-object view model, which holds the inspector properties, category info,
 * the current selection and an undo callback. For the Drivers case, the first selected model
 * decides the property metadata and whether undo goes through the driver or the equipment path of
 * the devices view model. Any other item type shows the target itself as the only selected object.
 */
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Services.Binding;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System.Windows;

    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.Practices.Unity;

    public class DeviceViewModelFactory : IDeviceViewModelFactory
    {
        private readonly IUnityContainer mContainer;

        private readonly ISelectedObjectViewModel mSelectObject;

        private readonly ITargetService mTargetService;

        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        public DeviceViewModelFactory(
            IUnityContainer container,
            ITargetService targetService,
            ISelectedObjectViewModel selectedObjectViewModel,
            IFactoryAggregator factoryAggregator)
        {
            mContainer = container;
            mTargetService = targetService;
            mSelectObject = selectedObjectViewModel;
            // The metadata factory comes from a container kept as the "IocContainer" resource, not
            // from the injected one. If that resource is missing, the field stays null, and Create
            // then writes null into PresentationProperties and CategoryInfo through the
            // null-conditional calls.
            var containerResource = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            propertyInspectorMetadataFactory =
                containerResource?.Resolve<IPropertyInspectorMetadataFactory>("DevicesPropertyInspectorMetadataFactory");
        }

        /// <summary>
        /// Create for target item
        /// </summary>
        /// <param name="itemType">current item type</param>
        /// <returns>system architecture tab view model</returns>
        public ISystemArchitectureTabViewModel Create(SystemArchitectureItemType itemType)
        {
            ISystemArchitectureTabViewModel retValue = null;
            // Cleared on every call so that an undo callback from an earlier selection is dropped.
            // Only the Drivers branch sets it again, and only when the first selected model is a
            // driver or an equipment.
            mSelectObject.UpdateUndoStack = null;
            switch (itemType)
            {
                case SystemArchitectureItemType.Universe:
                    // Universe uses the same "DevicesViewModel" registration as Drivers but leaves
                    // the selection and inspector data as they are. The "as" cast yields null if
                    // the registered object does not implement the tab interface.
                    retValue = this.mContainer.Resolve<object>("DevicesViewModel") as ISystemArchitectureTabViewModel;
                    break;
                case SystemArchitectureItemType.Drivers:
                    retValue = this.mContainer.Resolve<object>("DevicesViewModel") as ISystemArchitectureTabViewModel;
                    // Only element 0 of the selection feeds the inspector metadata and the undo
                    // routing, so in a multi-selection the other objects are ignored.
                    if (mSelectObject.SelectedObjectModels != null && mSelectObject.SelectedObjectModels.Count > 0)
                    {
                        mSelectObject.PresentationProperties =
                            propertyInspectorMetadataFactory?.GetPresentationProperties(
                                mSelectObject.SelectedObjectModels[0]);
                        mSelectObject.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(
                            mSelectObject.SelectedObjectModels[0]);
                        // The undo routing needs the concrete DevicesViewModel type. If the first
                        // selection is neither IDriver nor IEquipment, UpdateUndoStack stays null
                        // from the reset above.
                        if (retValue is DevicesViewModel devicesViewModel)
                        {
                            if (mSelectObject.SelectedObjectModels[0] is IDriver)
                            {
                                devicesViewModel.SelectedUndoStackType = UndoRedoStackType.Driver;
                                mSelectObject.UpdateUndoStack = devicesViewModel.UpdateUndoStackForDriver;
                            }
                            else if (mSelectObject.SelectedObjectModels[0] is IEquipment)
                            {
                                devicesViewModel.SelectedUndoStackType = UndoRedoStackType.Equipment;
                                mSelectObject.UpdateUndoStack = devicesViewModel.UpdateUndoStackForEquipment;
                            }
                        }
                    }

                    break;
                // Every item type other than Universe and Drivers lands here and shows the
                // target's own properties.
                default:
                    retValue = this.mContainer.Resolve<object>("SystemArchitectureViewViewModel")
                        as ISystemArchitectureTabViewModel;
                    
                    mSelectObject.PresentationProperties =
                        propertyInspectorMetadataFactory?.GetPresentationProperties(mTargetService.Target);
                    mSelectObject.CategoryInfo =
                        propertyInspectorMetadataFactory?.CreateCategorizationMetadata(mTargetService.Target);
                    BindingOperations.Synchronize(mTargetService.Target, mTargetService);
                    // The selection is replaced by a new one-element collection holding the
                    // target, so the selected-object view model treats the target like a single
                    // selected item.
                    mSelectObject.SelectedObjectModels = null; 
                    mSelectObject.SelectedObjectModels = new ObservableCollection<IPropertyObject>(){mTargetService.Target};
                    break;
            }

            return retValue;
        }
    }
}
