using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration.HMIMIgrationAfterLoad;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.VersionMigration
{
    internal class Compatibility_3_1_100_27 : ICompatibilityProjectConvert
    {
        #region Fields

        private List<ICompatibilityMigrator> _migrations;
        private List<ICompatibilityMigrator> _migrationsAfterLoad;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Last in the chain, so a project already at or past this version still has this converter
        /// run again.
        /// </summary>
        public Version CompatibilityVersion => new Version("3.1.100.27");
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Both lists are created here, so Convert and ConvertAfterload can be called right after
        /// construction.
        /// </summary>
        public Compatibility_3_1_100_27(string currentProjectCachePath)
        {
            InitializeMigrators(currentProjectCachePath);
        }

        #endregion Constructor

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
            // Run in this order by Convert, each migrator working on the cache as left by the ones
            // before it.
            _migrations = new List<ICompatibilityMigrator>
            {
                new Compatibility_HMIIMG_2444(currentProjectCachePath)
               ,new Compatibility_HMIIMG_3043(currentProjectCachePath)
               ,new Compatibility_HMI_1698_Validation(currentProjectCachePath)
               ,new Compatibility_HMIIMG_121(currentProjectCachePath)
               ,new Compatibility_HMIIMG_124(currentProjectCachePath)
               ,new Compatibility_HMI_1079(currentProjectCachePath)
               ,new Compatibility_HMIIMG_2144(currentProjectCachePath)
               ,new Compatibility_HMIIMG_2348(currentProjectCachePath)
               ,new Compatibility_HMIIMG_766(currentProjectCachePath)
               ,new Compatibility_HMIIMG_1642(currentProjectCachePath)
               ,new Compatibility_HMIIMG_2333(currentProjectCachePath)
               ,new Compatibility_HMIIMG_SystemErrorGroup(currentProjectCachePath)
               ,new Compatibility_HMIIMG_3182(currentProjectCachePath)
               ,new Compatibility_HMIIMG_3162(currentProjectCachePath)
               ,new Compatibility_HMIIMG_2192(currentProjectCachePath)
               ,new Compatibility_HMIIMG_3374(currentProjectCachePath)
            };

            // Compatibility_HMI_46087 and Compatibility_HMI_43730 are also in the after-load list
            // of Compatibility_3_0_20_400; when that converter is selected too, they run a second
            // time here, in the reverse relative order.
            _migrationsAfterLoad = new List<ICompatibilityMigrator>
            {
                 new Compatibility_HMIIMG_1347(currentProjectCachePath)
                ,new Compatibility_HMIIMG_131(currentProjectCachePath)
                ,new Compatibility_HMI_1698(currentProjectCachePath)
                ,new Compatibility_HMI_46087(currentProjectCachePath)
                ,new Compatibility_HMI_43730(currentProjectCachePath)
                ,new Compatibility_HMIIMG_126(currentProjectCachePath)
                ,new Compatibility_HMIIMG_672(currentProjectCachePath)
            };
        }
        #endregion Private Methods
        #endregion Methods
    }
}
