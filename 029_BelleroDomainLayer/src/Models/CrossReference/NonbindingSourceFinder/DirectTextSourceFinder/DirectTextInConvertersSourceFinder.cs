/*
 * Searches every converter for configured string properties that contain the searched text.
 * FindSource reads the "Converter" scope entry of the direct-text configuration. For each
 * configured type it takes the converters of that type from the converter service's query
 * provider, flattens each converter's nested properties once, and calls FindSourceInConverter for
 * each configured property name. FindSourceInConverter builds a deferred filter that
 * CreateReferenceItemForConverters enumerates, raising one reference item per match through the
 * stored event publisher.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Extensions;
using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;
using IPropertyObject = Bellero.SharedInterfaces.Interfaces.IPropertyObject;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     Search referenced source which found in converters.
    /// </summary>
    public class DirectTextInConvertersSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IConverterService _converterService;
        private readonly IEventPublisher _eventHandler;

        internal DirectTextInConvertersSourceFinder(ITargetService targetService, IEventPublisher eventHandler) :
            base(
                targetService)
        {
            _eventHandler = eventHandler;
            _converterService = targetService.ConverterService;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Only non-binding search items carry the text to look for; any other parameter type
            // returns with no results.
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSource))
            {
                return;
            }

            // Only the first "Converter" scope entry is used; without one nothing is searched.
            var converterDirectText =
                DirectTextJsonData.DirectText.FirstOrDefault(x => x.ScopeType == "Converter");
            if (converterDirectText == null)
            {
                return;
            }

            foreach (var converterDirectTextItem in converterDirectText.PropertyObject)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // GetAllConverters is queried again for each configured type, and only converters
                // whose type equals that entry's type are examined.
                foreach (var converterData in _converterService.QueryProvider.GetAllConverters()
                    .Where(x => x.Type == converterDirectTextItem.Type))
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // Flattened once per converter and reused for every configured property name
                    // of that type.
                    var flattenProperties = new List<IProperty>();
                    SearchHelper.PropertiesDescendantsAndSelf(converterData.Properties,
                        flattenProperties, token);

                    foreach (var property in converterDirectTextItem.Properties)
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        FindSourceInConverter(flattenProperties, property.PropertyName,
                            nonbindingSource, converterData, token);
                    }
                }
            }
        }

        /// <summary>
        /// Enumerating matchedConverterProperties is what runs the filter built in
        /// FindSourceInConverter, so the token check here also stops that filtering between
        /// matches. The found value is the property's string; sourceFullPath, which receives the
        /// search text from the caller, is used when that string is null.
        /// </summary>
        private void CreateReferenceItemForConverters(string sourceFullPath, IConverterData converterData,
            IEnumerable<IProperty> matchedConverterProperties, CancellationToken token)
        {
            foreach (var converterProperty in matchedConverterProperties)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var referenceItem = NonReferenceItemFactory.GetReferenceItem(
                    converterData, converterProperty.GetFullName(),
                    (converterProperty.Value as StringValue)?.Value ?? sourceFullPath);

                if (referenceItem != null)
                {
                    RaiseSearchItemFound(referenceItem, _eventHandler);
                }
            }
        }

        /// <summary>
        /// The query is deferred, so no property is tested until CreateReferenceItemForConverters
        /// iterates it. A property matches on its exact name plus a case-sensitive ordinal
        /// substring test of its StringValue; for example, a search for "Speed" matches the value
        /// "MotorSpeed".
        /// </summary>
        private void FindSourceInConverter(IEnumerable<IProperty> flattenProperties, string property,
            NonbindingSourceParameterItem nonbindingSourceParameterItem, IConverterData converterData,
            CancellationToken token)
        {
            var matchedConverterProperties = flattenProperties.Where(x =>
                x.Name.Equals(property)
                && x.Value is StringValue stringValue
                && stringValue.Value.Contains(nonbindingSourceParameterItem.NonbindingData));

            CreateReferenceItemForConverters(nonbindingSourceParameterItem.NonbindingData, converterData,
                matchedConverterProperties, token);
        }
    }
}
