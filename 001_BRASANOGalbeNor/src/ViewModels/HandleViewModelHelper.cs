/*
 * Converts a script table that describes handle paths into HandlePath objects, one for each
 * dictionary-valued entry in the table's mapping. Entries that are not dictionaries are skipped,
 * and a null table yields an empty list.
 */
namespace BRASANO.GalbeNor.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using Bellero.ScriptServices.Interfaces.ScriptHost;

    using BRASANO.MiviTia.Models;

    public static class HandleViewModelHelper
    {
        #region Methods

        public static IList<HandlePath> ToHandlePathFromData(IScriptTable table)
        {
            var paths = new List<HandlePath>();

            if (table == null) return paths;

            var mapping = table.Mapping()
                .Values
                .Select(x => x as IDictionary<string, object>);

            if (mapping == null) return paths;

            foreach (var m in mapping)
            {
                if (m == null) continue;

                var commands = m["Commands"]?.ToString();
                int sid = 0;
                // A missing or non-numeric id becomes 0, because TryParse sets its output to 0 on
                // failure.
                int.TryParse(m["StartId"]?.ToString(), out sid);
                int eid = 0;
                int.TryParse(m["EndId"]?.ToString(), out eid);

                // Visibility stays true only when the key is absent; a present value that
                // bool.TryParse cannot read, such as "yes", sets it to false.
                bool visable = true;
                if (m.ContainsKey(nameof(HandlePath.IsVisible)))
                {
                    bool.TryParse(m[nameof(HandlePath.IsVisible)].ToString(), out visable);
                }

                var ptarr = new List<int>();
                var d = (m["Data"] as IDictionary<string, object>);

                if (d != null)
                {
                    // Only int values are kept, in enumeration order: Data {a: 10, b: "x", c: 20}
                    // gives [10, 20].
                    foreach (var pt in d)
                    {
                        if (pt.Value is int) ptarr.Add((int)pt.Value);
                    }
                }
                paths.Add(new HandlePath(commands, ptarr, sid, eid) { IsVisible = visable });
            }

            return paths;
        }

        #endregion
    }
}
