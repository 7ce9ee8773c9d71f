using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.VersionMigration
{
  internal class Compatibility_V3_0_0_0 : ICompatibilityProjectConvert
  {
    private List<ICompatibilityMigrator> _migrations;
    private List<ICompatibilityMigrator> _migrationsAfterLoad;
    /// <summary>
    /// A new Version is created on every read, but Version compares by value, so equal reads
    /// compare equal.
    /// </summary>
    public Version CompatibilityVersion => new Version("3.0.0.0");

    public Compatibility_V3_0_0_0(string currentProjectCachePath)
    {
      InitializeMigrators(currentProjectCachePath);
    }

    public void Convert()
    {
      // Nothing catches exceptions here, so a migrator that throws stops every migrator after it
      // in the list.
      foreach (var migration in this._migrations)
      {
        migration.Migrate();
      }
    }

    public void ConvertAfterload()
    {
      foreach(var migration in this._migrationsAfterLoad)
      {
        migration.Migrate();
      }
    }

    /// <summary>
    /// InitializeMigrators
    /// </summary>
    /// <param name="currentProjectCachePath">currentProjectCachePath</param>
    private void InitializeMigrators(string currentProjectCachePath)
    {
      // List order is execution order, so moving an entry changes what each migrator finds left by
      // the ones before it.
      this._migrations = new List<ICompatibilityMigrator>
      {
        new Compatibility_HMI_45120(currentProjectCachePath),
        new Compatibility_HMI_45496(currentProjectCachePath),
        new Compatibility_HMI_46149(currentProjectCachePath),
        new Compatibility_HMI_45102(currentProjectCachePath),
        new Compatibility_HMI_45498(currentProjectCachePath),
        new Compatibility_HMI_44526(currentProjectCachePath),
        new Compatibility_HMI_44377(currentProjectCachePath), 
        new Compatibility_HMI_46123(currentProjectCachePath),
        new Compatibility_HMI_46174(currentProjectCachePath),
        new Compatibility_HMI_00135(currentProjectCachePath),
        new Compatibility_StringValidations(currentProjectCachePath),
        new Compatibility_HMI_46319(currentProjectCachePath),
        new Compatibility_HMI_44044(currentProjectCachePath),
        new Compatibility_HMI_46351(currentProjectCachePath),
        new Compatibility_HMI_46390(currentProjectCachePath),
        new Compatibility_HMI_45757(currentProjectCachePath),
      };

      // These run only when ConvertAfterload is called, with instances separate from the first
      // list.
      this._migrationsAfterLoad = new List<ICompatibilityMigrator>
      {
         new Compatibility_HMI_43730(currentProjectCachePath),
         new Compatibility_HMI_45498_AfterLoad(currentProjectCachePath),
         new Compatibility_HMI_45326(currentProjectCachePath),
         new Compatibility_HMI_44526(currentProjectCachePath),
         new Compatibility_HMI_45165(currentProjectCachePath),
         new Compatibility_HMI_46090(currentProjectCachePath),
        };
    }
  }
}
