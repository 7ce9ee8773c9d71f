using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration.HMIMIgrationAfterLoad;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.VersionMigration
{
    public class Compatibility_3_0_20_400 : ICompatibilityProjectConvert
    {
        #region Fields

        private List<ICompatibilityMigrator> _migrations;
        private List<ICompatibilityMigrator> _migrationsAfterLoad;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Both lists are filled here, so Convert and ConvertAfterload can be called right after
        /// construction.
        /// </summary>
        public Compatibility_3_0_20_400(string currentProjectCachePath)
        {
            InitializeMigrators(currentProjectCachePath);
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// A new Version is built on each access; selection compares by value, so changing this
        /// string moves where the converter falls in the chain.
        /// </summary>
        public Version CompatibilityVersion => new Version("3.0.20.400");
        #endregion Properties
        #region Methods

        #region Public Methods 
        public void Convert()
        {
            foreach (ICompatibilityMigrator item in _migrations)
            {
                item.Migrate();
            }          
        }

        public void ConvertAfterload()
        {
            foreach (ICompatibilityMigrator item in _migrationsAfterLoad)
            {
                item.Migrate();
            }
        }
        #endregion Public Methods 
        #region Private Methods

        private void InitializeMigrators(string currentProjectCachePath)
        {
            // Migrators run in this order, each on the cache as left by the ones before it.
            _migrations = new List<ICompatibilityMigrator>
            {
                  new Compatibility_HMI_46903(currentProjectCachePath)
                 ,new Compatibility_RemoveInvalidValidationErrors(currentProjectCachePath)
                 ,new Compatibility_HMI_47035(currentProjectCachePath)
                 ,new Compatibility_HMI_47047(currentProjectCachePath)
                 ,new Compatibility_HMI_47166(currentProjectCachePath)     
                 ,new Compatibility_HMI_47362(currentProjectCachePath)
                 ,new Compatibility_HMI_47177(currentProjectCachePath)
                 ,new Compatibility_HMI_47613(currentProjectCachePath)
                 ,new Compatibility_HMI_44791(currentProjectCachePath)
            };

            // Compatibility_HMI_46087 and Compatibility_HMI_43730 also appear in the after-load
            // list of Compatibility_3_1_100_27, so when both converters are selected they run once
            // for each.
            _migrationsAfterLoad = new List<ICompatibilityMigrator>
            {
                  new Compatibility_HMI_46090(currentProjectCachePath)
                 ,new Compatibility_HMI_43730(currentProjectCachePath)
                 ,new Compatibility_HMI_46088(currentProjectCachePath)
                 ,new Compatibility_HMI_47245(currentProjectCachePath)
                 ,new Compatibility_HMI_46087(currentProjectCachePath)
                 ,new Compatibility_HMI_47682(currentProjectCachePath)
                 ,new Compatibility_HMI_47824(currentProjectCachePath)
            };
        }
        #endregion Private Methods

        #endregion Methods
    }
}
