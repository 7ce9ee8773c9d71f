using System.Collections.Generic;
using System.Globalization;

namespace Bellero.Shared
{
    /// <summary>
    /// Makes names that none of the used names takes: a stem and the next free index ("Motor" gives "Motor1", then
    /// "Motor2"; "Motor7" goes on with "Motor8"). A name given out is used only once the caller adds it.
    /// </summary>
    public class UniqueNameGenerator
    {
        private HashSet<string> _usedNames = new HashSet<string>();

        /// <summary>The names that are taken.</summary>
        public ISet<string> UsedNames => _usedNames;

        /// <summary>Takes <paramref name="usedNames"/> as the names that are taken.</summary>
        public void SetUsedNames(ISet<string> usedNames)
        {
            _usedNames = new HashSet<string>(usedNames ?? new HashSet<string>());
        }

        public void AddUsedName(string name)
        {
            _usedNames.Add(name);
        }

        /// <summary>The first free name of <paramref name="prefix"/> and an index from 1.</summary>
        public string GetNextName(string prefix) => GetNextFreeName(prefix, 1);

        /// <summary>The first free name after <paramref name="name"/>: its stem and an index above the one it ends with.</summary>
        public string GetNextNameFromName(string name)
        {
            var stemLength = name.Length;
            while (stemLength > 0 && char.IsDigit(name[stemLength - 1]))
            {
                stemLength--;
            }

            var index = stemLength < name.Length && long.TryParse(name.Substring(stemLength), NumberStyles.None, CultureInfo.InvariantCulture, out var last) ? last + 1 : 1;
            return GetNextFreeName(name.Substring(0, stemLength), index);
        }

        private string GetNextFreeName(string stem, long index)
        {
            while (_usedNames.Contains(stem + index.ToString(CultureInfo.InvariantCulture)))
            {
                index++;
            }

            return stem + index.ToString(CultureInfo.InvariantCulture);
        }
    }
}
