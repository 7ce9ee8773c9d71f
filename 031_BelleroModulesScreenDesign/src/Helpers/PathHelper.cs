using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bellero.Modules.ScreenDesign
{
    /// <summary>
    /// The files and folders of the definitions (graphic objects, script blocks) as the tool chests list them: a name may
    /// start with its place in the list ("10_Lamp"), which orders the files and folders and is left out of what is shown.
    /// </summary>
    internal static class PathHelper
    {
        private static readonly char[] OrderSeparators = { '_', '.', '-', ' ' };

        /// <summary>The separators of the parts of a relative path.</summary>
        public static readonly char[] PathSeparators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        /// <summary>The name without its order prefix and the order it gives (<see cref="int.MaxValue"/>, last, when it has none).</summary>
        public static (string name, int order) GetNameAndOrder(string name)
        {
            var digits = name.TakeWhile(char.IsDigit).Count();
            if (digits == 0 || digits >= name.Length - 1 || !OrderSeparators.Contains(name[digits]) ||
                !int.TryParse(name.Substring(0, digits), NumberStyles.None, CultureInfo.InvariantCulture, out var order))
            {
                return (name, int.MaxValue);
            }

            return (name.Substring(digits + 1), order);
        }

        /// <summary>The files of the folder (and below it), each folder's and file's by their order, then by name.</summary>
        public static IEnumerable<string> EnumerateFilesOrdered(string directory, string searchPattern, SearchOption searchOption) =>
            Directory.EnumerateFiles(directory, searchPattern, searchOption)
                .Select(file => (file, parts: file.Substring(directory.Length).Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries)))
                .OrderBy(f => f.parts, Comparer<string[]>.Create(CompareOrdered))
                .Select(f => f.file);

        /// <summary>The file's path with the order prefixes of the parts below <paramref name="root"/> left out.</summary>
        public static string RemoveOrderFromFile(string file, string root)
        {
            var parts = file.Substring(root.Length).Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries);
            var names = parts.Take(parts.Length - 1).Select(p => GetNameAndOrder(p).name)
                .Concat(new[] { GetNameAndOrder(Path.GetFileNameWithoutExtension(parts.Last())).name + Path.GetExtension(parts.Last()) });
            return Path.Combine(new[] { root }.Concat(names).ToArray());
        }

        /// <summary>Whether the file lies in the folder <paramref name="folders"/> below <paramref name="root"/> (or below it).</summary>
        public static bool IsUnder(string file, string root, params string[] folders)
        {
            var folder = Path.Combine(new[] { root }.Concat(folders).ToArray()).TrimEnd(PathSeparators) + Path.DirectorySeparatorChar;
            return file.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }

        private static int CompareOrdered(string[] left, string[] right)
        {
            for (var i = 0; i < Math.Min(left.Length, right.Length); i++)
            {
                var (leftName, leftOrder) = GetNameAndOrder(left[i]);
                var (rightName, rightOrder) = GetNameAndOrder(right[i]);
                var result = leftOrder != rightOrder ? leftOrder.CompareTo(rightOrder) : string.Compare(leftName, rightName, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                {
                    return result;
                }
            }

            return left.Length.CompareTo(right.Length);
        }
    }
}
