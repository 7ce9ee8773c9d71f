/*
 * Converts the font settings of supported screen objects into font resource references, both in
 * each screen or contents .dat file and in its companion .binding.dat file. Migrate runs
 * WriteBindingInFile over the Screens folder and then the Contents folder.
 * CheckForEachChildrenInGraphicaObject walks the graphical object children, and
 * ExtractFontTypeAndUpdate replaces each numeric font value with the dictionary built by
 * GetFontValuePropertyDictionary, yielding the object name and font number. UpdateBinding adds a
 * matching font binding to the binding file for each yielded pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// The migrators for HMIIMG-1642
    /// </summary>
    internal class Compatibility_HMIIMG_1642 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// Says where the numeric font sits. Type means inside the Value list of a property named
        /// Font, in an entry named Type. FontType means an entry named FontType directly among the
        /// properties. The member name, via ToString, is the Name that is looked up.
        /// </summary>
        private enum FontTypeEnumName
        {
            Type,
            FontType
        }

        private readonly string _currentProjectCachePath;

        /// <summary>
        /// Maps each object Type string to its font layout and, when not null, to the names of the
        /// properties whose Value lists hold the font; for example, ToggleSwitch fonts live under
        /// its on and off properties. Types absent from this map are left untouched, and lookups
        /// use the default case-sensitive comparer.
        /// </summary>
        private readonly IDictionary<string, Tuple<FontTypeEnumName, string[]>> _fontSupportedDict = new Dictionary<string, Tuple<FontTypeEnumName, string[]>>
        {
            { "TextBox", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, null) },
            { "WebBrowser", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.FontType, null) },
            { "ToggleSwitch", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, new []{"on", "off"}) },
            { "Switch", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, new [] { "press", "release" }) },
            { "StringDisplay", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, null) },
            { "NumericDisplay", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, null) },
            { "RecipeDropdownList", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, null) },
            { "N-StateLamp", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, new [] { "States" }) },
            { "IngredientViewer", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.FontType, null) },
            { "FileManager", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.FontType, null) },
            { "DropdownList", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.Type, null) },
            { "AlarmSummary", new Tuple<FontTypeEnumName, string[]>(FontTypeEnumName.FontType, null) },
        };

        public Compatibility_HMIIMG_1642(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
            _currentProjectCachePath = currentProjectCachePath;
        }

        public void Migrate()
        {
            // Each folder is handled independently, and a missing one is skipped by the
            // Directory.Exists check.
            WriteBindingInFile(GetScreenPath(_currentProjectCachePath));
            WriteBindingInFile(GetContentsPath(_currentProjectCachePath));
        }

        public void WriteBindingInFile(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            //iterate over dat file which is not a binding
            foreach (var file in Directory.GetFiles(directory, "*.dat").Where(f=>!f.Contains("binding")).ToArray())
            {
                // The loop filter drops any path containing binding, so Main.dat is processed here
                // and Main.binding.dat is reached only through UpdateBinding.
                var model = ScreenMigrator.Read(file);

                // A file with no GraphicalObjects, no Children list under it, or a null Children
                // value is not rewritten.
                if (!model.TryGetValue("GraphicalObjects", out IDictionary<string, object> graphicalObjects) ||
                    !graphicalObjects.TryGetValue("Children", out List<object> children) ||
                    children == null)
                {
                    continue;
                }
                

                //Check for each "children"
                var fonts = CheckForEachChildrenInGraphicaObject(children).ToList();
                // ToList forces the lazy iterator to run, and that run is what rewrites the font
                // values inside model. UpdateBinding is evaluated first, so the binding file is
                // read even when no font was found.
                if (UpdateBinding(fonts, file) || fonts.Count > 0)
                {
                    ScreenMigrator.Write(file, model);
                }
            }
        }

        /// <summary>
        /// Extract the font from each properties.
        /// </summary>
        /// <param name="children"></param>
        /// <returns></returns>
        private IEnumerable<KeyValuePair<string, int>> CheckForEachChildrenInGraphicaObject(List<object> children)
        {
            foreach (IDictionary<string, object> child in children)
            {
                if (child.TryGetValue("Type", out string objectType) &&
                    _fontSupportedDict.ContainsKey(objectType) &&
                    child.TryGetValue("Properties", out List<object> properties))
                {
                    var objectName = GetPropertyNameValue(child);
                    if (_fontSupportedDict[objectType].Item2 == null)
                    {
                        //get the font included in properties & update the child
                        var parsedProperty =
                            ExtractFontTypeAndUpdate(_fontSupportedDict[objectType].Item1, properties, objectName);

                        if (parsedProperty != null)
                        {
                            yield return parsedProperty.Value;
                        }
                    }
                    else
                    {
                        // For a ToggleSwitch this gives up to two lists, the Values of its on and
                        // off properties, so one object can yield two pairs with the same name.
                        var setOfproperties = GeEachLevelProperties(_fontSupportedDict[objectType].Item2, properties);
                        foreach (var propertyItem in setOfproperties)
                        {
                            // The N-StateLamp States value is a list of state entries, each with
                            // its own Value list holding a Font property, so it is searched one
                            // level deeper than on/off-style states.
                            if (objectType == "N-StateLamp")
                            {
                                //Get the property value directly
                                foreach (var item in propertyItem)
                                {
                                    // State entries without a Value list are skipped.
                                    if ((item as IDictionary<string, object>).TryGetValue("Value", out List<object> itemProperties))
                                    {
                                        var parsedStateProperty =
                                            ExtractFontTypeAndUpdate(_fontSupportedDict[objectType].Item1, itemProperties, objectName);

                                        if (parsedStateProperty != null)
                                        {
                                            yield return parsedStateProperty.Value;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //get the font included in the property value & update
                                var parsedProperty =
                                    ExtractFontTypeAndUpdate(_fontSupportedDict[objectType].Item1, propertyItem, objectName);

                                if (parsedProperty != null)
                                {
                                    yield return parsedProperty.Value;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each state name in order, takes the first property whose Name matches it ignoring
        /// case and collects that property's Value list. Names with no match or no Value list are
        /// skipped, so the result may be shorter than stateNames or empty. The list is built
        /// eagerly, unlike the caller's iterator.
        /// </summary>
        private IEnumerable<List<object>> GeEachLevelProperties(string[] stateNames, List<object> properties)
        {
            var result = new List<List<object>>();
            //Get the name of key
            foreach (var stateName in stateNames)
            {
                //Get the each state "value" from the properties
                var stateProperty =
                    properties.OfType<IDictionary<string, object>>().Where(property => string.Compare(GetPropertyNameValue(property), stateName, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();

                if (stateProperty != null)
                {
                    List<object> currentState = null;
                    if (stateProperty.TryGetValue("Value", out currentState))
                    {
                        result.Add(currentState);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Extract the Font information from each properties and updata
        /// </summary>
        /// <param name="fontStructureType"></param>
        /// <param name="properties"></param>
        /// <param name="objectName"></param>
        /// <returns>
        /// font, is adding properties. etc enabled, disabled, oncolor
        /// </returns>
        private KeyValuePair<string, int>? ExtractFontTypeAndUpdate(FontTypeEnumName fontStructureType, List<object> properties, string objectName)
        {
            // Locates the list holding the font entry for the given layout, overwrites that
            // entry's Value with a font resource dictionary, and reports the object name with the
            // font number.
            List<object> font = null;

            // For the Type layout, such as a TextBox, the font list is the Value of the property
            // named Font. If there is none, font stays null and the method returns null.
            if (fontStructureType == FontTypeEnumName.Type)
            {
                //Get the dictionary of font from properties
                var textBox_propertyDictionary =
                    properties.OfType<IDictionary<string, object>>().Where(property => GetPropertyNameValue(property) == "Font").FirstOrDefault();

                if (textBox_propertyDictionary != null && textBox_propertyDictionary.TryGetValue("Value", out List<object> fdict))
                {
                    font = fdict;
                }
            }
            else
            {
                font = properties;
            }

            //get "Type" of dictionary
            var typeDict =
                    font?.OfType<IDictionary<string, object>>().Where(property => GetPropertyNameValue(property) == fontStructureType.ToString()).FirstOrDefault();

            //Update the value of "FontType"
            if (typeDict != null && (typeDict.TryGetValue("Value", out long result)))
            {
                // Example: an entry {Name: Type, Value: 5} becomes {Name: Type, Value: {Type:
                // Resource, ResourceType: FontType, Source: {FontType: 5, Type: FontType}}}, and
                // the pair (objectName, 5) is returned.
                var fontDictionary = GetFontValuePropertyDictionary(result);

                typeDict["Value"] = fontDictionary;

                return new KeyValuePair<string, int>(objectName, (int)result);
            }
            return null;
        }

        /// <summary>
        /// Update the binding.dat.
        /// </summary>
        /// <param name="objectAndFont"></param>
        /// <param name="file"></param>
        /// <returns>The existancy changing</returns>
        private bool UpdateBinding(IEnumerable<KeyValuePair<string, int>> objectAndFont, string file)
        {
            // Every .dat in the path is replaced, so Screens\Main.dat becomes
            // Screens\Main.binding.dat.
            file = file.Replace(".dat", ".binding.dat");

            var result = false;

            var model = ScreenMigrator.Read(file);

            if (model.TryGetValue("Screen", out IDictionary<string, object> screen) &&
                screen.TryGetValue("Resource", out IDictionary<string, object> resource) &&
                resource.TryGetValue("Children", out List<object> children))
            {
                // If the binding structure is missing, this loop never runs and false is returned.
                foreach (var child in objectAndFont)
                {
                    // result becomes true as soon as one pair reaches a well-formed binding file,
                    // even if nothing ends up added, and the file is then rewritten.
                    result = true;
                    // Binding entries are matched by Name against the object name, and with
                    // duplicate names only the first is used. When a ToggleSwitch yields two
                    // pairs, the second finds the entry the first one created.
                    var targetChild = children.OfType<IDictionary<string, object>>().Where(property => GetPropertyNameValue(property) == child.Key).FirstOrDefault();

                    var fontProperty = new Dictionary<string, object>()
                            {
                                { "Name", "Type" },
                                { "Value", GetFontValuePropertyDictionary(child.Value) }
                            };

                    if (targetChild == null)
                    {
                        var childBinding = new Dictionary<string, object> {
                            { "Name", child.Key },
                            { "Properties", new List<object>() { fontProperty }}
                        };

                        children.Add(childBinding);
                    }
                    else
                    {
                        if (targetChild.TryGetValue("Properties", out List<object> childProerties))
                        {
                            // Within an existing entry, fontProperty is appended only when no
                            // property's Name equals the object name. An entry without a
                            // Properties list gets nothing.
                            targetChild = childProerties.OfType<IDictionary<string, object>>().Where(property => GetPropertyNameValue(property) == child.Key).FirstOrDefault();
                            //add new one
                            if (targetChild == null)
                            {
                                childProerties.Add(fontProperty);
                            }
                        }
                    }
                }
            }

            if (result)
            {
                ScreenMigrator.Write(file, model);
            }

            return result;
        }

        #region Utility

        /// <summary>
        /// Returns the Name value via ToString, or an empty string when there is no Name key.
        /// Because callers compare this result, an unnamed entry matches an object whose name is
        /// empty.
        /// </summary>
        private string GetPropertyNameValue(IDictionary<string, object> property)
        {
            if (property.TryGetValue("Name", out var name))
            {
                return name.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Return the property for font
        /// The form is "{}, {}"
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        private Dictionary<string, object> GetFontValuePropertyDictionary(long font)
        {
            // The inner Source dictionary carries the numeric font tagged as FontType, and the
            // outer one marks it as a resource reference. For font 2: {Type: Resource,
            // ResourceType: FontType, Source: {FontType: 2, Type: FontType}}. New dictionaries are
            // built on each call, so no two entries share one.
            var value = new Dictionary<string, object>
            {
                 { "FontType", font},
                 { "Type", "FontType" },
            };

            return new Dictionary<string, object>
            {
                { "Type", "Resource" },
                { "ResourceType", "FontType" },
                { "Source", value },
            };
        }

        /// <summary>
        /// Gets the contents path used by the current project.
        /// </summary>
        /// <param name="currentProjectCachePath">The current project cache path.</param>
        /// <returns></returns>
        private string GetContentsPath(string currentProjectCachePath)
        {
            return currentProjectCachePath + @"\\Contents";
        }

        /// <summary>
        /// Gets the screen path used by the current project.
        /// </summary>
        /// <param name="currentProjectCachePath">The current project cache path.</param>
        /// <returns></returns>
        private string GetScreenPath(string currentProjectCachePath)
        {
            return currentProjectCachePath + @"\\Screens";
        }
        #endregion
    }
}
