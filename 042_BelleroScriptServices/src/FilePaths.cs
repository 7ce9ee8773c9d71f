using System;
using System.IO;
using System.Linq;

namespace Bellero.ScriptServices
{
    /// <summary>
    /// 相対パス用クラスです。
    /// </summary>
    public static class FilePaths
    {
        /// <summary>
        /// アプリケーションのパスです。
        /// </summary>
        public static readonly string ApplicationPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 共通フォルダへのパスです。
        /// </summary>
        public static readonly string CommonScriptsPath = Path.Combine(ApplicationPath, "CommonScripts");

        /// <summary>
        /// グラフィックオブジェクトのフォルダ名です。
        /// </summary>
        public static readonly string GraphicObjectFolderName = "GraphicObjects";

        /// <summary>
        /// グラフィックオブジェクトスクリプトへの相対パスです。
        /// </summary>
        public static readonly string GraphicObjectsScriptRootPath = Path.Combine(CommonScriptsPath, GraphicObjectFolderName);

        /// <summary>
        /// レイアウトオブジェクトのフォルダ名です。
        /// </summary>
        public static readonly string LayoutObjectFolderName = "LayoutObjects";

        /// <summary>
        /// レイアウトオブジェクトスクリプトへの相対パスです。
        /// </summary>
        public static readonly string LayoutObjectsScriptRootPath = Path.Combine(CommonScriptsPath, LayoutObjectFolderName);

        /// <summary>
        /// 基底グラフィックオブジェクトへの相対パスです。
        /// </summary>
        public static readonly string GraphicObjectsBaseDirPath = Path.Combine(GraphicObjectsScriptRootPath, "Base");

        /// <summary>
        /// DesignTimeScriptsへのパスです。
        /// </summary>
        public static readonly string DesignTimeScriptsPath = Path.Combine(ApplicationPath, "DesignTimeScripts");

        /// <summary>
        /// BelleRoScriptsへのパスです。
        /// </summary>
        public static readonly string BelleRoScriptsPath = Path.Combine(DesignTimeScriptsPath, "BelleRoScripts");

        /// <summary>
        /// BelleRoScriptsのテーマスクリプトへの相対パスです。
        /// </summary>
        public static readonly string BelleRoScriptsThemePath = Path.Combine(BelleRoScriptsPath, "Theme");

        /// <summary>
        /// ビルドタイムリソースへの相対パスです。
        /// </summary>
        public static readonly string BelleRoDataPath = Path.Combine(ApplicationPath, "BelleroData");

        /// <summary>
        /// フォントリソースへの相対パスです。
        /// </summary>
        public static readonly string FontsPath = Path.Combine(BelleRoDataPath, "Fonts");

        /// <summary>
        /// ビルドタイムリソースへの相対パスです。
        /// </summary>
        public static readonly string ResourcesPath = Path.Combine(BelleRoDataPath, "Resources");

        /// <summary>
        /// 指定したファイルが最初に見つかったディレクトリ上のファイルパスを返します。
        /// </summary>
        /// <param name="fileName">検索するファイル名です。</param>
        /// <param name="directories">ファイル検索対象のディレクトリです。</param>
        /// <returns>存在するファイルのパスを返します。見つからなければnullを返します。</returns>
        public static string GetAnyFilePath(string fileName, params string[] directories)
        {
            // A null file name or directory list is rejected up front, so a null return always
            // means the file was not found, never that input was missing.
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            if (directories == null)
            {
                throw new ArgumentNullException("directories");
            }

            // Directories are tried in the given order and the first existing file wins, so
            // earlier entries take precedence over later ones with the same file name.
            return directories
                .Select(d => Path.Combine(d, fileName))
                .FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// BelleRoScripts上のファイルへのフルパスを返します。
        /// </summary>
        /// <param name="fileName">検索するファイル名です。</param>
        /// <param name="folderNames">ファイルが含まれるフォルダです。</param>
        /// <returns>BelleRoScripts上に指定したファイルがあればフルパスで返します。</returns>
        public static string GetBelleroScriptFilePath(string fileName, params string[] folderNames)
        {
            // Folder names are joined under BelleRoScripts before the file name; with no folder
            // names the file is looked up directly in BelleRoScripts. For example, ("a.lua",
            // "Theme") checks BelleRoScripts\Theme\a.lua.
            var filePath = Path.Combine(Path.Combine(BelleRoScriptsPath, Path.Combine(folderNames)), fileName);
            // Returns null instead of a path that does not exist, so callers must check the result
            // before opening it.
            return File.Exists(filePath) ? filePath : null;
        }
    }
}
