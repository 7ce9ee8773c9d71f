/*
 * Finds graphic-object binding sources that match a dotted search expression such as
 * "Button1.Fill.Color". The first segment is the object key, which may contain wildcards. The
 * other segments are a property path, compared in order with the path flattened from each source's
 * "Property" values. GetBindingFromStore scans every panel in the store. GetBindingSource reads
 * the panel type and id from the binding values and searches only that panel.
 * IsGraphicalObjectMatching tests a single source against a key and path from
 * GetKeyAndPropertiesFromExpression.
 */
using Bellero.DomainLayer.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic
{
    class GraphicObjectExtractionLogic
    {
        /// <summary>
        /// Searches every panel in the graphic-object store and returns null if there is no
        /// implementor or no search text.
        /// </summary>
        public static IList<IBindingSource> GetBindingFromStore(IDictionary<string, object> bindingSource, string searchText, ITargetService targetService, GraphicObjectBindingImp graphicObjectBindingImp)
        {
            if (graphicObjectBindingImp == null || string.IsNullOrEmpty(searchText))
            {
                return null;
            }

            var searchResult = new List<IBindingSource>();

            // For "Button1.Fill.Color" the key is "Button1" and the properties are ["Fill",
            // "Color"]; a text with no dot gives an empty property list.
            string[] source = searchText.Split('.');
            List<string> properties = source.Skip(1).ToList();
            string searchKey = source[0];

            // Copies the store into a dictionary that uses GraphicPairCollectionComparer for key
            // equality.
            var graphicObjectSourceCollection = new Dictionary<BindingSourceKeyValuePair, BindingSourceDictionary<string, IBindingSource>>(graphicObjectBindingImp.GraphicObjectSourceCollection, new GraphicPairCollectionComparer());

            foreach (var dict in graphicObjectSourceCollection)
            {
                foreach (var search in dict.Value)
                {
                    // A wildcard key that matches by regex, or an exact key, takes every source
                    // under that name, but only when the expression has no property path.
                    if (SearchHelper.HasWildChar(searchKey) && Regex.IsMatch(search.Key, SearchHelper.SpecialCharacters(SearchHelper.ReplaceWildcardWithValidPattern(searchKey))) || search.Key == searchKey)
                    {
                        if (!properties.Any())
                        {
                            searchResult.AddRange(search.Value);
                        }

                    }

                    // An exact key also takes each source whose flattened "Property" values equal
                    // the requested path, in the same order; a wildcard key never reaches this
                    // step.
                    if (search.Key == searchKey)
                    {
                        foreach (IBindingSource sourceFormStore in search.Value)
                        {
                            IDictionary<string, object> propertySourceValue;

                            if (sourceFormStore.SourceValue != null && sourceFormStore.SourceValue.TryGetValue("Property", out propertySourceValue))
                            {
                                var tempProperties = new List<string>();
                                SearchHelper.GetProperties(propertySourceValue, tempProperties);
                                if (properties.SequenceEqual(tempProperties))
                                {
                                    searchResult.Add(sourceFormStore);
                                }
                            }
                        }
                    }

                }
            }
            return searchResult;
        }

        /// <summary>
        /// Splits an expression the same way the search methods do, e.g. "Lamp.State" gives "Lamp"
        /// and returns ["State"] through properties.
        /// </summary>
        public static string GetKeyAndPropertiesFromExpression(string expression, out IList<string> properties)
        {
            string[] source = expression.Split('.');
            properties = source.Skip(1).ToList();
            string searchKey = source[0];
            return searchKey;
        }

        /// <summary>
        /// A source without a "Property" entry never matches. A wildcard key matches by name only
        /// when no property path is given. An exact key with a path also needs the flattened
        /// properties to match in order.
        /// </summary>
        public static bool IsGraphicalObjectMatching(IBindingSource bindingSource, string key, IList<string> properties)
        {
            string elementName;
            bindingSource.SourceValue.TryGetValue("Name", out elementName);
            IDictionary<string, object> propertySource;

            if (bindingSource.SourceValue.TryGetValue("Property", out propertySource))
            {
                if (SearchHelper.HasWildChar(key) && Regex.IsMatch(elementName, SearchHelper.SpecialCharacters(SearchHelper.ReplaceWildcardWithValidPattern(key))))
                {
                    if (properties.Any())
                        return false;

                    return true;
                }

                if (key == elementName)
                {
                    if (properties.Any())
                    {
                        var tempProperties = new List<string>();
                        SearchHelper.GetProperties(propertySource, tempProperties);
                        return properties.SequenceEqual(tempProperties);
                    }

                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Returns null unless the binding values carry both "Type" and "PanelId"; those two
        /// identify the one panel to search.
        /// </summary>
        internal static IList<IBindingSource> GetBindingSource(IDictionary<string, object> bindingSource, string source, ITargetService targetService, GraphicObjectBindingImp graphicObjectBindingImp)
        {
            if (bindingSource == null)
            {
                return null;
            }

            string panelType;
            if (!bindingSource.TryGetValue("Type", out panelType))
            {
                return null;
            }


            int panelId;
            if (!bindingSource.TryGetValue("PanelId", out panelId))
            {
                return null;
            }


            return GetExpressionOutOfSearchKeyword(source, panelId, panelType, graphicObjectBindingImp);
        }

        /// <summary>
        /// Returns null for empty text or an unknown panel; otherwise returns a list, which may be
        /// empty.
        /// </summary>
        private static IList<IBindingSource> GetExpressionOutOfSearchKeyword(string searchText, int panelId, string panelType, GraphicObjectBindingImp graphicObjectBindingImp)
        {
            var searchResult = new List<IBindingSource>();

            if (string.IsNullOrEmpty(searchText))
            {
                return null;
            }

            string[] source = searchText.Split('.');
            List<string> properties = source.Skip(1).ToList();
            string searchKey = source[0];

            var graphicObjectSourceCollection = new Dictionary<BindingSourceKeyValuePair, BindingSourceDictionary<string, IBindingSource>>(graphicObjectBindingImp.GraphicObjectSourceCollection, new GraphicPairCollectionComparer());

            BindingSourceDictionary<string, IBindingSource> elementNameStore;
            // The panel key needs both the id and the type name, e.g. Id 4 and Name "Main".
            if (!graphicObjectSourceCollection.TryGetValue(new BindingSourceKeyValuePair { Id = panelId, Name = panelType }, out elementNameStore))
            {
                return null;
            }

            foreach (var search in elementNameStore)
            {
                // Unlike GetBindingFromStore, a wildcard key here takes all matching sources even
                // when the expression has a property path.
                if (SearchHelper.HasWildChar(source[0]))
                {
                    string regexPattern = SearchHelper.ReplaceWildcardWithValidPattern(searchKey);

                    if (Regex.IsMatch(search.Key, SearchHelper.SpecialCharacters(regexPattern)))
                    {
                        WeakCollection<IBindingSource> sources = search.Value;

                        if (sources != null)
                        {
                            searchResult.AddRange(sources);
                        }
                    }
                }
                else if (search.Key == searchKey)
                {
                    // An exact key keeps sources whose element name is the full dotted expression;
                    // with no properties it keeps every source under that name, as GetBindingFromStore does.
                    IList<IBindingSource> sourceFormStore = SearchHelper.ConvertToList(search.Value, b => !properties.Any() || b.ElementName == searchText);

                    if (sourceFormStore != null)
                    {
                        searchResult.AddRange(sourceFormStore);
                    }
                }
            }
            return searchResult;
        }
    }
}
