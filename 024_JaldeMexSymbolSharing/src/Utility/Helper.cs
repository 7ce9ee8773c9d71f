/*
 * Converts file paths between a form relative to a reference folder and an absolute form.
 * MakeAbsolutePath turns such a relative path back into a full one by resolving it against a
 * reference folder.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Path = System.IO.Path;
namespace JaldeMex.SymbolSharing.Utility
{
    public static class Helper
    {
        public static string MakeRelativePath(string SourcePath, string ReferencePath)
        {
            if (ReferencePath == null) return SourcePath;
            if (SourcePath == null) return null;
            // Both paths are made absolute and stripped of outer separators before splitting, so a
            // trailing separator adds no empty segment.
            string[] ReferenceFolderList = Path.GetFullPath(ReferencePath).Trim(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);
            string[] SourceFolderList = Path.GetFullPath(SourcePath).Trim(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);

            int i = 0;
            while (i < ReferenceFolderList.Length && i < SourceFolderList.Length)
            {
                if (ReferenceFolderList[i].Equals(SourceFolderList[i], StringComparison.InvariantCultureIgnoreCase)) i += 1;
                else break;
            }

            // No shared leading segment, such as paths on different drives, means no relative form
            // exists, so the input comes back unchanged.
            if (i == 0) return SourcePath;
            StringBuilder SB = new StringBuilder();
            // Example: source C:\a\b\c.txt against reference C:\a\d gives i = 2, one "..\" here
            // and then b\c.txt, so ..\b\c.txt.
            for (int j = i; j < ReferenceFolderList.Length; j++) SB.Append("..".ToString() + Path.DirectorySeparatorChar.ToString());
            for (int j = i; j < SourceFolderList.Length; j += 1)
            {
                SB.Append(SourceFolderList[j]);
                if (j < (SourceFolderList.Length-1)) SB.Append(Path.DirectorySeparatorChar);
            }
   
            return SB.ToString();
        }

        public static string MakeAbsolutePath(string RelativePath, string NewReferencePath)
        {
            // Path.Combine returns RelativePath alone when it is already rooted; GetFullPath then
            // resolves "..", turning C:\a\d plus ..\b\c.txt into C:\a\b\c.txt.
            string Absolute = Path.Combine(NewReferencePath, RelativePath);
            Absolute = Path.GetFullPath(Absolute);
            return Absolute;
        }
    }
}
