/*
 * Keeps a transfer-type choice list in line with the current target's ports: Ethernet is offered
 * only when some supported port name begins with "Ethernet", ignoring case. Execute acts only on
 * the first impacted property. It swaps that property's items between a two-entry list (UsbCable
 * 1, FileSystem 2) and a three-entry list that adds Ethernet 0, and it moves an Ethernet selection
 * to UsbCable once Ethernet is gone. The helpers tell which list is installed by counting two or
 * three items.
 */
using Bellero.Infrastructure.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Linq;
using Bellero.PropertyInspector.Defines;
using Bellero.DomainLayer.Services.ScreenDesign.Property;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class TransferTypeConditionExecutor : IConditionExecutor
    {
        #region Fields
        /// <summary>
        /// Resolved from the IocContainer resource; it is null if that resource is not a Unity
        /// container.
        /// </summary>
        private readonly ITargetService targetService;

        private List<IEnumValueItem> transferTypesWithEthernet;
        private List<IEnumValueItem> transferTypesWithoutEthernet;
        #endregion

        #region Constructor

        public TransferTypeConditionExecutor()
        {
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            targetService = container?.Resolve<ITargetService>();

            // Each choice keeps its number in both lists, so UsbCable stays 1 and FileSystem stays
            // 2 whichever list is shown.
            transferTypesWithoutEthernet = new List<IEnumValueItem>
                                               {
                                                   new EnumValueItem(1, "UsbCable", "UsbCable"),
                                                   new EnumValueItem(2, "FileSystem", "FileSystem")
                                               };
            transferTypesWithEthernet = new List<IEnumValueItem>
                                            {
                                                new EnumValueItem(0, "Ethernet", "Ethernet"),
                                                new EnumValueItem(1, "UsbCable", "UsbCable"),
                                                new EnumValueItem(2, "FileSystem", "FileSystem")
                                            };
        }

        #endregion

        #region IConditionExecutor Interface
        #region IConditionExecutor Implementation

        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            var supportedPorts = targetService.Target.TargetDeviceInfo.SupportedPorts;

            var supportedPortsArray = supportedPorts as string[] ?? supportedPorts.ToArray();
            // The two-item list is installed only if it is not already in place.
            if (!supportedPortsArray.Any(o => o.StartsWith("Ethernet", System.StringComparison.OrdinalIgnoreCase))
                && !ExistingTransferTypes(conditionImpactedProperties[0]))
            {
                (conditionImpactedProperties[0] as EnumPropertyViewModel)?.UpdateEnumItems(transferTypesWithoutEthernet);
            }
            else if (supportedPortsArray.Any(o => o.StartsWith("Ethernet", System.StringComparison.OrdinalIgnoreCase)))
            {
                var enumPropertyViewModel = conditionImpactedProperties[0] as EnumPropertyViewModel;
                enumPropertyViewModel?.UpdateEnumItems(transferTypesWithEthernet);

                // The target service is told whether Ethernet, value 0 in the three-item list, is
                // currently selected.
                targetService.SetTargetModelForSpecialTargetType(IsEthernetTransferType(enumPropertyViewModel));
            }

            // Example: with ports COM1 and USB and Ethernet selected, if the property then reports
            // two items while Data is still 0, the value is reset to 1 (UsbCable).
            if (ExistingTransferTypes(conditionImpactedProperties[0])
                && (int)((EnumPropertyViewModel)conditionImpactedProperties[0]).Data == 0)
            {
                var enumPropertyViewModel = conditionImpactedProperties[0] as EnumPropertyViewModel;
                if (enumPropertyViewModel != null && enumPropertyViewModel.TargetProperty != null)
                    enumPropertyViewModel.TargetProperty.Value = PropertyHelper.GetPropertyValue(1, enumPropertyViewModel.Type, enumPropertyViewModel.Items);       
            }
        }

        public bool ExistingTransferTypes(IConditionParticipant conditionImpactedProperty)
        {
            var enumPropertyViewModel = conditionImpactedProperty as EnumPropertyViewModel;
            // True only for an enum property holding exactly two items, which is the list without
            // Ethernet.
            return conditionImpactedProperty is EnumPropertyViewModel && enumPropertyViewModel.Items?.Count() == 2;
        }
        #endregion
        #region IConditionExecutor Helper Functions

        private bool IsEthernetTransferType(EnumPropertyViewModel enumPropertyViewModel)
        {
            // True only when the three-item list is in place and Ethernet (0) is selected; any
            // other item count yields false.
            if (enumPropertyViewModel != null && enumPropertyViewModel.Items?.Count() == 3)
            {
                return (int)enumPropertyViewModel.Data == 0;
            }

            return false;
        }
        #endregion
        #endregion
    }
}
