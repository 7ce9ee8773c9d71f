/*
 * Enum editor for choosing a data source: option 0 is a global range and options 1 to N are
 * channels, where N is the smallest Channels list count among the edited objects. The context
 * computes N while each object is checked. The item rebuilds its options from that count at
 * construction and on every refresh, reusing definitions from a static cache keyed by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DataSourcePropertyEditorItemContext : PropertyEditorItemContext
    {
        public int ChannelCount { get; private set; }

        public DataSourcePropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects,
            PropertyDefinition primaryPropertyDefinition) : base(name, fullName, type, propertyObjects,
            primaryPropertyDefinition)
        {
        }

        protected override bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject,
            PropertyEditorContext editorContext, bool primaryObject)
        {
            if (propertyObject == null)
            {
                throw new ArgumentNullException(nameof(propertyObject));
            }

            // Objects without a list-valued Channels property are rejected.
            if (propertyObject.GetProperty("Channels") is not IListProperty channels)
            {
                throw new NotSupportedException("Property not supported");
            }

            int channelCount = channels.Count;
            // The primary object sets the count and each further object can only lower it.
            // Example: primary 4 channels and second 2 channels give 2.
            ChannelCount = primaryObject ? channelCount : global::System.Math.Min(ChannelCount, channelCount);
            return base.CheckAndPrepareForObjectOverride(propertyObject, editorContext, primaryObject);
        }
    }

    public sealed class DataSourcePropertyEditorItem : EnumPropertyEditorItem
    {
        /// <summary>
        /// Each index's definition is created once and then shared by all items.
        /// </summary>
        private static readonly Dictionary<int, EnumValueDefinition> EnumValueCache = new Dictionary<int, EnumValueDefinition>();
        
        public DataSourcePropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext, true)
        {
            SetSupportedEnums(PrepareEnumDefinitions());
        }

        public override void RefreshValue()
        {
            // The options are rebuilt before the base refresh, so the refreshed value is matched
            // against the current channel count.
            SetSupportedEnums(PrepareEnumDefinitions());
            base.RefreshValue();
        }

        private IList<EnumDisplayValue> PrepareEnumDefinitions()
        {
            // Example: ChannelCount 3 gives indexes 0 to 3, that is GlobalRange, Channel1,
            // Channel2 and Channel3.
            var definitions = Enumerable
                .Range(0, Context.Cast<DataSourcePropertyEditorItemContext>().ChannelCount + 1)
                .Select(GetEnumValueFromCache);
            return definitions.Select(ConvertToDisplayValue).ToList();
        }

        private static EnumValueDefinition GetEnumValueFromCache(int index)
        {
            if (EnumValueCache.TryGetValue(index, out var enumValue))
            {
                return enumValue;
            }

            if (index == 0)
            {
                enumValue = new EnumValueDefinition { Name = "GlobalRange", Value = 0, LocalizationKey = "GLOBALRANGE" };
            }
            else
            {
                // Every channel option shares the PI_CHANNEL localization key. The name's digits
                // are formatted with the invariant culture.
                enumValue = new EnumValueDefinition { Value = index, Name = "Channel" + index.ToString(CultureInfo.InvariantCulture), LocalizationKey = "PI_CHANNEL" };
            }
            
            EnumValueCache[index] = enumValue;
            return enumValue;
        }
    }
}
