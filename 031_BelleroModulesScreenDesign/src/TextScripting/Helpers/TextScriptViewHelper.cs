/*
 * Builds the tool chest of text-script snippets from the .scriptdef files under a
 * ScriptDefinitions folder, and reads editor navigation ranges from metadata. Each file's block
 * type comes from the subfolder it sits in. Its definition is fetched from the store by type and
 * name, and its folder path below ScriptDefinitions becomes a chain of nested categories that
 * receive the definition's snippets. Top-level categories are keyed by the raw folder name. Deeper
 * levels are matched by name with the order removed, so files in the same folders share one
 * branch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellero.Modules.ScreenDesign.ViewModels;
using Domain.Core.Common;
using Domain.Core.Scripting;
using Domain.Core.TextScripting;

namespace Bellero.Modules.ScreenDesign.TextScripting.Helpers
{
    internal static class TextScriptViewHelper
    {
        public static ICollection<ToolChestCategory> GetSupportedSnippets(string propDefPath, IScriptDefinitionStore scriptDefinitionStore)
        {
            // The folder must exist; otherwise the whole build throws before anything is
            // collected.
            var scriptDefinitionFolder = Path.Combine(propDefPath, "ScriptDefinitions");

            if (!Directory.Exists(scriptDefinitionFolder))
            {
                throw new DirectoryNotFoundException("Folder '" + scriptDefinitionFolder + "' does not exists.");
            }

            var allCategories = new Dictionary<string, ToolChestCategory>();

            // Files are visited in the order PathHelper returns them, which sets the order in
            // which categories and snippets are added.
            var scriptDefFiles = PathHelper.EnumerateFilesOrdered(scriptDefinitionFolder, "*.scriptdef", SearchOption.AllDirectories);

            foreach (var file in scriptDefFiles)
            {
                var scriptBlockType = GetScriptBlockType(propDefPath,file);
                // The file name with its order part removed is the definition name used in the
                // store.
                var name = PathHelper.GetNameAndOrder(Path.GetFileNameWithoutExtension(file)).Item1;

                if (scriptBlockType == null)
                {
                    // Files outside the Triggers, Operations, Values, Logic and Expression folders
                    // produce no items.
                    continue; // Item is not of interest
                }

                var sbd = scriptDefinitionStore.GetScriptDefinition(scriptBlockType.Value, name);

                if (sbd == null)
                {
                    // A file without a matching definition aborts the whole build instead of being
                    // skipped.
                    throw new System.InvalidOperationException(string.Format("Unable to find Script definition : {0} {1}",scriptBlockType.Value,name));
                }

                var dir = Path.GetDirectoryName(file);
                // The +1 skips the separator after the base folder; for example
                // ".../ScriptDefinitions/Operations/Math" gives "Operations/Math".
                var categoryFullPath = dir.Substring(scriptDefinitionFolder.Length + 1);
                CreateToolChestItems(GetCategoryItems(allCategories, categoryFullPath), sbd.SupportedSnippets, sbd);
            }

            return allCategories.Values;
        }

        private static ToolChestCategory GetCategoryItems(IDictionary<string, ToolChestCategory> allCategories, string categoryFullName)
        {
            // The first segment selects the top-level category and each later one a nested child:
            // "Operations/Math" yields Operations, then Math.
            var parts = categoryFullName.Split(PathHelper.PathSeparators);
            var name = parts.First();

            // The raw name, order included, is the dictionary key, while the category itself is
            // shown without the order.
            if (!allCategories.TryGetValue(name, out var category))
            {
                var nameWithoutOrder = PathHelper.GetNameAndOrder(name).Item1;
                category = new ToolChestCategory(nameWithoutOrder, nameWithoutOrder);
                allCategories.Add(name, category);
            }

            for (var i = 1; i < parts.Length; i++)
            {
                var (nextName,_) = PathHelper.GetNameAndOrder(parts[i]);
                // An existing child with the same name is reused, so files from the same folder
                // merge into one branch.
                var categoryMerge = category.Children.OfType<ToolChestCategory>().FirstOrDefault(x => x.Name == nextName);

                if (categoryMerge == null)
                {
                    categoryMerge = new ToolChestCategory(nextName, nextName);
                    category.Children.Add(categoryMerge);
                }

                category = categoryMerge;
            }

            return category;
        }

        private static void CreateToolChestItems(ToolChestCategory category, SupportedSnippetCollection snippetCollection, ScriptBlockDefinition scriptBlockDefinition)
        {
            foreach (var supportedSnippet in snippetCollection)
            {
                // A snippet with sub-items always adds a new subcategory and recurses into it,
                // even when one with the same name already exists.
                if (supportedSnippet.SubItems.Any())
                {
                    var subCategory = new ToolChestCategory(supportedSnippet.Name, supportedSnippet.LocalizationKey);
                    category.Children.Add(subCategory);
                    CreateToolChestItems(subCategory, supportedSnippet.SubItems, scriptBlockDefinition);
                }
                else
                {
                    // Leaf snippets become items that keep a reference to their definition.
                    var toolChestItem= new ToolChestTextScriptItem(supportedSnippet.Action, supportedSnippet.Function, supportedSnippet.Name, supportedSnippet.Code, supportedSnippet.LocalizationKey, scriptBlockDefinition);
                    category.Children.Add(toolChestItem);
                }
            }
        }

        private static ScriptBlockType? GetScriptBlockType(string propDefPath, string file)
        {
            // The order is removed first so that ordered folder names still match the fixed names
            // below.
            var localFile = PathHelper.RemoveOrderFromFile(file, propDefPath);

            // Checks run in a fixed order and the first match wins; a file under none of them
            // gives null.
            if (PathHelper.IsUnder(localFile, propDefPath, "ScriptDefinitions", "Triggers"))
            {
                return ScriptBlockType.Triggers;
            }
            if (PathHelper.IsUnder(localFile, propDefPath, "ScriptDefinitions", "Operations"))
            {
                return ScriptBlockType.Operations;
            }
            if (PathHelper.IsUnder(localFile, propDefPath, "ScriptDefinitions", "Values"))
            {
                return ScriptBlockType.Values;
            }
            if (PathHelper.IsUnder(localFile, propDefPath, "ScriptDefinitions", "Logic"))
            {
                return ScriptBlockType.Logic;
            }
            if (PathHelper.IsUnder(localFile, propDefPath, "ScriptDefinitions", "Expression"))
            {
                return ScriptBlockType.Expression;
            }

            return null;
        }

        internal static TextScriptNavigationInfo GetNavigationInfo(IDictionary<string, object> metadata)
        {
            if (metadata == null)
            {
                // Without metadata there is no position to navigate to.
                return null;
            }

            // All four values must exist and convert to int; if any is missing or fails, null is
            // returned rather than a partial range.
            if (!metadata.TryGetValue("StartLineNumber", out var startLineNumber) ||
                !PrimitiveValueConverter.TryConvert<int>(startLineNumber, out var startLineNumberVal))
            {
                return null;
            }

            if (!metadata.TryGetValue("EndLineNumber", out var endLineNumber) || !PrimitiveValueConverter.TryConvert<int>(endLineNumber, out var endLineNumberVal))
            {
                return null;
            }

            if (!metadata.TryGetValue("StartColumn", out var startColumn) || !PrimitiveValueConverter.TryConvert<int>(startColumn, out var startColumnVal))
            {
                return null;
            }

            if (!metadata.TryGetValue("EndColumn", out var endColumn) || !PrimitiveValueConverter.TryConvert<int>(endColumn, out var endColumnVal))
            {
                return null;
            }

            return new TextScriptNavigationInfo()
            {
                StartLineNumber = startLineNumberVal,
                EndLineNumber = endLineNumberVal,
                StartColumn = startColumnVal,
                EndColumn = endColumnVal
            };
        }
    }
}
