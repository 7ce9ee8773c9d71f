/*
 * Looks up the migration object for a trigger type name. Each object is built once in the
 * constructor from the domain layer, and the object-event trigger also gets the service locator.
 * An unknown type name yields null, and every lookup for a given type returns the same instance.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Classes.V30.TOA.Triggers;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V30;
using Database = Bellero.LanreLix.Classes.V30.TOA.Triggers.Database;

namespace Bellero.LanreLix.Classes.V30.TOA
{
    #region Migration-時のトリガー
    
    internal class MigrateTriggerFactory : IMigrateTriggerFactory
    {
        private readonly Dictionary<string, IMigrateTrigger> _migrateTriggerMappings = null;

        /// <summary>
        /// MigrateTriggerFactoryクラスのコンストラクタ
        /// </summary>
        /// <param name="domainLayer"></param>
        /// <param name="serviceLocator"></param>
        public MigrateTriggerFactory(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            // Keys use the default case-sensitive comparer, so the type name must match exactly,
            // e.g. "Periodic" but not "periodic".
            _migrateTriggerMappings = new Dictionary<string, IMigrateTrigger>
            {
                { "Periodic", new PeriodicTrigger(domainLayer)},
                { "Gesture", new GestureTrigger(domainLayer) },
                { "ValueChange", new ValueChangeTrigger(domainLayer) },
                { "Scheduled", new ScheduleTrigger(domainLayer) },
                { "ObjectEvent", new ObjectEventTrigger(domainLayer, serviceLocator) },
                { "Database", new Database(domainLayer) },
                { "Size", new SizeTrigger(domainLayer) },
                { "Inactivity", new InactivityTrigger(domainLayer) }
            };
        }

        public IMigrateTrigger GetMigrateTrigger(string triggerType)
        {
            // Unknown or differently cased names return null rather than throwing, so the caller
            // gets null to check.
            if (!_migrateTriggerMappings.ContainsKey(triggerType)) return null;

            return _migrateTriggerMappings[triggerType];
        }
    }
    #endregion
}
