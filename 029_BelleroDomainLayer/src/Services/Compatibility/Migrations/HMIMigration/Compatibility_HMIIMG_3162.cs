/*
 * Adds a FullName entry to the properties of graphical objects saved in the project cache's
 * Screens and Contents folders. Migrate hands each folder to AddFullNameScreenObjectProperties,
 * which deserializes every .dat file whose path lacks "binding". That method names the properties
 * of the GraphicalObjects root, then walks its Children tree with IterateChildrenRecursive.
 * AddFullNameToProperty builds each name by joining the parent's full name and the property's Name
 * with dots, recursing into nested Value lists. Every file that deserializes to a dictionary is
 * written back, whether or not anything changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Utilities;
using JetBrains.Annotations;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    internal class Compatibility_HMIIMG_3162 : HMIMigrations.BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private readonly string _currentProjectCachePath;

        public Compatibility_HMIIMG_3162([NotNull] string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
            _currentProjectCachePath = currentProjectCachePath;
        }

        public void Migrate()
        {
            AddFullNameScreenObjectProperties(Path.Combine(_currentProjectCachePath, "Screens"));
            AddFullNameScreenObjectProperties(Path.Combine(_currentProjectCachePath, "Contents"));
        }

        /// <summary>
        /// Writes FullName on each property and descends into a non-empty Value list, passing the
        /// new full name as the prefix. For example, a property Font holding a child Size yields
        /// Font and then Font.Size. Existing FullName entries are overwritten, so rerunning gives
        /// the same result.
        /// </summary>
        private static void AddFullNameToProperty(IList<object> properties, string parentName)
        {
            foreach (IDictionary<string, object> property in properties)
            {
                var propertyFullName = GetFullName(parentName, GetName(property));
                property["FullName"] = propertyFullName;

                List<object> value;
                if (property.TryGetValue("Value", out value) && value != null && value.Count > 0)
                {
                    AddFullNameToProperty(value, propertyFullName);
                }
            }
        }

        /// <summary>
        /// An empty or whitespace parent marks a top-level property, whose full name is just its
        /// own name. Otherwise "Font" and "Size" join to "Font.Size".
        /// </summary>
        private static string GetFullName(string parentName, string name)
        {
            if (string.IsNullOrWhiteSpace(parentName))
            {
                return name;
            }

            return string.Join(".", parentName, name);
        }

        private static string GetName(IDictionary<string, object> property)
        {
            string name;
            property.TryGetValue("Name", out name);

            return name;
        }

        private void AddFullNameScreenObjectProperties(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            // Paths containing "binding" are skipped, so the *.binding.dat companions of each
            // screen are left alone.
            string[] savedFilePaths = Directory.GetFiles(directory, "*.dat").Where(f => !f.Contains("binding")).ToArray();
            foreach (string savedFilePath in savedFilePaths)
            {
                if (File.Exists(savedFilePath))
                {
                    IDictionary<string, object> deserializedScreen = JsonHelper.Deserialize(File.ReadAllText(savedFilePath)) as IDictionary<string, object>;

                    if (deserializedScreen != null)
                    {
                        IDictionary<string, object> GraphicalObjects;
                        List<object> Children;

                        // Only files that have GraphicalObjects with a Children entry get names
                        // added. Other files are still serialized and written back below.
                        if (deserializedScreen.TryGetValue("GraphicalObjects", out GraphicalObjects) && GraphicalObjects.TryGetValue("Children", out Children))
                        {
                            AddFullNameToProperties(GraphicalObjects);

                            foreach (IDictionary<string, object> child in Children)
                            {
                                IterateChildrenRecursive(child);
                            }
                        }

                        // The whole dictionary is serialized again and written as a single line;
                        // WriteAllLines ends it with a newline.
                        File.WriteAllLines(savedFilePath, new[]
                        {
                        JsonHelper.Serialize(deserializedScreen, false)
                    });
                    }
                }
            }
        }

        private void AddFullNameToProperties(IDictionary<string, object> childProp)
        {
            IList<object> propertiesValue;
            if (childProp.TryGetValue("Properties", out propertiesValue))
            {
                AddFullNameToProperty(propertiesValue, string.Empty);
            }
        }

        /// <summary>
        /// Only nodes without a Children entry get their Properties named. A node with Children is
        /// only descended into, so its own Properties are left alone. A node passed in that has no
        /// Children is treated as a leaf itself.
        /// </summary>
        private void IterateChildrenRecursive(IDictionary<string, object> prop)
        {
            IList<object> Children;
            if (prop.TryGetValue("Children", out Children))
            {
                foreach (IDictionary<string, object> child in Children)
                {
                    IList<object> grandChildren;
                    if (child.TryGetValue("Children", out grandChildren))
                    {
                        IterateChildrenRecursive(child);
                    }
                    else
                    {
                        AddFullNameToProperties(child);
                    }
                }
            }
            else
            {
                AddFullNameToProperties(prop);
            }
        }
    }
}
