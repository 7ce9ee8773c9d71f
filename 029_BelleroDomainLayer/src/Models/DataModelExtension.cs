/*
 * Fills a data model's property collection from the model's own defaults that have a value, merged
 * with the saved "Properties" list in a dictionary. The defaults are serialized first, the saved
 * data is then merged into that list, and a single factory call builds every property from the
 * result. The new properties are added to the model and can then be validated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models
{
	internal static class DataModelExtension
	{
        internal static void FromDictionary(this DataModel dataModel, IDictionary<string, object> data, IPropertyFactory propFactory, bool validateProperties)
        {
            List<object> defaultProps = new List<object>();
            if (dataModel.Properties?.Defaults != null)
            {
                try
                {
                    // The static flag is global, so it is switched on only while the defaults are
                    // serialized. The finally block resets it even if GetSaveDictionary throws, so
                    // it does not stay on for later GetSaveDictionary calls.
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                    foreach (var item in dataModel.Properties.Defaults.Where(x => x.Value != null))
                    {
						defaultProps.Add(item.GetSaveDictionary());
                    }
                }
                finally
                {
                    // Don't forget to set to false for normal value object
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
                }
            }

            if (data.ContainsKey("Properties"))
            {
                Common.MergeData(defaultProps, data["Properties"] as IList<object>);
            }

            // The factory receives only defaultProps wrapped under a "Properties" key. When data
            // has no "Properties" entry, the model therefore gets just its defaults.
            var properties = propFactory.GetPropertiesFromData(new Dictionary<string, object>() { { "Properties", defaultProps } });
            properties?.ForEach(p => dataModel.Properties.Add(p));
            (properties as IDisposable)?.Dispose();

            if (validateProperties)
            {
                dataModel.ValidateProperties(dataModel.Properties);
            }
        }
	}
}
