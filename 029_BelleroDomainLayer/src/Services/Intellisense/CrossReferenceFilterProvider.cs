/*
 * Maps each intellisense filter type to a lambda that builds a new ServiceWrapper around a service
 * resolved from DomainServiceLocator.Default at call time, so nothing is cached between calls.
 * GetServiceWrapper runs one lambda, and GetFilterDataProvider wraps that result in a
 * single-service FilterDataProvider. GetAllServiceWrapper runs every lambda except those for
 * ScreenLink, Language and CrossReference, producing the list a multi-service provider searches.
 * Only the Variable entry is flagged IsDefault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Services.CrossReference;
using IQueryProvider = Bellero.DomainLayer.Interface.Services.IQueryProvider;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public class CrossReferenceFilterProvider : IFilterDataProviderFactory
    {
        /// <summary>
        /// Each value is a lambda rather than a wrapper, so every lookup resolves the service again
        /// and returns a new object. Where `as IQueryProvider` is used, a resolved service that
        /// does not implement that interface leaves Filter null.
        /// </summary>
        private readonly Dictionary<IntellisenseFilterType, Func<IServiceWrapper>> _table = new Dictionary<IntellisenseFilterType, Func<IServiceWrapper>>
        {
            //Do not change this order...
            {IntellisenseFilterType.Variable, () => new ServiceWrapper { Name = "Variable", Filter = DomainServiceLocator.Default.Resolve<IVariableService>() as IQueryProvider , IsDefault = true} },
            {IntellisenseFilterType.Alarm, () => new ServiceWrapper { Name = "AllAlarm", Filter = DomainServiceLocator.Default.Resolve<IAlarmService>() } },
            {IntellisenseFilterType.Language, () => new ServiceWrapper { Name = "Language", Filter = DomainServiceLocator.Default.Resolve<ILanguageService>() } },
            {IntellisenseFilterType.Recipe, () => new ServiceWrapper { Name = "Recipe", Filter = DomainServiceLocator.Default.Resolve<IRecipeService>() } },
            {IntellisenseFilterType.Target, () => new ServiceWrapper { Name = "Target", Filter = DomainServiceLocator.Default.Resolve<ITargetService>() } },
            {IntellisenseFilterType.ScreenLink, () => new ServiceWrapper { Name = "Screen", Filter = DomainServiceLocator.Default.Resolve<IScreenService>() as IQueryProvider } },
            {IntellisenseFilterType.Converter, () => new ServiceWrapper { Name = "Converter", Filter = DomainServiceLocator.Default.Resolve<IConverterService>() as IQueryProvider } },
            {IntellisenseFilterType.CrossReference, () => new ServiceWrapper { Name = "CrossReference", Filter = DomainServiceLocator.Default.Resolve<ICrossReferenceService>()} },
        };

        public IList<IServiceWrapper> GetAllServiceWrapper()
        {
            // Of the eight entries, five remain: Variable, Alarm, Recipe, Target and Converter, in
            // the dictionary's enumeration order. Variable stays in, so the list carries the
            // IsDefault wrapper that ExpressionDataProvider reads.
            return _table.Where(x => x.Key != IntellisenseFilterType.ScreenLink && x.Key != IntellisenseFilterType.Language && x.Key != IntellisenseFilterType.CrossReference).Select(x => x.Value()).ToList();
        }

        public IFilterDataProvider<string> GetFilterDataProvider(IntellisenseFilterType type)
        {
            // Each call builds a new provider over a new wrapper; an unknown type throws in
            // GetServiceWrapper before any provider is constructed.
            return new FilterDataProvider(GetServiceWrapper(type));
        }

        public IServiceWrapper GetServiceWrapper(IntellisenseFilterType type)
        {
            // The indexer throws KeyNotFoundException for a type with no entry, and invoking the
            // lambda resolves the service at this moment.
            return _table[type]();
        }
    }
}
