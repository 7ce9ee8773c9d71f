/*
 * Searches and describes a tree of screen folders and panels. GetFolder resolves a
 * backslash-separated name path one level at a time, using CheckChildFolder and CreatePath.
 * GetFolderByID and GetPanel do depth-first searches by id. GetPanelFolder and TreeModelCheck call
 * each other to find the folder that directly holds a panel. GetFolderPath builds paths in the
 * same backslash form that GetFolder parses, and GetPropertyType pairs script tables with property
 * definitions one level at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    /// <summary>
    /// ドメインレイヤー ツリービューヘルパクラス
    /// </summary>
    public static class TreeModelHelper
    {
        /// <summary>
        /// ツリーからファオルダパスに一致するフォルダを取得する
        /// </summary>
        /// <param name="root">検査対象</param>
        /// <param name="path">探索対象フォルダ</param>
        /// <returns>見つかったフォルダ</returns>
        public static IScreenFolderModel GetFolder(ITreeModel root, string path)
        {
            // A null path throws here. An empty path gives one empty segment, which only matches a
            // root folder whose Name is empty. Names are compared with ordinal ==, so case must
            // match.
            var names = path.Split('\\');
            if (!(root is IScreenFolderModel))
            {
                return null;
            }

            var rootFolder = root as IScreenFolderModel;
            // The first segment names the tree root itself, not a child: for Root\A\B the root
            // must be named Root.
            if (rootFolder.Name != names[0])
            {
                return null;
            }

            // names[1]を検査
            if (names.Length == 1)
            {
                // 探査終了
                return rootFolder;
            }

            // For Root\A\B this continues with the child named A and the path A\B.
            return CheckChildFolder(rootFolder, names);
        }

        /// <summary>
        /// ツリーから指定IDに一致するフォルダを取得する
        /// </summary>
        /// <param name="root">検査対象</param>
        /// <param name="id">探索対象フォルダのID</param>
        /// <returns>見つかったフォルダ</returns>
        public static IScreenFolderModel GetFolderByID(ITreeModel root, int id)
        {
            if (!(root is IScreenFolderModel))
            {
                return null;
            }

            var rootFolder = root as IScreenFolderModel;
            if (rootFolder.Id == id)
            {
                return rootFolder;
            }

            // Only folder children are visited, in pre-order, so the first match in child order is
            // returned even if ids repeat.
            foreach (var child in rootFolder.Children.OfType<IScreenFolderModel>())
            {
                var folder = GetFolderByID(child, id);
                if (folder != null)
                {
                    return folder;
                }
            }

            return null;
        }

        /// <summary>
        /// ツリーから指定の画面IDをもつパネルを取得する
        /// </summary>
        /// <param name="root">検査対象</param>
        /// <param name="id">探索対象パネルのID</param>
        /// <returns>見つかったパネル</returns>
        public static IPanelTreeModel GetPanel(ITreeModel root, int id)
        {
            // A panel is a leaf: when its PanelId differs, the search along that branch ends with
            // null. Items that are neither panels nor folders also give null.
            if (root is IPanelTreeModel)
            {
                var rootFolder = root as IPanelTreeModel;
                if (rootFolder.PanelId == id)
                {
                    return rootFolder;
                }
            }
            else if (root is IScreenFolderModel)
            {
                // Children are visited in order, and the first panel found wins.
                foreach (var child in (root as IScreenFolderModel).Children.OfType<ITreeModel>())
                {
                    var panel = GetPanel(child, id);
                    if (panel != null)
                    {
                        return panel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 子ツリーに、指定IDのパネルを持つ場合のみ、現在の親ツリーを返却する
        /// </summary>
        /// <param name="root">現在のツリー</param>
        /// <param name="id">パネルID</param>
        /// <returns>親ツリー</returns>
        public static ITreeModel GetPanelFolder(ITreeModel root, int id)
        {
            // Works with TreeModelCheck. For each child, a matching panel returns this folder, and
            // a child folder is searched recursively. The result is the nearest folder that
            // directly holds the panel; for Root > A > panel 7 it returns A.
            if (root is IScreenFolderModel)
            {
                foreach (var child in (root as IScreenFolderModel).Children.OfType<ITreeModel>())
                {
                    var checkResult = TreeModelHelper.TreeModelCheck(root, child, id);
                    if (checkResult != null)
                    {
                        return checkResult;
                    }
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// ツリーをトラバースして、パスを取得する
        /// </summary>
        /// <param name="tree">基準となるツリー</param>
        /// <returns>再帰的に算出したパス</returns>
        public static string GetFolderPath(ITreeModel tree)
        {
            string path = string.Empty;
            // The path of RootItem is built first and the item's own name is appended. A folder A
            // whose RootItem path is Root gives Root\A, and a non-folder item returns only that
            // prefix.
            var rootFolder = tree.RootItem as IScreenFolderModel;
            if (rootFolder != null)
            {
                path = GetFolderPath(rootFolder);
            }

            if (tree is IScreenFolderModel)
            {
                var folder = tree as IScreenFolderModel;
                // An empty prefix avoids a leading backslash.
                if (string.IsNullOrEmpty(path))
                {
                    path = folder.Name;
                }
                else
                {
                    path = path + '\\' + folder.Name;
                }
            }

            return path;
        }

        /// <summary>
        /// テーブル配下のプロパティを再帰的に探索する
        /// </summary>
        /// <param name="table">探索対象のテーブルのタプル</param>
        /// <param name="isSameName">検査対象</param>
        /// <param name="getPropertyList">型がListの場合に返却するプロパティ</param>
        /// <returns>探索結果</returns>
        public static IEnumerable<Tuple<IScriptTable, IProperty>> GetPropertyType(
            Tuple<IScriptTable, IProperty> table, 
            Func<IScriptTable, IProperty, bool> isSameName, 
            Func<IProperty, IScriptTable, IEnumerable<Tuple<IScriptTable, IProperty>>> getPropertyList)
        {
            var script = table.Item1;
            var prop = table.Item2;

            // Struct and StructList properties read their fields from the table under the Default
            // key when it exists; otherwise the given table is used.
            if (prop.Type == "Struct" ||
                prop.Type == "StructList")
            {
                // 構造体用のテーブルを取得する
                if (script.ContainsKey("Default"))
                {
                    script = script["Default"];
                }
            }

            // A StructList is handed whole to getPropertyList with the chosen table, and that
            // delegate decides which pairs come back. Otherwise each child property is paired with
            // the first script child that isSameName accepts. Properties with no match are
            // dropped, child order is kept, and ToArray runs the query once.
            if (prop.Type == "StructList")
            {
                // テーブルリストの場合は、プロパティ自身を返却する
                return getPropertyList(prop, script);
            }
            else
            {
                // 親プロパティに紐づくプロパティの一覧を取得する
                return prop.Children.Where(x => script.Children.Any(s => isSameName(s, x)))
                                    .Select(x => Tuple.Create(script.Children.First(s => isSameName(s, x)), x))
                                    .ToArray();
            }
        }

        /// <summary>
        /// 子フォルダから名前が一致するフォルダを探索する
        /// </summary>
        /// <param name="rootFolder">現在のツリー</param>
        /// <param name="names">パス一覧</param>
        /// <returns>見つかったフォルダ</returns>
        private static IScreenFolderModel CheckChildFolder(IScreenFolderModel rootFolder, string[] names)
        {
            foreach (var child in rootFolder.Children.OfType<IScreenFolderModel>())
            {
                // Only the first child named names[1] is followed. If the rest of the path fails
                // under it, null is returned without trying other children with the same name.
                if (child.Name == names[1])
                {
                    // Drops the first segment so the child becomes the root of the remaining path.
                    string path = CreatePath(names);
                    return GetFolder(child, path);
                }
            }

            return null;
        }

        /// <summary>
        /// パスを生成する
        /// </summary>
        /// <param name="names">パス情報</param>
        /// <returns>作成したパス</returns>
        private static string CreatePath(string[] names)
        {
            var ret = string.Empty;

            // Starting at index 1 skips the current root's name, so ["Root","A","B"] gives A\B.
            for (int i = 1; i < names.Length; i++)
            {
                if (string.IsNullOrEmpty(ret))
                {
                    ret = names[i];
                }
                else
                {
                    ret = ret + '\\' + names[i];
                }
            }

            return ret;
        }

        /// <summary>
        /// 指定通りのパネルを持つフォルダか検査する
        /// </summary>
        /// <param name="root">現在のツリー</param>
        /// <param name="child">子ツリー</param>
        /// <param name="id">パネルID</param>
        /// <returns>判定結果</returns>
        private static ITreeModel TreeModelCheck(ITreeModel root, ITreeModel child, int id)
        {
            // A panel child matters only by its PanelId, and a match returns the folder passed in
            // as root. A non-panel child is searched through GetPanelFolder, which returns null
            // for anything that is not a folder.
            if (child is IPanelTreeModel)
            {
                if ((child as IPanelTreeModel).PanelId == id)
                {
                    return root;
                }
            }
            else
            {
                var treeResult = GetPanelFolder(child, id);
                if (treeResult != null)
                {
                    return treeResult;
                }
            }

            return null;
        }
    }
}
