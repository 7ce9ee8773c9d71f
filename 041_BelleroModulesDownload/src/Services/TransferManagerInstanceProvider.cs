/*
 * Lazily loads the transfer core and transfer manager implementations from DLLs in the application
 * base directory via reflection and caches each instance in a static field. The public getters
 * delegate to the Create methods, which load only while the cached field is still null; the
 * setters overwrite the cache, so an assigned instance is returned without loading anything. A
 * legacy installer is cached the same way until DeleteLegacyInstaller clears it. Setting BrandName
 * before the first TransferManager read is what enables the manager's initialization with a cache
 * path.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Bellero.Modules.Download.Helpers;
using Bellero.SharedInterfaces.Helper;
using TransferCoreDotNETInterface;
using TransferManagerInterface;

namespace Bellero.Modules.Download.Services
{
    public static class TransferManagerInstanceProvider
    {
        private static string _brandName;
        private static LegacyInstaller _legacyInstaller;
        private static ITransferCoreDotNET _transferCore;
        private static ITransferManager _transferManager;
        /// <summary>
        /// Only its null-ness is checked by CreateTransferManagerInstance; the brand segment of the
        /// cache path is read from app settings instead.
        /// </summary>
        public static string BrandName
        {
            get
            {
                return _brandName;
            }
            set
            {
                _brandName = value;
            }
        }

        /// <summary>Gets or sets the ITransferCoreDotNET interface providing the C++ dll</summary>
        public static ITransferCoreDotNET TransferCore
        {
            get
            {
                return CreateTransferCoreInstance();
            }
            set
            {
                _transferCore = value;
            }
        }

        /// <summary>Gets or sets the ITransferManager interface providing the C++ dll</summary>
        public static ITransferManager TransferManager
        {
            get
            {
                return CreateTransferManagerInstance(); 
            }
            set
            {
                _transferManager = value;
            }
        }

        /// <summary>
        /// Scans the loaded assembly's exported types for the first one assignable to
        /// ITransferCoreDotNET and instantiates it with a case-sensitive name lookup.
        /// </summary>
        internal static ITransferCoreDotNET CreateTransferCoreInstance()
        {
            if (_transferCore == null)
            {
                Assembly coreAssembly;

                try
                {
                    var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                    var path = Uri.UnescapeDataString(uri.Path);
                    coreAssembly = Assembly.LoadFile(FormattableString.Invariant($@"{AppDomain.CurrentDomain.BaseDirectory}\TransferCoreDotNET.dll"));
                }
                catch (FileNotFoundException)
                {
                    // Nothing is cached here, so every later read of TransferCore tries to load
                    // the DLL again.
                    return null;
                }
                
                var coreType = coreAssembly.GetExportedTypes().Where(type => typeof(ITransferCoreDotNET).IsAssignableFrom(type)).FirstOrDefault();
                // create the instance of the type
                if (coreType != null)
                {
                    // If no matching type exists or the cast fails, the field stays null and the
                    // next call repeats the whole lookup.
                    _transferCore = coreAssembly.CreateInstance(coreType.FullName, false) as ITransferCoreDotNET;
                }
            }
            return _transferCore;
        }

        internal static void DeleteLegacyInstaller()
        {
            _legacyInstaller = null;
        }

        /// <summary>
        /// The arguments matter only on the first call after creation or deletion; later calls
        /// return the cached installer whatever values are passed.
        /// </summary>
        internal static LegacyInstaller GetLegacyInstaller(string brandName, TargetModelsHelper.TargetOS os, string targetName)
        {
            if (_legacyInstaller == null)
            {
                _legacyInstaller = new LegacyInstaller(brandName, os, targetName);
            }

            return _legacyInstaller;
        }

        private static ITransferManager CreateTransferManagerInstance()
        {
            if (_transferManager == null)
            {
                Assembly managerAssembly;

                try
                {
                    var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                    var path = Uri.UnescapeDataString(uri.Path);
                    // A 64-bit process loads TransferManager_x64.dll, a 32-bit one
                    // TransferManager.dll.
                    var platformSuffix = Environment.Is64BitProcess ? "_x64" : string.Empty;
                    managerAssembly = Assembly.LoadFile(FormattableString.Invariant($@"{AppDomain.CurrentDomain.BaseDirectory}\TransferManager{platformSuffix}.dll"));
                }
                catch (FileNotFoundException)
                {
                    return null;
                }

                var managerType = managerAssembly.GetExportedTypes().FirstOrDefault(type => typeof(ITransferManager).IsAssignableFrom(type));
                // create the instance of the type
                if (managerType != null)
                {
                    _transferManager = managerAssembly.CreateInstance(managerType.FullName, false) as ITransferManager;

                    // Initialize is called only on the call that creates the instance, and only if
                    // BrandName was set beforehand; a manager created earlier stays uninitialized.
                    if (_transferManager != null && _brandName != null)
                    {
                        var brandName = ConfigurationManager.AppSettings["BrandName"];
                        var appName = ConfigurationManager.AppSettings["AppName"];
                        var appVersion = ConfigurationManager.AppSettings["AppVersion"];
                        // With BrandName "B", AppName "App" and AppVersion "3" in app settings,
                        // the path becomes <cache root>\B\App V3.
                        var cachePath = Path.Combine(ProjectCachePathHelper.GetProjectCacheRootPath(), brandName, FormattableString.Invariant($@"{appName} V{appVersion}"));
                        _transferManager.Initialize(new List<string> { cachePath });
                    }
                }
            }
            return _transferManager;
        }
    }
}
