using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Codeplex.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// Defines a set of commonly used methods shared by multiple classes.
    /// </summary>
    internal class Common
    {
        private const string CmdExpression = "EXPRESSION:";
        private const string CmdList = "LIST:";

        #region Public Methods

        /// <summary>
        /// Converts the XML content according to the language supported.
        /// </summary>
        /// <param name="xContent">The XML content to be converted.</param>
        /// <param name="fileBase">The base name of the file.</param>
        /// <param name="langExt">The language extension.</param>
        /// <returns> A converted string according to the language supported </returns>
        /// <exception cref="ArgumentNullException">xContent;</exception>
        /// <exception cref="ArgumentException">xContent ;cannot be empty</exception>
        /// <exception cref="ArgumentNullException">fileBase;</exception>
        /// <exception cref="ArgumentException">fileBase ;cannot be empty</exception>
        public static string XDocLangConversion(string xContent, string fileBase, string langExt)
        {
            if (xContent == null)
            {
                throw new ArgumentNullException(nameof(xContent));
            }

            if (xContent.Length == 0)
            {
                throw new ArgumentException("xContent :: cannot be empty", nameof(xContent));
            }

            if (fileBase == null)
            {
                throw new ArgumentNullException(nameof(fileBase));
            }

            if (fileBase.Length == 0)
            {
                throw new ArgumentException("fileBase :: cannot be empty", nameof(fileBase));
            }

            // A missing or unreadable language file is not an error: conversion then only strips
            // the StringID attributes.
            XPathDocument langDoc;
            try
            {
                // The file name is fileBase with langExt appended directly, so langExt must carry
                // its own separator, e.g. "Screen" + ".en" gives "Screen.en".
                langDoc = new XPathDocument(fileBase + langExt);
            }
            catch
            {
                langDoc = null;
            }

            return XDocLangConversion(xContent, langDoc);
        }

        /// <summary>
        /// Converts the XML content to the specified language resource.
        /// </summary>
        /// <param name="xContent">The XML content.</param>
        /// <param name="langRes">The language resource.</param>
        /// <returns>a converted string according to the language supported</returns>
        /// <exception cref="ArgumentNullException">xContent</exception>
        /// <exception cref="ArgumentException">xContent :: cannot be empty</exception>
        public static string XDocLangConversion(string xContent, string langRes)
        {
            if (xContent == null)
            {
                throw new ArgumentNullException(nameof(xContent));
            }

            if (xContent.Length == 0)
            {
                throw new ArgumentException("xContent :: cannot be empty", nameof(xContent));
            }

            XPathDocument langDoc;
            try
            {
                if (string.IsNullOrEmpty(langRes))
                {
                    langDoc = null;
                }
                else
                {
                    using (System.IO.StringReader sr = new System.IO.StringReader(langRes))
                    {
                        langDoc = new XPathDocument(sr);
                    }
                }
            }
            catch
            {
                langDoc = null;
            }

            return XDocLangConversion(xContent, langDoc);
        }

        /// <summary>
        /// Converts the XPath node according to the language supported.
        /// </summary>
        /// <param name="xContent">The XML content to be converted.</param>
        /// <param name="fileBase">The base name of the file.</param>
        /// <param name="langExt">The language extension.</param>
        /// <returns> A converted XPath mode </returns>
        /// <exception cref="ArgumentNullException">xContent;</exception>
        public static XPathNavigator XDocLangConversionNode(XPathNavigator xContent, string fileBase, string langExt)
        {
            if (xContent == null)
            {
                throw new ArgumentNullException(nameof(xContent));
            }

            string orignalOuterXML = xContent.OuterXml;
            string returnXmlString = XDocLangConversion(orignalOuterXML, fileBase, langExt);
            if (string.IsNullOrEmpty(returnXmlString))
            {
                return null;
            }

            using (System.IO.StringReader sr = new System.IO.StringReader(returnXmlString))
            {
                XPathDocument langXpathDoc = new XPathDocument(sr);
                XPathNavigator langXpathNav = langXpathDoc.CreateNavigator();
                // The navigator is moved from the document root onto the first element, so callers
                // see the converted element itself.
                langXpathNav.MoveToChild(XPathNodeType.Element);
                return langXpathNav;
            }
        }

        #endregion Public Methods

        #region Public Methods

        /// <summary>
        /// Runs an XPath expression or a list query on the <paramref name="root"/> XML node and returns the result
        /// as a string.
        /// </summary>
        /// <param name="root">The root XML node.</param>
        /// <param name="query">The query expression.</param>
        /// <returns>The result of the query as a string.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when any <paramref name="root"/> or <paramref name="query"/> are null.
        /// </exception>
        public static string XPathQuery(XPathNavigator root, string query)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // The prefix check is ordinal and case-sensitive, so "expression:" falls through to
            // the plain single-node query.
            if (query.StartsWith(CmdExpression, StringComparison.Ordinal))
            {
                // Evaluate can return a number, boolean, string or node iterator; ToString on a
                // number uses the current culture, so "1.5" may come back as "1,5".
                object result = root.Evaluate(query.Substring(CmdExpression.Length));
                return result?.ToString();
            }

            if (query.StartsWith(CmdList, StringComparison.Ordinal))
            {
                query = query.Substring(CmdList.Length);
                XPathNodeIterator xpni = root.Select(query);
                // A "LIST:" query returns every selected node's string value wrapped as
                // <List><Element>value</Element>...</List>, or an empty string when nothing
                // matches, so callers can tell no match from an empty list.
                return xpni.Count <= 0
                    ? string.Empty
                    : new XElement("List",
                        xpni.Cast<XPathNavigator>().Select(p => new XElement("Element", p.Value))).ToString();
            }

            XPathNavigator firstNode = root.SelectSingleNode(query);
            if (firstNode == null)
            {
                return string.Empty;
            }

            // Attribute and text nodes give their bare value; element nodes give their markup, so
            // the caller must know which kind the query selects.
            return firstNode.NodeType == XPathNodeType.Attribute || firstNode.NodeType == XPathNodeType.Text
                ? firstNode.Value
                : firstNode.OuterXml;
        }

        /// <summary>
        /// Processes the node language.
        /// </summary>
        /// <param name="xe">The XML element.</param>
        /// <param name="langInfo">The language information.</param>
        private static void Process1NodeLang(XElement xe, Dictionary<string, string> langInfo)
        {
            // Each element whose StringID matches a resource entry has its whole content replaced
            // by the translated text, which also drops any child elements.
            XAttribute idAttribute = xe.Attribute("StringID");
            if (!string.IsNullOrEmpty(idAttribute?.Value))
            {
                if (langInfo.TryGetValue(idAttribute.Value, out string value))
                {
                    xe.Value = value;
                }

                // The StringID attribute is removed even when no translation is found, so a second
                // pass over the output never translates again.
                idAttribute.Remove();
            }

            // Descendants is already recursive and the caller also walks every descendant, so each
            // nested element is visited more than once; this is harmless only because the StringID
            // is removed on the first visit.
            foreach (XElement element in xe.Descendants())
            {
                Process1NodeLang(element, langInfo);
            }
        }

        /// <summary>
        /// Converts the XML content according to the language supported.
        /// </summary>
        /// <param name="xContent">The XML content to be converted.</param>
        /// <param name="langDoc">The language document.</param>
        /// <returns>      A converted string according to the language supported     </returns>
        private static string XDocLangConversion(string xContent, XPathDocument langDoc)
        {
            try
            {
                Dictionary<string, string> langInfo = new Dictionary<string, string>();
                if (langDoc != null)
                {
                    foreach (XPathNavigator xpath in langDoc.CreateNavigator().Select("/StringResource/String"))
                    {
                        string id = xpath.GetAttribute("ID", string.Empty);
                        // The first entry for an ID wins; later duplicates and blank IDs are
                        // ignored.
                        if (!string.IsNullOrWhiteSpace(id) && !langInfo.ContainsKey(id))
                        {
                            langInfo.Add(id, xpath.Value);
                        }
                    }
                }

                XDocument xDoc = XDocument.Parse(xContent);
                // Without a language document the dictionary stays empty, so StringID attributes
                // are still stripped and the content keeps its original text.
                foreach (XElement element in xDoc.Descendants())
                {
                    Process1NodeLang(element, langInfo);
                }

                return xDoc.ToString();
            }
            catch
            {
                // Any parse failure yields an empty string rather than an exception; the navigator
                // overload turns that into a null result.
                return string.Empty;
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Creates the default data.
        /// </summary>
        /// <param name="properties">The parameter.</param>
        /// <returns></returns>
        public static IList<object> CreateDefaultData(IPropertyCollection properties)
        {
            List<object> defaultsDataList = new List<object>();
            if (properties?.Defaults != null)
            {
                // Defaults with a null value are left out of the saved data.
                foreach (IProperty property in properties.Defaults.Where(x => x.Value != null))
                {
                    defaultsDataList.Add(property.GetSaveDictionary());
                }
            }

            return defaultsDataList;
        }

        /// <summary>
        /// Disposes the data properties.
        /// </summary>
        /// <param name="dataProps">The data properties.</param>
        /// <param name="Properties">The properties.</param>
        public static void DisposeDataProperties(IList<IProperty> dataProps, IPropertyCollection Properties)
        {
            if (dataProps != null)
            {
                // Each property is handed to Properties before the list itself is disposed, when
                // the list type supports it.
                dataProps.ForEach(p => Properties.Add(p));
            }

            (dataProps as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Gets the alarm binding source properties.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="alarm">The alarm.</param>
        /// <returns></returns>
        public static object GetAlarmBindingSourceProperties(IBindingSource source, IAlarm alarm)
        {
            IDictionary<string, object> property = null;
            if (source?.SourceValue != null &&
                source.SourceValue.TryGetValue("Property", out var propertyValue) && (property = propertyValue as IDictionary<string, object>) != null) // Verify if it's Valid Property Type
            {
                property.TryGetValue("Name", out object pName);
                if (pName?.ToString() == "Message")
                {
                    // For a "Message" name, Level alarms prefix the alarm type (for example a type
                    // HiHi gives "HiHiMessage"); every other alarm, or no alarm, gives
                    // "AlarmMessage".
                    pName = alarm?.AlarmTypeString == "Level" ? $"{alarm.AlarmType.ToString()}{pName}" : $"Alarm{pName}";
                }

                return pName;
            }

            return null;
        }

        /// <summary>
        /// Gets the unique name.
        /// </summary>
        /// <param name="propertyObjects">The property objects.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns> The Unique name for the Property Object </returns>
        public static string GetUniqueName(IEnumerable<IPropertyObject> propertyObjects, string prefix)
        {
            string uniqueName = string.Empty;
            if (string.IsNullOrEmpty(prefix))
            {
                return uniqueName;
            }

            // Numbering continues from the last object in the list whose name is prefix plus
            // digits, e.g. last match "Tag7" gives a start of 8; with no match it starts at 1.
            int prefixNum = 1;
            List<IPropertyObject> container = propertyObjects.ToList();
            int i = container.Count;
            while (i-- > 0)
            {
                string name = container[i].Name;
                // The prefix goes into the pattern unescaped, so regex characters in it change
                // what matches.
                if (Regex.IsMatch(name, FormattableString.Invariant($"^{prefix}[0-9]+$")) &&
                    int.TryParse(name.Replace(prefix, string.Empty), out int digit))
                {
                    prefixNum = digit + 1;
                    break;
                }
            }

            // The loop then counts up past any name already taken, compared without case, so
            // "tag8" also blocks "Tag8".
            while (true)
            {
                string newName = prefix + prefixNum;
                bool alreadyExists = container.Any(propObj => propObj.Name.Equals(newName, StringComparison.CurrentCultureIgnoreCase));
                if (!alreadyExists)
                {
                    uniqueName = newName;
                    break;
                }

                prefixNum++;
            }

            return uniqueName;
        }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public static string GetVariableType(IVariable variable)
        {
            string variableType;
            if (variable.UdtType != null)
            {
                UdtTypes varTypeName = variable.UdtType.VarTypeName;
                // Structures and struct lists both report "STRUCTLIST"; any other UDT reports
                // "VARIABLE".
                if (varTypeName.Equals(UdtTypes.Structure) || varTypeName.Equals(UdtTypes.StructList))
                {
                    variableType = UdtTypes.StructList.ToString().ToUpper(CultureInfo.InvariantCulture);
                }
                else
                {
                    variableType = UdtTypes.Variable.ToString().ToUpper(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                variableType = variable.VariableType.ToString();
            }

            return variableType;
        }

        /// <summary>
        /// Merges the data.
        /// </summary>
        /// <param name="dst">The dst.</param>
        /// <param name="src">The source.</param>
        public static void MergeData(IList<object> dst, IList<object> src)
        {
            if (dst == null || src == null)
            {
                return;
            }

            // Source entries with no matching name in dst are inserted at the front, in their
            // source order, ahead of the existing entries.
            int push = 0;
            foreach (var s in src)
            {
                if (!(s is IDictionary<string, object> source))
                {
                    continue;
                }

                // Every source dictionary must carry Name and Type keys, otherwise the indexer
                // throws.
                string sourceName = source["Name"].ToString();
                string sourceType = source["Type"].ToString();
                IDictionary<string, object> destination = dst.OfType<IDictionary<string, object>>().FirstOrDefault(x => x.ContainsKey("Name") && x["Name"].ToString() == sourceName);
                if (destination == null)
                {
                    dst.Insert(push, source);
                    push++;
                    continue;
                }

                // this is the value key name to use in the source ("Value" or "Default")
                string sourceValueKeyName =  ValueKeyName(source, destination, out string destValueKeyName);

                // List types are merged by position through MergeListData, and Bindable is then
                // not copied for them.
                if (sourceType == "StructList" || sourceType == "List")
                {
                    MergeListData(destination[destValueKeyName] as IList<object>, source[sourceValueKeyName] as IList<object>);
                    continue;
                }

                // A nested list is merged recursively; a scalar value is overwritten by the source
                // value.
                if (destination[destValueKeyName] is IList<object>)
                {
                    MergeData(destination[destValueKeyName] as IList<object>, source[sourceValueKeyName] as IList<object>);
                }
                else
                {
                    destination[destValueKeyName] = source[sourceValueKeyName];
                }

                if (source.ContainsKey("Bindable"))
                {
                    destination["Bindable"] = source["Bindable"];
                }
            }
        }

        /// <summary>
        /// Merges the list data.
        /// </summary>
        /// <param name="dst">The dst.</param>
        /// <param name="src">The source.</param>
        public static void MergeListData(IList<object> dst, IList<object> src)
        {
            if (dst == null || src == null)
            {
                return;
            }

            // remove extra item in the end
            while (dst.Count > src.Count)
            {
                dst.RemoveAt(dst.Count - 1);
            }

            // Indexes at or above push are missing from dst and are added; lower indexes are
            // merged in place.
            int push = dst.Count;

            // Walking src from the end while inserting at the fixed position push leaves the new
            // items in src order, e.g. src 4 items and dst 2 puts items 3 and 2 at positions 2 and
            // 3.
            for (int i = src.Count - 1; 0 <= i; i--)
            {
                if (!(src[i] is IDictionary<string, object> source))
                {
                    continue;
                }

                IList<object> srcData = source["Value"] as IList<object>;
                if (push < i + 1)
                {
                    IDictionary<string, object> dstDataFirst = dst.Count > 0 ? dst[0] as IDictionary<string, object> : null;

                    // copy this first one and set the value for source and add it as new item...
                    IDictionary<string, object> variableStructCopy = (dstDataFirst != null) ? dstDataFirst.DeepClone() : null;
                    if (srcData != null)
                    {
                        IList<object> data = variableStructCopy?["Value"] as IList<object>;
                        // The copy is used only when the source holds fewer fields than the
                        // template; otherwise the source item itself is inserted.
                        if (data != null && srcData.Count < data.Count)
                        {
                            MergeData(data, srcData);
                            dst.Insert(push, variableStructCopy);
                            continue;
                        }
                    }

                    dst.Insert(push, source);
                }
                else if (dst[i] is IDictionary<string, object> destination)
                {
                    MergeData(destination["Value"] as IList<object>, srcData);
                }
            }
        }

        /// <summary>
        /// Determines whether the table exists.
        /// </summary>
        /// <param name="dbConnection">The database connection.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>
        ///   <c>true</c> if the specified table name exists; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// dbConnection
        /// or
        /// tableName
        /// </exception>
        [CoverageExcludeAttribute("This method contains database calls")]
        public static bool TableExists(IDbConnection dbConnection, string tableName)
        {
            if (dbConnection == null)
            {
                throw new ArgumentNullException(nameof(dbConnection));
            }

            if (tableName == null)
            {
                throw new ArgumentNullException(nameof(tableName));
            }

            // The name is matched case-insensitively against every sqlite_master entry, so an
            // index or view with that name also counts.
            string query = "SELECT COUNT(*) FROM sqlite_master WHERE name = @TableName COLLATE NOCASE";
            long exists = DbExecutor.ExecuteScalar<long>(dbConnection, query, new { TableName = tableName });
            return exists == 1;
        }

        /// <summary>
        /// Remove the suffix from the string.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <param name="suffix">The string to remove.</param>
        /// <returns>Returns the string value removed the suffix if exists else as it is.</returns>
        public static string TrimSuffix(string value, string suffix)
        {
            // Every occurrence is removed, not only a trailing one, e.g. "A_xB_x" with "_x" gives
            // "AB".
            return value != null && suffix != null && value.Contains(suffix) ? value.Replace(suffix, string.Empty) : value;
        }

        /// <summary>
        /// Find the key name to be 'Value' or 'Default' of the dictionary.
        /// </summary>
        public static string ValueKeyName(IDictionary<string, object> s, IDictionary<string, object> d, out string dValueKeyName)
        {
            // "Default" is used when present, otherwise "Value", for each dictionary
            // independently.
            string sValueKeyName = s.ContainsKey("Default") ? "Default" : "Value";
            dValueKeyName = d.ContainsKey("Default") ? "Default" : "Value";
            return sValueKeyName;
        }
    }
}
