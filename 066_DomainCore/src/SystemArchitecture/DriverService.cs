using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Bellero.Shared;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>The drivers and equipments of the open project, kept with the project's other objects.</summary>
    public class DriverService : StoreService, IDriverService
    {
        /// <summary>The drivers that each kind of panel (its type and operating system) does not run.</summary>
        private static readonly string[] TargetDriverConfig = { "Configs", "TargetAndDriver", "Config.dat" };

        private readonly IDomainServiceProvider _domainServiceProvider;

        public DriverService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider;
        }

        /// <summary>
        /// Adds the drivers and, below each, the equipment it carries. A new one (without a name) is named, as 029's driver
        /// service names it, by its catalogue name and the next index free among the project's drivers or equipment
        /// ("ModbusTCP1", "ZallanexModbusTCPEquipment1").
        /// </summary>
        public override async Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, System.Threading.CancellationToken cancellationToken = default)
        {
            NameNew(models.OfType<Driver>(), Select<Driver>(null));
            NameNew(models.OfType<Driver>().SelectMany(driver => driver.Equipments), Select<Equipment>(null));
            var changes = await base.AddRangeAsync(models, options, cancellationToken).ConfigureAwait(false);
            var equipments = models.OfType<Driver>().SelectMany(driver => driver.Equipments.Select(equipment =>
            {
                equipment.ParentId = driver.UniqueId;
                return equipment;
            })).ToList();
            if (equipments.Count > 0)
            {
                changes = new ChangeInfoCollection(changes.Concat(await base.AddRangeAsync(equipments, options, cancellationToken).ConfigureAwait(false)));
            }

            return changes;
        }

        /// <summary>
        /// Whether the project's panel runs the driver: not without a name or a panel; otherwise unless the data folder's
        /// target-and-driver configuration lists it (in any case) for the panel's type and operating system. A panel the
        /// configuration does not name, or a configuration that cannot be read, runs every driver.
        /// </summary>
        public Task<bool> IsDriverSupported(string driverInternalName)
        {
            var deviceInfo = Select<Target>(null).FirstOrDefault()?.TargetDeviceInfo;
            if (string.IsNullOrEmpty(driverInternalName) || deviceInfo == null)
            {
                return Task.FromResult(false);
            }

            var targetType = ((deviceInfo.TargetType ?? string.Empty) + (deviceInfo.TargetOS ?? string.Empty)).ToUpperInvariant();
            var notSupported = ReadTargetDriverDetails()?.FirstOrDefault(d => d.TargetType == targetType)?.DriverNotSupported;
            return Task.FromResult(notSupported == null || !notSupported.Contains(driverInternalName, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>Names each of <paramref name="objects"/> that has no name by its internal name and the first index that none of <paramref name="existing"/> or the objects named before it takes.</summary>
        private static void NameNew(IEnumerable<DriverEquipmentBase> objects, IEnumerable<PropertyObject> existing)
        {
            var names = new UniqueNameGenerator();
            names.SetUsedNames(new HashSet<string>(existing.Select(o => o.Name)));
            foreach (var propertyObject in objects.Where(o => string.IsNullOrEmpty(o.Name)))
            {
                propertyObject.Name = names.GetNextName(propertyObject.InternalName);
                names.AddUsedName(propertyObject.Name);
            }
        }

        private IList<TargetDriverDetail> ReadTargetDriverDetails()
        {
            var path = Path.Combine(new[] { _domainServiceProvider.GetService<IAppEnvService>().BelleRoDataPath }.Concat(TargetDriverConfig).ToArray());
            if (!File.Exists(path))
            {
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(path))
                {
                    var details = ((TargetDriverConfiguration)new DataContractJsonSerializer(typeof(TargetDriverConfiguration)).ReadObject(stream)).TargetDriverDetails;
                    // A malformed entry makes the whole configuration void.
                    return details == null || details.Any(d => d?.TargetType == null || d.DriverNotSupported == null || d.DriverNotSupported.Count == 0) ? null : details;
                }
            }
            catch (SerializationException)
            {
                return null;
            }
        }

        [DataContract]
        private sealed class TargetDriverConfiguration
        {
            [DataMember]
            public List<TargetDriverDetail> TargetDriverDetails { get; set; }
        }

        [DataContract]
        private sealed class TargetDriverDetail
        {
            [DataMember]
            public string TargetType { get; set; }

            [DataMember]
            public List<string> DriverNotSupported { get; set; }
        }
    }
}
