/*
 * Builds readers of object property values for a store. The factory resolves the store's target
 * service once. Each provider it hands out asks that service for the current target on every
 * GetPropertyValuesAsync call, then copies the named values (or all leaf properties) into one
 * PropertyInfoCollection per object. Only the target object kind is served.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.TargetManagement;

namespace Domain.Core.PropertySystem
{
    /// <summary>One property's value, as a source object holds it.</summary>
    public class SourcePropertyInfo
    {
        public SourcePropertyInfo(string fullName, object value)
        {
            FullName = fullName;
            Value = value;
        }

        public string FullName { get; }

        public object Value { get; }
    }

    /// <summary>The property values of one source object, by their dotted full names ("OPCSettings.EnableOPCSetting").</summary>
    public class PropertyInfoCollection : Dictionary<string, SourcePropertyInfo>
    {
    }

    /// <summary>Reads the property values of the objects of one kind in a store.</summary>
    public interface ISourceInfoProvider
    {
        /// <summary>One collection per object, with the properties named (all its single-value properties when null).</summary>
        Task<IList<PropertyInfoCollection>> GetPropertyValuesAsync(ICollection<string> propertyFullNames);
    }

    public interface ISourceInfoProviderFactory
    {
        ISourceInfoProvider GetSourceInfoProvider(ObjectType objectType, StoreInfo storeInfo);
    }

    /// <summary>The property values of the store's target (the one object of its kind).</summary>
    public class SourceInfoProviderFactory : ISourceInfoProviderFactory
    {
        private readonly IServiceFactory _serviceFactory;

        public SourceInfoProviderFactory(IServiceFactory serviceFactory)
        {
            _serviceFactory = serviceFactory ?? throw new ArgumentNullException(nameof(serviceFactory));
        }

        public ISourceInfoProvider GetSourceInfoProvider(ObjectType objectType, StoreInfo storeInfo)
        {
            // Only ObjectType.Target is accepted; any other kind throws
            // ArgumentOutOfRangeException before a service is resolved.
            if (objectType != ObjectType.Target)
            {
                throw new ArgumentOutOfRangeException(nameof(objectType), objectType, null);
            }

            // The service is resolved here, once per provider, while the target itself is fetched
            // inside the delegate, so each read sees the target that is current at that moment.
            var targetService = _serviceFactory.GetService<ITargetService>(storeInfo);
            return new SourceInfoProvider(async () =>
            {
                var target = await targetService.GetCurrentTargetAsync().ConfigureAwait(false);
                // When there is no current target, the sequence is empty, so
                // GetPropertyValuesAsync returns an empty list rather than a collection of nulls.
                return target == null ? Array.Empty<PropertyObject>() : new PropertyObject[] { target };
            });
        }

        private sealed class SourceInfoProvider : ISourceInfoProvider
        {
            /// <summary>
            /// This delegate supplies the source objects; it is invoked anew on every read, and its
            /// result is never cached.
            /// </summary>
            private readonly Func<Task<IEnumerable<PropertyObject>>> _getObjects;

            public SourceInfoProvider(Func<Task<IEnumerable<PropertyObject>>> getObjects)
            {
                _getObjects = getObjects;
            }

            public async Task<IList<PropertyInfoCollection>> GetPropertyValuesAsync(ICollection<string> propertyFullNames)
            {
                var result = new List<PropertyInfoCollection>();
                foreach (var source in await _getObjects().ConfigureAwait(false))
                {
                    // A null name list means every leaf property of this object, so two objects
                    // may yield collections with different keys.
                    var names = propertyFullNames ?? source.EnumerateLeafProperties().Select(p => p.FullName).ToList();
                    var collection = new PropertyInfoCollection();
                    foreach (var name in names)
                    {
                        // The indexer is used rather than Add, so a name given twice keeps one
                        // entry instead of throwing.
                        collection[name] = new SourcePropertyInfo(name, source.GetValue(name));
                    }

                    result.Add(collection);
                }

                return result;
            }
        }
    }
}
