// Stand-in for WPFLocalizeExtension's Providers (ILocalizationProvider, ResxLocalizationProviderBase,
// ResxLocalizationProvider) (outside library, not served by NuGet): looks a key "Assembly:Dictionary:Key" up in
// the resources "Assembly.Dictionary" embedded in the assembly named Assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace WPFLocalizeExtension.Providers
{
    /// <summary>
    /// The library's interface also offers the available cultures and provider events
    /// (ProviderChanged, ProviderError); this stub declares only the lookup.
    /// </summary>
    public interface ILocalizationProvider
    {
        object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture);
    }

    public abstract class ResxLocalizationProviderBase : DependencyObject, ILocalizationProvider
    {
        private readonly Dictionary<string, ResourceManager> resourceManagers = new Dictionary<string, ResourceManager>();

        /// <summary>The cultures a lookup may use; a culture outside them falls back to the neutral resources.</summary>
        public IList<CultureInfo> SearchCultures { get; set; }

        protected abstract string DefaultAssemblyOf(DependencyObject target);

        protected abstract string DefaultDictionaryOf(DependencyObject target);

        /// <summary>
        /// Unlike the library, whose provider raises its ProviderError event when a key cannot be
        /// resolved, this stub raises no event on any failure. It just returns null for an empty
        /// key, a missing assembly or dictionary name, an assembly or resource set that cannot be
        /// found, or a missing manifest resource.
        /// </summary>
        public object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            ParseKey(key, out var assembly, out var dictionary, out var resourceKey);
            assembly = assembly ?? DefaultAssemblyOf(target);
            dictionary = dictionary ?? DefaultDictionaryOf(target);
            if (string.IsNullOrEmpty(assembly) || string.IsNullOrEmpty(dictionary))
            {
                return null;
            }

            var manager = GetResourceManager(assembly, dictionary);
            if (manager == null)
            {
                return null;
            }

            if (SearchCultures != null && culture != null && !SearchCultures.Any(c => IsSelfOrParent(c, culture) || IsSelfOrParent(culture, c)))
            {
                culture = CultureInfo.InvariantCulture;
            }

            try
            {
                return manager.GetObject(resourceKey, culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        /// <summary>Splits "Assembly:Dictionary:Key", "Dictionary:Key" or "Key".</summary>
        public static void ParseKey(string input, out string assembly, out string dictionary, out string key)
        {
            var parts = input.Trim().Split(':');
            assembly = null;
            dictionary = null;
            if (parts.Length >= 3)
            {
                assembly = parts[0];
                dictionary = parts[1];
                key = string.Join(":", parts.Skip(2));
            }
            else if (parts.Length == 2)
            {
                dictionary = parts[0];
                key = parts[1];
            }
            else
            {
                key = parts[0];
            }
        }

        private static bool IsSelfOrParent(CultureInfo candidate, CultureInfo culture)
        {
            for (var c = culture; c != null && !Equals(c, CultureInfo.InvariantCulture); c = c.Parent)
            {
                if (Equals(c, candidate))
                {
                    return true;
                }
            }

            return false;
        }

        private ResourceManager GetResourceManager(string assemblyName, string dictionary)
        {
            var cacheKey = assemblyName + ":" + dictionary;
            lock (resourceManagers)
            {
                if (resourceManagers.TryGetValue(cacheKey, out var cached))
                {
                    return cached;
                }

                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
                if (assembly == null)
                {
                    try
                    {
                        assembly = Assembly.Load(new AssemblyName(assemblyName));
                    }
                    catch (Exception e) when (e is System.IO.IOException || e is BadImageFormatException)
                    {
                        return null;
                    }
                }

                var suffix = "." + dictionary + ".resources";
                var resourceName = assembly.GetManifestResourceNames()
                    .OrderBy(n => n == assemblyName + suffix ? 0 : 1)
                    .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.Ordinal) || n == dictionary + ".resources");
                var manager = resourceName == null ? null : new ResourceManager(resourceName.Substring(0, resourceName.Length - ".resources".Length), assembly);
                resourceManagers[cacheKey] = manager;
                return manager;
            }
        }
    }

    public class ResxLocalizationProvider : ResxLocalizationProviderBase
    {
        private static readonly ResxLocalizationProvider instance = new ResxLocalizationProvider();

        /// <summary>The assembly that keys without an assembly part are looked up in (inherited down the tree).</summary>
        public static readonly DependencyProperty DefaultAssemblyProperty = DependencyProperty.RegisterAttached(
            "DefaultAssembly", typeof(string), typeof(ResxLocalizationProvider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>The dictionary that keys without a dictionary part are looked up in (inherited down the tree).</summary>
        public static readonly DependencyProperty DefaultDictionaryProperty = DependencyProperty.RegisterAttached(
            "DefaultDictionary", typeof(string), typeof(ResxLocalizationProvider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static ResxLocalizationProvider Instance => instance;

        public static string GetDefaultAssembly(DependencyObject obj) => (string)obj.GetValue(DefaultAssemblyProperty);

        public static void SetDefaultAssembly(DependencyObject obj, string value) => obj.SetValue(DefaultAssemblyProperty, value);

        public static string GetDefaultDictionary(DependencyObject obj) => (string)obj.GetValue(DefaultDictionaryProperty);

        public static void SetDefaultDictionary(DependencyObject obj, string value) => obj.SetValue(DefaultDictionaryProperty, value);

        protected override string DefaultAssemblyOf(DependencyObject target)
        {
            return (target == null ? null : GetDefaultAssembly(target)) ?? Assembly.GetEntryAssembly()?.GetName().Name;
        }

        protected override string DefaultDictionaryOf(DependencyObject target)
        {
            return target == null ? "Resources" : GetDefaultDictionary(target) ?? "Resources";
        }
    }
}
