/*
 * Loads the transfer core and transfer manager implementations from DLLs in the application base
 * directory and hands out instances; values stored through the property setters are returned
 * instead. The manager is cached and, when BrandName is set, initialized with a log folder built
 * from app settings; the core is re-created on each read. A legacy installer is cached until
 * DeleteLegacyInstaller clears it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Bellero.UI.Shared.Helpers;
using TargetOS = Bellero.Modules.Download.TargetModelsHelper.TargetOS;
using TransferCoreDotNETInterface;
using TransferManagerInterface;

namespace Bellero.Modules.Download
{
    public static class TransferManagerInstanceProvider
    {
        private const string TransferCoreDotNetFileName = "TransferCoreDotNET.dll";
        private const string TransferManagerFileName = "TransferManager";
        private const string BrandNameKey = "BrandName";
        private const string AppNameKey = "AppName";
        private const string AppVersionKey = "AppVersion";

        public static string BrandName { get; set; }

        public static ITransferCoreDotNET TransferCore
        {
            get { return CreateTransferCoreInstance(); }
            set { _transferCore = value; }
        }

        public static ITransferManager TransferManager
        {
            get { return CreateTransferManagerInstance(); }
            set { _transferManager = value; }
        }

        internal static ITransferCoreDotNET CreateTransferCoreInstance()
        {
            Assembly coreAssembly = GetAssemblyDll(TransferCoreDotNetFileName);
            if (coreAssembly == null) return null;
            // The DLL is probed first, so a missing file yields null even when an instance was
            // injected.
            return _transferCore ?? GetAssemblyInstance<ITransferCoreDotNET>(coreAssembly);
        }

        internal static void DeleteLegacyInstaller()
        {
            _legacyInstaller = null;
        }

        internal static LegacyInstaller GetLegacyInstaller(TargetOS os, string targetName)
        {
            // Built on the first call only; later os and targetName arguments are ignored until
            // DeleteLegacyInstaller resets the field.
            return _legacyInstaller ?? (_legacyInstaller = new LegacyInstaller(BrandName, os, targetName));
        }

        private static ITransferManager CreateTransferManagerInstance()
        {
            if (_transferManager != null) return _transferManager;
            bool is64Bit = Environment.Is64BitProcess;
            // A 64-bit process loads TransferManager_x64.dll, a 32-bit one TransferManager.dll.
            string arch = is64Bit ? "_x64" : string.Empty;
            Assembly managerAssembly = GetAssemblyDll($"{TransferManagerFileName}{arch}.dll");
            if (managerAssembly == null) return null;
            _transferManager = GetAssemblyInstance<ITransferManager>(managerAssembly);
            // Initialize runs only if the BrandName property is non-null at first creation, though
            // the folder uses the BrandName app setting; setting the property later has no effect
            // once the manager is cached.
            if (_transferManager == null || BrandName == null)
                return _transferManager;

            var brandName = GetConfigValue(BrandNameKey);
            var appName = GetConfigValue(AppNameKey);
            var appVersion = GetConfigValue(AppVersionKey);
            var appPath = $"{appName} V{appVersion}";
            // Example: AppName Foo and AppVersion 2.1 give the folder <cache root>\<BrandName
            // setting>\Foo V2.1.
            var logPath = Path.Combine(ProjectCachePathHelper.GetProjectCacheRootPath(), brandName, FormattableString.Invariant($"{appPath}"));
            _transferManager.Initialize(new List<string> { logPath });
            return _transferManager;
        }

        private static Assembly GetAssemblyDll(string dllFile)
        {
            try
            {
                // Only FileNotFoundException is turned into null; any other load failure
                // propagates to the caller.
                return Assembly.LoadFile(FormattableString.Invariant($"{AppDomain.CurrentDomain.BaseDirectory}\\{dllFile}"));
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        private static T GetAssemblyInstance<T>(Assembly assemblyDll) where T : class
        {
            // Takes the first exported type assignable to T and creates it by full name through
            // its public parameterless constructor; null if no type matches.
            Type interfaceType = assemblyDll.GetExportedTypes().Where(type => typeof(T).IsAssignableFrom(type))
                                            .FirstOrDefault();
            if (interfaceType == null) return null;
            return assemblyDll.CreateInstance(interfaceType.FullName) as T;
        }

        private static string GetConfigValue(string key)
        {
            // Returns null for a key absent from appSettings.
            return ConfigurationManager.AppSettings[key];
        }

        private static LegacyInstaller _legacyInstaller;
        private static ITransferCoreDotNET _transferCore;
        private static ITransferManager _transferManager;
    }
}
