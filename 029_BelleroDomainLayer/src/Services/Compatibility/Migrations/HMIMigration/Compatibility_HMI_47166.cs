/*
 * Clears BaseAddressEnabled in the variable database for top-level variables whose type is not
 * listed in BT_SPECIFIC_VARIABLETYPES, and does nothing when BT_SPECIFIC_TABLE_VARIABLES does not
 * exist.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
  class Compatibility_HMI_47166 : BaseCompatibilityMigrator, ICompatibilityMigrator
  {
    public Compatibility_HMI_47166(string currentProjectCachePath) : base(currentProjectCachePath)
    {
    }

    public void Migrate()
    {
      if (Common.TableExists(VariableDbMigrator.GetConnection(), "BT_SPECIFIC_TABLE_VARIABLES"))
      {
        // Defect in Strucure 'Variable Side Panel specific field enabled for Structure', If BaseAddress already exist in Project.
        string queryString = @"UPDATE BT_SPECIFIC_TABLE_VARIABLES SET BaseAddressEnabled=0
                        where id in (select id from variable_root where Parent is NULL and TypeName not in (select Name from BT_SPECIFIC_VARIABLETYPES))";
        // For example, a variable_root row with Parent NULL and a TypeName absent from
        // BT_SPECIFIC_VARIABLETYPES has its flag set to 0, while rows that have a Parent keep
        // theirs.
        VariableDbMigrator.ExecuteNonQuery(queryString);
      }
    }
  }
}
