/*
 * Declares a lookup that returns a trigger migrator for a given trigger-type string.
 */
namespace Bellero.LanreLix.Interfaces.V30 {
	internal interface IMigrateTriggerFactory {
		IMigrateTrigger GetMigrateTrigger(string triggerType);
	}
}
