/*
 * Builds the same kind of lookup as CrossReferenceFilterProvider, but with six entries and none
 * for Converter or CrossReference. Each filter type maps to a lambda that creates a new
 * ServiceWrapper around a freshly resolved service, and Variable is the only IsDefault entry.
 * GetServiceWrapper runs one lambda, GetFilterDataProvider wraps its result in a
 * FilterDataProvider, and GetAllServiceWrapper builds wrappers for every entry except ScreenLink
 * and Language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Variable;
using IQueryProvider = Bellero.DomainLayer.Interface.Services.IQueryProvider;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public class FilterDataProviderFactory : IFilterDataProviderFactory
    {
        private Dictionary<IntellisenseFilterType, Func<IServiceWrapper>> table = new Dictionary<IntellisenseFilterType, Func<IServiceWrapper>>
        {
            //Do not change this order...
            {IntellisenseFilterType.Variable, () => new ServiceWrapper { Name = "Variable", Filter = DomainServiceLocator.Default.Resolve<IVariableService>() as IQueryProvider , IsDefault = true} },
            {IntellisenseFilterType.Alarm, () => new ServiceWrapper { Name = "AllAlarm", Filter = DomainServiceLocator.Default.Resolve<IAlarmService>() } },
            {IntellisenseFilterType.Language, () => new ServiceWrapper { Name = "Language", Filter = DomainServiceLocator.Default.Resolve<ILanguageService>() } },
            {IntellisenseFilterType.Recipe, () => new ServiceWrapper { Name = "Recipe", Filter = DomainServiceLocator.Default.Resolve<IRecipeService>() } },
            {IntellisenseFilterType.Target, () => new ServiceWrapper { Name = "Target", Filter = DomainServiceLocator.Default.Resolve<ITargetService>() } },
            {IntellisenseFilterType.ScreenLink, () => new ServiceWrapper { Name = "Screen", Filter = DomainServiceLocator.Default.Resolve<IScreenService>() as IQueryProvider } },
        };
        public IList<IServiceWrapper> GetAllServiceWrapper()
        {
            // Returns four wrappers (Variable, Alarm, Recipe and Target) in dictionary enumeration
            // order, including the IsDefault Variable wrapper.
            return table.Where(x => x.Key != IntellisenseFilterType.ScreenLink && x.Key != IntellisenseFilterType.Language).Select(x => x.Value()).ToList();
        }

        public IFilterDataProvider<string> GetFilterDataProvider(IntellisenseFilterType type)
        {
            // A new single-service provider on each call, with its own newly resolved service.
            return new FilterDataProvider(GetServiceWrapper(type));
        }

        public IServiceWrapper GetServiceWrapper(IntellisenseFilterType type)
        {
            // Converter and CrossReference have no entry here, so requesting either throws
            // KeyNotFoundException.
            return table[type]();
        }
    }
}
