/*
 * Picks the finder that locates the object behind a cross-reference source parameter, chosen by
 * its source type. The constructor builds one finder per supported source type up front, handing
 * the target service to those that need it. Lookups then return that one shared instance for every
 * parameter of the same source type.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.SourceObjectFinder;

namespace Bellero.DomainLayer.Services.CrossReference
{    
    public class SourceObjectFinderFactory : ISourceObjectFinderFactory
    {
        private ITargetService _targetService;
        private IReadOnlyDictionary<SourceType, ISourceObjectFinder> SourceFinderDictionary;
        
        public SourceObjectFinderFactory(ITargetService targetService)
        {
            _targetService = targetService;
            // Must follow the assignment above, because the finders are constructed with
            // _targetService; swapping these lines would hand them null.
            SourceFinderDictionary = CreateDictionaryForAllSourceFinder();
        }  
        
        public ISourceObjectFinder GetSourceObjectFinder(SourceParameterItem sourceParameterItem) 
        {
            ISourceObjectFinder finder;
            if (SourceFinderDictionary.TryGetValue(sourceParameterItem.SourceType, out finder))
            {
                return finder;
            }
            // A source type with no entry in the dictionary yields null rather than an exception,
            // so callers must check the result.
            return null;
        }

        private Dictionary<SourceType, ISourceObjectFinder> CreateDictionaryForAllSourceFinder()
        {
            // SecurityLevel reuses the non-binding finder type of DirectText, but gets its own instance.
            return new Dictionary<SourceType, ISourceObjectFinder>
            {
                { SourceType.Variable, new VariableSourceObjectFinder(_targetService) },
                { SourceType.Alarm, new AlarmSourceObjectFinder(_targetService) },
                { SourceType.Target, new TargetSourceObjectFinder(_targetService) },
                { SourceType.DirectText, new NonbindingSourceObjectFinder() },
                { SourceType.LanguageID, new LanguageTextSourceObjectFinder(_targetService) },
                { SourceType.Converter, new ConverterSourceObjectFinder(_targetService) },
                { SourceType.SecurityLevel, new NonbindingSourceObjectFinder() }
            };          
        }
    }
}
