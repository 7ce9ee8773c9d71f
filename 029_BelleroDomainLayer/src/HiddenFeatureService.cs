using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Service to check whether a given feature is supported for a given project in this brand.
    /// Hidden features are identified as those that are NOT available in a particular brand.
    /// Note : Please provide proper exception error message if you are going to change this code
    /// as this service rely on the data under Data/Configs/HiddenFeatures.dat to find out
    /// whether the functionality is applicable for this project or not
    /// </summary>
    public class HiddenFeatureService : IHiddenFeatureService
    {
        /// <summary>
        /// Gets the hidden features list based on the config file
        /// </summary>
        public IReadOnlyDictionary<string, bool> HiddenFeatures { get; }

        /// <summary>
        /// Gets the property to maintain error message to display using hidden features
        /// </summary>
        public IDictionary<string, string> ErrorMessages {get; private set; }

        /// <summary>
        /// Default constructor - this class cant be instantiated without dependencies.
        /// Hence, retrieving hidden features in the constructor.
        /// </summary>
        public HiddenFeatureService()
        {
            // The file is read once, when the service is constructed. Changes made to it later are
            // not seen by this instance.
            HiddenFeatures = new ReadOnlyDictionary<string, bool>(LoadHiddenFeatures());
        }

        /// <summary>
        /// Method to load feature hidden info from data file to a dictionary list
        /// </summary>
        /// <returns>List of hidden features</returns>
        private static IDictionary<string, bool> LoadHiddenFeatures()
        {
            var hiddenFeatures = new Dictionary<string, bool>();
            // The data path depends on the executable's base directory and the brand setting in
            // AppSettings.
            var applicationEnv = new ApplicationEnvService(AppDomain.CurrentDomain.BaseDirectory, new BrandProvider(ConfigurationManager.AppSettings));
            var featureFile = Path.Combine(applicationEnv.ApplicationBelleroDataPath, "Configs", "HiddenFeatures.dat");
            if (!File.Exists(featureFile))
            {
                // This should have not happened. Please investigate...
                return hiddenFeatures;
            }
            // The second argument lets the reader detect the encoding from a byte order mark.
            using (var reader = new StreamReader(featureFile, true))
            {
                var document = XDocument.Load(reader);
                // Rewritten the condition to add clarity on the reasons this logic is failing
                if (null == document.Element("Features"))
                {
                    // This should have not happened either! There seems to be something wrong with the data file.
                    return hiddenFeatures;
                }
                foreach (var feature in document.Elements("Features")?.Elements())
                {
                    // A feature whose IsHidden attribute is missing or not a valid boolean is
                    // skipped, so it counts as not hidden.
                    if (bool.TryParse(feature.Attribute("IsHidden")?.Value ?? string.Empty, out var isHidden))
                    {
                        // Matching is by local name only and is case-sensitive. If a name appears
                        // twice, the last one wins.
                        hiddenFeatures[feature.Name.LocalName] = isHidden;
                    }
                }
            }

            return hiddenFeatures;
        }

        /// <summary>
        /// Method to tell weather a given feature is hidden in this specific brand or not.
        /// </summary>
        /// <param name="featureName">Feature name to check</param>
        /// <returns>True if feature is hidden. False otherwise.</returns>
        public bool IsFeatureHidden(string featureName)
        {
            // A feature that is not listed is treated as visible, never as hidden.
            return HiddenFeatures.TryGetValue(featureName, out var isHidden) && isHidden;
        }
        /// <summary>
        /// Method to add error messages
        /// </summary>
        /// <param name="key">Error message key</param>
        /// <param name="data">Error message</param>
        public void AddErrorMessage(string key,string data)
        {
            // The dictionary is created on the first add, so ErrorMessages stays null until a
            // message has been added.
            if (null == ErrorMessages)
            {
                ErrorMessages = new Dictionary<string, string>();
            }
            // Adding a key that already exists overwrites the earlier message instead of throwing.
            ErrorMessages[key] = data;

        }
    }

    /// <summary>
    /// Service to connect SQLite data base
    /// </summary>
    public class SQLiteConnector : IDbConnector
    {
        /// <summary>
        /// Method to connect to SQLite data base
        /// </summary>
        /// <param name="path">Path to connect</param>
        /// <returns>Returns a connection to SQLite data base</returns>
        public System.Data.IDbConnection GetConnection(string path)
        {
            // A null or empty path returns null instead of throwing, so callers have to check the
            // result for null.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            try
            {
                // The connection is only constructed here, not opened, and the caller owns it and
                // must dispose it. The path is concatenated into the connection string as is.
                var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + path);
                return connection;
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Class for converting variable object
    /// </summary>
    public class VariableLuaObject
    {
        public int VariableId { get; set; }
        public string VariableName { get; set; }
        public string PropertyName { get; set; }
    }
}
