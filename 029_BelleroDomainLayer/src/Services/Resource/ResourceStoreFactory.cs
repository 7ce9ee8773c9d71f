/*
 * Builds one image store and one font store at construction and hands them out by type key. The
 * keys are Image and FontType, and GetStore throws KeyNotFoundException for any other key.
 * GetStoreAll returns the dictionary's live value collection, so callers iterate both stores.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interfaces;

namespace Bellero.DomainLayer.Services.Resource
{
    public class ResourceStoreFactory : IResourceStoreFactory
    {
        private readonly Dictionary<string, IResourceStore> _store;

        public ResourceStoreFactory(IServiceEventHandler eventHandler, IApplicationEnvService appEnvService,
            IServiceFileHelper fileHelper, ILanguageService languageService)
        {
            // Each store is created once, so all callers share the same instances and their
            // reference counts.
            _store = new Dictionary<string, IResourceStore>
            {
                { "Image", new ImageResourceStore(appEnvService, fileHelper, new ImageObjectFactory()) },
                { "FontType", new FontTypeStore(appEnvService, new FontTypeMetaDataFactory(), fileHelper, languageService) }
            };
        }

        public IResourceStore GetStore(string type)
        {
            return _store[type];
        }

        public IEnumerable<IResourceStore> GetStoreAll()
        {
            return _store.Values;
        }
    }
}
