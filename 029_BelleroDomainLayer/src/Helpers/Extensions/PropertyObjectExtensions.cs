using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// Helper extensions methods for Data-Dynamic-object interfacing
    /// </summary>
    public static class PropertyObjectExtensions
    {
        /// <summary>
        /// Converts a Dynamic Lua Settings table into a C# compatible IDictionary&lt;string, object&gt;
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static IDictionary<string, object> GetSettings(this IPropertyObject target)
        {
            dynamic script = target.Script;
            // The test is true only when Script and its "Settings" entry both exist and are not a
            // table; a missing script or entry skips this branch.
            if (!(script?["Settings"]?.IsTable() ?? true))
            {
                return script["Settings"].ToValue()?.Mapping() as IDictionary<string, object> ?? new Dictionary<string, object>();
            }
            if (script?.ContainsKey("Settings") ?? false)
            {
                // Here "Settings" is known to be a table, so it maps straight to a dictionary.
                return script["Settings"].Mapping();
            }

            // With no "Settings" entry the caller gets an empty dictionary, never null.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Checks the override settings for the type and sets a custom one if required.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static string OutputTypeToLua(this IPropertyObject target)
        {
            var outputType = target.Type;
            var settings = GetSettings(target);
            if (settings.ContainsKey("TypeOverride"))
            {
                // A TypeOverride replaces the object's own type before the renaming below, so an
                // override of "ContentDisplay" is still written as "Frame".
                outputType = settings["TypeOverride"].ToString();
            }
            switch (outputType)
            {
                case "SlideContentDisplay":
                    return "Slider";
                case "ContentDisplay":
                    return "Frame";
                default:
                    return outputType;
            }
        }
    }
}
