using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Domain.Core.Common
{
    /// <summary>
    /// Paths of the definition folders, whose folder and file names may start with an order number that sorts them:
    /// "10_Math" is the entry "Math" at order 10; a name without such a number sorts after the numbered ones.
    /// </summary>
    public static class PathHelper
    {
        private const char OrderSeparator = '_';

        /// <summary>The characters that separate the folders of a path.</summary>
        public static readonly char[] PathSeparators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        /// <summary>The name without its order number, and the number (<see cref="int.MaxValue"/> for a name without one).</summary>
        public static (string Name, int Order) GetNameAndOrder(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return (name, int.MaxValue);
            }

            var separator = name.IndexOf(OrderSeparator);
            if (separator > 0 && separator < name.Length - 1 && int.TryParse(name.Substring(0, separator), out var order) && name.Take(separator).All(char.IsDigit))
            {
                return (name.Substring(separator + 1), order);
            }

            return (name, int.MaxValue);
        }

        /// <summary>The files below <paramref name="directory"/>, folder by folder and file by file in the order of their numbers, then of their names.</summary>
        public static IEnumerable<string> EnumerateFilesOrdered(string directory, string searchPattern, SearchOption searchOption)
        {
            var files = Directory.EnumerateFiles(directory, searchPattern, SearchOption.TopDirectoryOnly).OrderBy(f => Path.GetFileNameWithoutExtension(f), NameComparer.Instance);
            foreach (var file in files)
            {
                yield return file;
            }

            if (searchOption != SearchOption.AllDirectories)
            {
                yield break;
            }

            foreach (var subDirectory in Directory.EnumerateDirectories(directory).OrderBy(d => Path.GetFileName(d), NameComparer.Instance))
            {
                foreach (var file in EnumerateFilesOrdered(subDirectory, searchPattern, searchOption))
                {
                    yield return file;
                }
            }
        }

        /// <summary><paramref name="file"/> with the order numbers taken out of the names below <paramref name="rootPath"/>.</summary>
        public static string RemoveOrderFromFile(string file, string rootPath)
        {
            var root = rootPath.TrimEnd(PathSeparators);
            if (!file.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return file;
            }

            var parts = file.Substring(root.Length).Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries);
            return Path.Combine(new[] { root }.Concat(parts.Select(p => GetNameAndOrder(p).Name)).ToArray());
        }

        /// <summary>Whether <paramref name="file"/> stands below the folder <paramref name="rootPath"/> joined with <paramref name="folders"/>.</summary>
        public static bool IsUnder(string file, string rootPath, params string[] folders)
        {
            var folder = Path.Combine(new[] { rootPath }.Concat(folders).ToArray()).TrimEnd(PathSeparators) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(Path.GetFullPath(folder), StringComparison.OrdinalIgnoreCase);
        }

        private sealed class NameComparer : IComparer<string>
        {
            public static readonly NameComparer Instance = new NameComparer();

            public int Compare(string x, string y)
            {
                var (nameX, orderX) = GetNameAndOrder(x);
                var (nameY, orderY) = GetNameAndOrder(y);
                var byOrder = orderX.CompareTo(orderY);
                return byOrder != 0 ? byOrder : string.Compare(nameX, nameY, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
