/*
 * Migrates the Text value and rewrites it into the target markup. Escaped line breaks are removed
 * for rich text and turned into real newlines otherwise, and doubled backslashes are collapsed.
 * Then color, family, size and background tags are replaced by font elements, end tags first and
 * start tags second. Results that are null, or whose Value is not a string, are passed back
 * untouched.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using Bellero.Utilities;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Displayed text contained in an asset if one was defined
    /// </summary>
    internal class Text : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">Property element</param>
        public Text(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        ///  Migrate a given property
        /// </summary>
        /// <returns>Dictionary<PropertyName, PropertyValue> or null if the Property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            var text = MigrateProperty("{Text}/Text/{Text}", "Text", PropertyValueType.String);
            if (text == null)
            {
                return null;
            }

            // A Value that is not a string is returned as MigrateProperty produced it, with no
            // escape or tag rewriting.
            if (!text.ContainsKey("Value") || !(text["Value"] is string))
            {
                return text;
            }

            var responseText = text["Value"].ToString();
            if (PropertyNavigator.GetBooleanValueFromProperty("{Text}/Text/{RichText}"))
            {
                responseText = responseText.Replace(@"\n", string.Empty);
            }
            else
            {
                // Line breaks are handled before backslashes, so an input of two backslashes
                // followed by n becomes one backslash followed by a newline, not a literal
                // backslash-n.
                responseText = responseText.Replace(@"\n", "\n");
            }

            responseText = responseText.Replace(@"\\", @"\");
            responseText = MigrateToLatestHtmlFormat(responseText);

            text["Value"] = responseText;
            return text;
        }

        private string GetReplacement(string tag, string tagValue)
        {
            switch (tag)
            {
                case "color":
                    return $"<font color=\"{tagValue}\">";
                case "family":
                    return $"<font style=\"font-family:'{tagValue}'\">";
                case "size":
                    // Only a leading sign counts as numeric: size=+2 becomes font size="+2", while
                    // size=12 becomes a style with font-size:12px.
                    bool isNumeric = tagValue.Length > 0 && (tagValue[0] == '-' || tagValue[0] == '+');
                    return isNumeric ? $"<font size=\"{tagValue}\">" : $"<font style=\"font-size:{tagValue}px\">";
                case "background":
                    return $"<font style=\"background:'{tagValue}'\">";
                default:
                    return string.Empty;
            }
        }

        private string MigrateToLatestHtmlFormat(string data)
        {
            return ReplaceStartTags(ReplaceEndTags(data));
        }

        private string ReplaceEndTags(string data)
        {
            string[] tags = { "color", "family", "size", "background" };
            foreach (var tag in tags)
            {
                // Matches closing tags case-insensitively with optional spaces around the name, so
                // </ Color > also becomes </font>.
                data = Regex.Replace(data, @"(<{1}\/{1}[ ]{0,}" + tag + @"[ ]{0,}>{1})", @"</font>", RegexOptions.IgnoreCase);
            }

            return data;
        }

        private string ReplaceStartTags(string data)
        {
            string[] tags = { "color", "family", "size", "background" };

            foreach (var tag in tags)
            {
                // Unlike the end-tag pass, this match is case-sensitive. The value may hold only
                // letters, digits, underscore, #, - and +, so a family name containing a space is
                // left as it is.
                data = Regex.Replace(data, @"<\s*" + tag + @"\s*=([-+#\w]+)>", (eval) =>
                {
                    return GetReplacement(tag, eval.Groups[1].Value);
                });
            }

            return data;
        }
    }
}
