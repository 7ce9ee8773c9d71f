/*
 * Applies the operation-log storage condition to dependent properties in the property inspector. A
 * PropertyViewModel determiner supplies a bool that enables or disables the inputs directly. An
 * EnumPropertyViewModel determiner enables the inputs only when its selected value equals the
 * value of the item labelled "USBStorage". In that case it also picks a storage path: the USB path
 * when the USB item is selected, otherwise the SD card path. Each impacted property then gets the
 * enabled flag, and string-valued properties receive the chosen path. A determiner of any other
 * type disables every impacted property and changes no values.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.PropertyInspector.ViewModels;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

    public class OperationLogConditionExecutor : IConditionExecutor
    {
        private const string UsbLable = "USBStorage";
        private const string SdcardPath = "C:\\SDCard";
        private const string UsbPath = "C:\\USBStorage";

        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            object changedData = null;
            // Inputs stay disabled unless a determiner branch sets the flag.
            var isPropertyInputEnabled = false;
            
            if (conditionDeterminer is PropertyViewModel targetArea)
            {
                // The cast assumes the determiner's Data is a boxed bool.
                isPropertyInputEnabled = (bool)targetArea.Data;
            }
            else if (conditionDeterminer is EnumPropertyViewModel decimalPoints)
            {
                var actualValue = decimalPoints.Data;
                // This finds the value of the enum item whose display text is "USBStorage". If no
                // item has that label, FirstOrDefault returns the default value, which then
                // decides the comparison.
                var mipType = decimalPoints.Items.Where(enumItem => enumItem.DisplayText == UsbLable).Select(enumItem => enumItem.Value).FirstOrDefault();
                isPropertyInputEnabled = (int)actualValue == mipType;
                // changedData is set only in this branch, so only the enum determiner rewrites
                // property values.
                changedData = isPropertyInputEnabled ? UsbPath : SdcardPath;
            }

            conditionImpactedProperties.ForEach(properties =>
            {
                if (properties is AbstractPropertyViewModel abstractPropertyViewModel)
                {
                    abstractPropertyViewModel.IsPropertyInputEnabled = isPropertyInputEnabled;
                }

                // When no path was chosen, only the enabled flag is applied.
                if (changedData == null)
                {
                    return;
                }

                if (properties is IProperty property)
                {
                    // Only properties that already hold a StringValue receive the path. The path
                    // is converted to the property's own type by PropertyHelper.
                    if (property.Value is StringValue)
                    {
                        property.Value = PropertyHelper.GetPropertyValue(changedData, property.Type, null, false);
                    }
                }
            });
        }
    }
}
