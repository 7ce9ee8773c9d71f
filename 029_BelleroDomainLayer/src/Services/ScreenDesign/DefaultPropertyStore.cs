/*
 * Caches property lists per type name in a single process-wide instance, building each list on
 * first request from a property factory and a script object and returning the cached list
 * afterwards. Three dictionaries hold ordinary defaults, global defaults and private properties.
 * GetDefaults and GetGlobalDefaults fill theirs under a static lock, while GetPrivateProperties
 * and the two lookup methods use no lock. The lookup methods only return what the matching Get
 * call has already cached. ClearDefaultStore empties all three caches, so later calls rebuild from
 * the factory.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using System.Windows;
using System.Windows.Ink;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    [Serializable]
    class DefaultPropertyStore : IDefaultPropertyStore
    {
        /// <summary>
        /// Static, so singleton creation and both locked Get methods all take the same lock.
        /// </summary>
        private static object lockObject = new object();

        private Dictionary<string, IList<IProperty>> _defaultsCollection = new Dictionary<string, IList<IProperty>>();
        private Dictionary<string, IList<IProperty>> _globalDefaultsCollection = new Dictionary<string, IList<IProperty>>();
        private Dictionary<string, IList<IProperty>> _privateCollection = new Dictionary<string, IList<IProperty>>();
        /// <summary>
        /// Created lazily by GetInstance; the private constructor leaves that as the only way to
        /// get an instance.
        /// </summary>
        private static DefaultPropertyStore _instance = null;

        private DefaultPropertyStore()
        {
        }

        public static IDefaultPropertyStore GetInstance()
        {
            // Checking for null inside the lock stops two threads from each creating an instance.
            lock (lockObject)
            {
                if (_instance == null)
                    _instance = new DefaultPropertyStore();

                return _instance;
            }
        }

        public void ClearDefaultStore()
        {
            // Each type's list is rebuilt through the factory the next time its Get method is
            // called.
            _defaultsCollection.Clear();
            _globalDefaultsCollection.Clear();
            _privateCollection.Clear();
        }

        public IEnumerable<IProperty> GetDefaultProperties(string type)
        {
            IList<IProperty> result;
            // TryGetValue leaves result null when GetDefaults has not cached the type, so callers
            // get null rather than an empty list.
            _defaultsCollection.TryGetValue(type, out result);
            return result;
        }

        public IEnumerable<IProperty> GetDefaults(IPropertyFactory propFactory, string type, dynamic script)
        {
            lock (lockObject)
            {
                // This empty list is a new one each time and is never cached.
                if (propFactory == null || string.IsNullOrWhiteSpace(type))
                    return new List<IProperty>();

                // Returns the cached list itself, so every caller shares one IList instance for
                // the type.
                if (_defaultsCollection.ContainsKey(type))
                    return _defaultsCollection[type];

                IList<IProperty> properties;

                var key = GetDefaultKey(type);
                // The key is empty for any type other than Frame or Slider. Such types take the
                // script's PropertyDefinition/PropertyValues properties, with the factory's
                // BelleroPropertyDefinition list appended.
                if (string.IsNullOrWhiteSpace(key))
                {
                    properties = GetDefaultProperties(propFactory, "PropertyDefinition", "PropertyValues", script);
                    IList<IProperty> moreProperties = propFactory.GetProperties(
                        new ScriptAccessInformation(script, "BelleroPropertyDefinition")
                        );
                    // A null list from the factory is treated as nothing to append.
                    foreach (var p in moreProperties ?? new List<IProperty>())
                    {
                        properties.Add(p);
                    }
                }
                else
                    properties = propFactory.GetGlobalProperties(key);

                // This Add runs only after ContainsKey returned false under the same lock, so the
                // key cannot already be present.
                _defaultsCollection.Add(type, properties);

                return _defaultsCollection[type];
            }
        }

        public IEnumerable<IProperty> GetGlobalDefaultProperties(string type)
        {
            IList<IProperty> result;
            _globalDefaultsCollection.TryGetValue(type, out result);
            return result;
        }

        public IEnumerable<IProperty> GetGlobalDefaults(IPropertyFactory propFactory, string type)
        {
            lock (lockObject)
            {
                if (propFactory == null)
                    return new List<IProperty>();

                // The type must be non-null, because Dictionary.ContainsKey throws
                // ArgumentNullException for null.
                if (!_globalDefaultsCollection.ContainsKey(type))
                {
                    var key = GetGlobalDefaultKey(type);
                    // Whatever the factory returns is cached, null included, until
                    // ClearDefaultStore runs.
                    _globalDefaultsCollection.Add(type, propFactory.GetGlobalProperties(key));
                }

                return _globalDefaultsCollection[type];
            }
        }

        /// <summary>
        /// Runs without the lock, unlike the other two Get methods.
        /// </summary>
        public IEnumerable<IProperty> GetPrivateProperties(IPropertyFactory propFactory, string type, dynamic script)
        {
            if (propFactory == null)
                return new List<IProperty>();

            if (!_privateCollection.ContainsKey(type))
            {
                // Only a script with both entries fills the cache. Otherwise nothing is stored,
                // and each call reads the script again and returns a new empty list.
                if (script.ContainsKey("PrivatePropertyDefinition") && script.ContainsKey("PrivatePropertyValues"))
                {
                    // The definition entry is invoked as a function, while the values entry is
                    // read as a table. A failed cast gives null through as.
                    var scriptPropertyTable = script.Invoke("PrivatePropertyDefinition") as IScriptTable;
                    var scriptValuesTable = script["PrivatePropertyValues"] as IScriptTable;
                    var propertiesData = CommonHelper.GetPropertiesDataFromScript(scriptPropertyTable, scriptValuesTable);

                    _privateCollection.Add(type, propFactory.GetPropertiesFromData(new Dictionary<string, object>
                    { 
                        {"Properties", propertiesData }
                    }));
                }
            }

            if (!_privateCollection.ContainsKey(type))
            {
                IList<IProperty> result = new List<IProperty>();
                return result;
            }

            return _privateCollection[type];
        }

        private string GetDefaultKey(string type)
        {
            string key = "";
            ObjectType objectType;
            // The parse ignores case, so "frame" matches Frame. A type that does not parse, or
            // parses to another member, keeps the empty key.
            if (Enum.TryParse(type, true, out objectType))
            {
                switch (objectType)
                {
                    case ObjectType.Frame:
                        key = "FramePropertyDefinition";
                        break;
                    case ObjectType.Slider:
                        key = "SliderPropertyDefinition";
                        break;
                }
            }
            return key;
        }

        private IList<IProperty> GetDefaultProperties(IPropertyFactory propFactory, string definitionName, string valuesName, dynamic script)
        {
            IList<IProperty> defaultProperties = null;
            // If either script entry is missing, the factory's PropertyDefinition list is used
            // instead.
            if (script.ContainsKey(definitionName) && script.ContainsKey(valuesName))
            {
                var scriptPropertyTable = script.Invoke(definitionName) as IScriptTable;
                var scriptValuesTable = script[valuesName] as IScriptTable;
                var propertiesData = CommonHelper.GetPropertiesDataFromScript(scriptPropertyTable, scriptValuesTable);

                defaultProperties = propFactory.GetPropertiesFromData(new Dictionary<string, object>
                { 
                    {"Properties", propertiesData }
                });
            }

            // The ?? also covers GetPropertiesFromData returning null.
            return defaultProperties ?? propFactory.GetProperties(new ScriptAccessInformation(script, "PropertyDefinition"));
        }

        private string GetGlobalDefaultKey(string type)
        {
            // Types other than Form, Panel, ImageWall and Document use this shared key. For those
            // four, the type string is prefixed as passed, so "panel" gives
            // "panelGlobalPropertyDefinition" and not "PanelGlobalPropertyDefinition".
            string key = "GlobalPropertyDefinition";
            ScreenDesignItemType screenDesignItem;
            if (Enum.TryParse(type, true, out screenDesignItem))
            {
                switch (screenDesignItem)
                {
                    case ScreenDesignItemType.Form:
                    case ScreenDesignItemType.Panel:
                    case ScreenDesignItemType.ImageWall:
                    case ScreenDesignItemType.Document:
                        key = type + "GlobalPropertyDefinition";
                        break;
                }
            }
            return key;
        }
    }
}
