/*
 * Moves recipe groups between the project and delimited text files. Export writes four blocks
 * under the header rows TypeRG, TypeI, TypeR and TypeRI. Every import path funnels into
 * ImportGroupFileAsync, which splits the file with Split and locates the blocks. It then finds or,
 * for a family, creates the group and its missing ingredients, adds or updates recipes by name,
 * and writes each recipe's value into each ingredient's RecipeData. Family export and import loop
 * the single-group routines over a folder, and progress is reported once, at 100, after the work
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.ImportExport;

namespace Domain.Core.RecipeManagement
{
    /// <summary>How an import of a recipe group's file ended.</summary>
    public enum ImportSoftwareResultStatus
    {
        Imported,
        Failed
    }

    /// <summary>How an import of a recipe group's file ended, with the message to show (a localization key).</summary>
    public class ImportRecipeAssemblyResult
    {
        public ImportSoftwareResultStatus Status { get; set; }

        public string InformationKey { get; set; }
    }

    /// <summary>What a recipe import reads: a group's exported file and the delimiter of its values.</summary>
    public class ImportRecipeAssemblyInfo
    {
        public ImportRecipeAssemblyInfo(string sourcePath, string delimiter, ProgressReporter progressReporter)
        {
            SourcePath = sourcePath;
            Delimiter = delimiter;
            ProgressReporter = progressReporter;
        }

        public string SourcePath { get; }

        public string Delimiter { get; }

        public ProgressReporter ProgressReporter { get; }
    }

    /// <summary>What a recipe group's export writes: the file, the group and the delimiter of its values.</summary>
    public class ExportGroupInfo
    {
        public ExportGroupInfo(string destination, Guid groupId, string delimiter, ProgressReporter progressReporter)
        {
            Destination = destination;
            GroupId = groupId;
            Delimiter = delimiter;
            ProgressReporter = progressReporter;
        }

        public string Destination { get; }

        public Guid GroupId { get; }

        public string Delimiter { get; }

        public ProgressReporter ProgressReporter { get; }
    }

    /// <summary>How a family import ended; the failures from <see cref="FailedDueToMaximumStringLengthExceededOfVariableName"/> on leave the project unchanged.</summary>
    public enum RecipeImportResultStatus
    {
        Success,
        Failed,
        FailedDueToMaximumStringLengthExceededOfVariableName
    }

    /// <summary>What a family import reads: a group's file, or a folder of them (<see cref="ImportOption.ImportAllGroups"/>), into the family.</summary>
    public class ImportFamilyInfo
    {
        public ImportFamilyInfo(string path, ImportOption importOption, Guid familyId, ProgressReporter progressReporter)
        {
            Path = path;
            ImportOption = importOption;
            FamilyId = familyId;
            ProgressReporter = progressReporter;
        }

        public string Path { get; }

        public ImportOption ImportOption { get; }

        public Guid FamilyId { get; }

        public ProgressReporter ProgressReporter { get; }
    }

    /// <summary>What a family export writes: a folder with one file of each group of the family.</summary>
    public class ExportFamilyInfo
    {
        public ExportFamilyInfo(string folderPath, string extension, Guid familyId, string delimiter, ProgressReporter progressReporter)
        {
            FolderPath = folderPath;
            Extension = extension;
            FamilyId = familyId;
            Delimiter = delimiter;
            ProgressReporter = progressReporter;
        }

        public string FolderPath { get; }

        public string Extension { get; }

        public Guid FamilyId { get; }

        public string Delimiter { get; }

        public ProgressReporter ProgressReporter { get; }
    }

    /// <summary>
    /// A recipe group's file: the group, its ingredients, its recipes and the recipes' values, each block under its
    /// header row (TypeRG, TypeI, TypeR, TypeRI) in that order; labels and values are quoted.
    /// </summary>
    public partial class RecipeService
    {
        /// <summary>
        /// This is the first value of every row of the value block; the import matches value rows
        /// on this exact text.
        /// </summary>
        private const string RecipeIngredient = "Recipe Ingredient";

        public Task<ExportResult> ExportGroupAsync(ExportGroupInfo exportGroupInfo, CancellationToken cancellationToken = default)
        {
            if (exportGroupInfo == null) throw new ArgumentNullException(nameof(exportGroupInfo));
            // A null or empty delimiter becomes a tab; the whole delimiter string is used between
            // values, whereas imports split on its first character only.
            var separator = string.IsNullOrEmpty(exportGroupInfo.Delimiter) ? "\t" : exportGroupInfo.Delimiter;
            // SingleOrDefault throws if two groups share the id; if none is found, the
            // InvalidOperationException here is raised before any file is touched.
            var group = Select<RecipeGroup>(g => g.UniqueId == exportGroupInfo.GroupId).SingleOrDefault()
                ?? throw new InvalidOperationException($"The project holds no recipe group {exportGroupInfo.GroupId}.");
            var ingredients = Select<Ingredient>(i => i.GroupId == group.UniqueId).OrderBy(i => i.Order).ToList();
            var recipes = Select<Recipe>(r => r.GroupId == group.UniqueId).OrderBy(r => r.Order).ToList();
            var lines = new List<string>
            {
                string.Join(separator, "TypeRG", "Name", "Label", "ID"),
                string.Join(separator, "RecipeGroup", group.Name, Quote(group.Label), group.Id),
                string.Join(separator, "TypeI", "Name", "Data Type", "Label")
            };
            lines.AddRange(ingredients.Select(i => string.Join(separator, "Ingredient", i.Name, i.VariableType, Quote(i.Label))));
            lines.Add(string.Join(separator, "TypeR", "Name", "ID", "Label"));
            lines.AddRange(recipes.Select(r => string.Join(separator, "Recipe", r.Name, r.Id, Quote(r.Label))));
            // The value block's header lists the ingredient names in Order, so its column n+2
            // belongs to the n-th ingredient; the import finds columns by these names.
            lines.Add(string.Join(separator, new[] { "TypeRI", "Name" }.Concat(ingredients.Select(i => i.Name))));
            // One row is written per recipe; an ingredient with no RecipeData entry for the recipe
            // is written as an empty quoted value through Quote(null).
            lines.AddRange(recipes.Select(r => string.Join(separator, new[] { RecipeIngredient, r.Name }
                .Concat(ingredients.Select(i => Quote(i.RecipeData.FirstOrDefault(d => d.RecipeId == r.UniqueId)?.Value))))));
            try
            {
                // Only IOException is turned into an error result; other exceptions from the
                // write, such as UnauthorizedAccessException, reach the caller.
                File.WriteAllLines(exportGroupInfo.Destination, lines, Encoding.UTF8);
                exportGroupInfo.ProgressReporter?.Report(new ProgressEventArgs(100, "TXT_RECIPE_EXPORT_PROGRESS_MESSAGE"));
                return Task.FromResult(new ExportResult());
            }
            catch (IOException)
            {
                return Task.FromResult(new ExportResult { HasError = true, InformationKey = "ERROR_MESSAGE_FILE_IOERROR" });
            }
        }

        /// <summary>
        /// Reads a group's file into the project's group of the same name: a recipe of the file takes the place of the
        /// group's recipe of its name, or is added; its values go to the group's ingredients of the names in the file.
        /// </summary>
        public async Task<ImportRecipeAssemblyResult> ImportRecipeAssemblyAsync(ImportRecipeAssemblyInfo info, CancellationToken cancellationToken = default)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            // Only the delimiter's first character separates values (a tab when none is given);
            // with no family id, the group of the file's name must already exist.
            var result = await ImportGroupFileAsync(info.SourcePath, string.IsNullOrEmpty(info.Delimiter) ? '\t' : info.Delimiter[0], null, cancellationToken).ConfigureAwait(false);
            info.ProgressReporter?.Report(new ProgressEventArgs(100, "TXT_RECIPE_IMPORT_PROGRESS_MESSAGE"));
            return result;
        }

        /// <summary>
        /// Reads a group's file; with <paramref name="familyId"/>, a group or ingredient of the file that the family
        /// lacks is added to it.
        /// </summary>
        private async Task<ImportRecipeAssemblyResult> ImportGroupFileAsync(string path, char separator, Guid? familyId, CancellationToken cancellationToken)
        {
            // Empty lines are dropped before splitting; Split returns at least one value per line,
            // so r[0] below is always present.
            var rows = File.ReadAllLines(path, Encoding.UTF8).Where(l => l.Length > 0).Select(l => Split(l, separator)).ToList();
            // This finds the index of the first row starting with each header, or -1; the order of
            // the headers is not checked, only that each exists.
            var blocks = new[] { "TypeRG", "TypeI", "TypeR", "TypeRI" }.Select(h => rows.FindIndex(r => r[0] == h)).ToList();
            // The row right after TypeRG must be the group row, else the file is rejected before
            // anything in the project is changed.
            if (blocks.Any(i => i < 0) || blocks[0] + 1 >= rows.Count || rows[blocks[0] + 1][0] != "RecipeGroup")
            {
                return new ImportRecipeAssemblyResult { Status = ImportSoftwareResultStatus.Failed, InformationKey = "ERROR_MESSAGE_INVALID_FILE" };
            }

            var groupName = rows[blocks[0] + 1].ElementAtOrDefault(1);
            // Without a family, the first group of that name found anywhere in the project
            // matches; with a family, only that family's groups count.
            var group = Select<RecipeGroup>(g => g.Name == groupName && (familyId == null || g.FamilyId == familyId)).FirstOrDefault();
            if (group == null && familyId != null)
            {
                // A new group is appended after the family's existing groups: with 3 groups
                // already, its Order becomes 3.
                group = new RecipeGroup { Name = groupName, Label = rows[blocks[0] + 1].ElementAtOrDefault(2), FamilyId = familyId.Value, Order = Select<RecipeGroup>(g => g.FamilyId == familyId).Count };
                await AddRangeAsync(new List<RecipeGroup> { group }, null, cancellationToken).ConfigureAwait(false);
            }

            if (familyId != null)
            {
                var known = Select<Ingredient>(i => i.GroupId == group.UniqueId);
                // Ingredient rows run from just after TypeI until the first row not starting with
                // Ingredient, and only names the group lacks are added. The Select index n numbers
                // them after the known ones, so with 4 known and 2 new, their Order is 4 and 5.
                var added = rows.Skip(blocks[1] + 1).TakeWhile(r => r[0] == "Ingredient").Where(r => known.All(i => i.Name != r.ElementAtOrDefault(1)))
                    .Select((r, n) => new Ingredient { Name = r.ElementAtOrDefault(1), VariableType = r.ElementAtOrDefault(2), Label = r.ElementAtOrDefault(3), GroupId = group.UniqueId, Order = known.Count + n })
                    .ToList();
                if (added.Count > 0)
                {
                    await AddRangeAsync(added, null, cancellationToken).ConfigureAwait(false);
                }
            }

            // A null group reaches this point only when no family was given and no group of the
            // file's name exists.
            if (group == null)
            {
                return new ImportRecipeAssemblyResult { Status = ImportSoftwareResultStatus.Failed, InformationKey = "ERROR_MESSAGE_RECIPE_GROUP_NOT_FOUND" };
            }

            var recipes = Select<Recipe>(r => r.GroupId == group.UniqueId);
            var newRecipes = new List<Recipe>();
            var updatedRecipes = new List<Recipe>();
            // Recipe rows run until the first row not starting with Recipe; index 1 is the name
            // and index 3 the label, matching the export's Recipe, Name, ID, Label order.
            foreach (var row in rows.Skip(blocks[2] + 1).TakeWhile(r => r[0] == "Recipe"))
            {
                var recipe = recipes.FirstOrDefault(r => r.Name == row.ElementAtOrDefault(1));
                if (recipe == null)
                {
                    // New recipes follow the existing ones: with 2 existing, the first two new
                    // recipes get Order 2 and 3. The file's ID column is not read.
                    recipe = new Recipe { Name = row.ElementAtOrDefault(1), GroupId = group.UniqueId, Order = recipes.Count + newRecipes.Count };
                    newRecipes.Add(recipe);
                }
                else
                {
                    updatedRecipes.Add(recipe);
                }

                recipe.Label = row.ElementAtOrDefault(3);
            }

            if (newRecipes.Count > 0)
            {
                await AddRangeAsync(newRecipes, null, cancellationToken).ConfigureAwait(false);
            }

            if (updatedRecipes.Count > 0)
            {
                await UpdateRangeAsync(updatedRecipes, null, cancellationToken).ConfigureAwait(false);
            }

            // The TypeRI header row gives each ingredient's column by name.
            var names = rows[blocks[3]];
            // Unlike the other blocks, value rows are taken from anywhere after TypeRI and matched
            // on their first value.
            var values = rows.Skip(blocks[3] + 1).Where(r => r[0] == RecipeIngredient).ToList();
            // This maps recipe names to ids; if a name repeats, the first wins, and existing
            // recipes come before new ones in the Concat.
            var byName = recipes.Concat(newRecipes).GroupBy(r => r.Name).ToDictionary(g => g.Key, g => g.First().UniqueId);
            var ingredients = Select<Ingredient>(i => i.GroupId == group.UniqueId);
            await Change(ingredients, ChangeType.Update, (objects, ingredient) =>
            {
                // The search starts at index 2 to skip the TypeRI and Name columns; an ingredient
                // absent from the header gets -1, and its values stay unchanged.
                var column = Array.IndexOf(names, ingredient.Name, 2);
                // Rows naming a recipe that is not in the group are skipped.
                foreach (var row in values.Where(r => column >= 0 && byName.ContainsKey(r[1])))
                {
                    var data = ingredient.RecipeData.FirstOrDefault(d => d.RecipeId == byName[row[1]]);
                    if (data == null)
                    {
                        // A missing entry for the recipe is created and added before its value is
                        // set.
                        ingredient.RecipeData.Add(data = new RecipeData { RecipeId = byName[row[1]] });
                    }

                    // A row shorter than the header sets the value to empty; values are stored as
                    // Split left them, with quotes removed.
                    data.Value = row.ElementAtOrDefault(column) ?? string.Empty;
                }

                return ingredient;
            }).ConfigureAwait(false);
            return new ImportRecipeAssemblyResult { Status = ImportSoftwareResultStatus.Imported };
        }

        /// <summary>Writes each group of the family to its file (id and name, "00042_Mixes.csv") in the folder.</summary>
        public async Task<ExportResult> ExportFamilyAsync(ExportFamilyInfo info, CancellationToken cancellationToken = default)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            try
            {
                Directory.CreateDirectory(info.FolderPath);
            }
            catch (IOException)
            {
                return new ExportResult { HasError = true, InformationKey = "ERROR_MESSAGE_FILE_IOERROR" };
            }

            foreach (var group in Select<RecipeGroup>(g => g.FamilyId == info.FamilyId).OrderBy(g => g.Order))
            {
                // The extension is appended as given, so it must carry its own dot; the id is
                // padded to five digits.
                var file = Path.Combine(info.FolderPath, FormattableString.Invariant($"{group.Id:D5}_{group.Name}{info.Extension}"));
                // Each group reports its own progress of 100. The first failed group stops the
                // loop and its result is returned, while files already written stay in place.
                var result = await ExportGroupAsync(new ExportGroupInfo(file, group.UniqueId, info.Delimiter, info.ProgressReporter), cancellationToken).ConfigureAwait(false);
                if (result.HasError)
                {
                    return result;
                }
            }

            return new ExportResult();
        }

        /// <summary>
        /// Reads a group's file, or each file of a folder, into the family; the delimiter is a comma in a .csv file and
        /// a tab otherwise. <see cref="ImportResult.Status"/> holds a <see cref="RecipeImportResultStatus"/>.
        /// </summary>
        public async Task<ImportResult> ImportFamilyAsync(ImportFamilyInfo info, CancellationToken cancellationToken = default)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            // Only .csv and .txt files directly in the folder are read; other extensions and
            // subfolders are ignored, and a single-file import takes the path as given.
            var files = info.ImportOption == ImportOption.ImportAllGroups
                ? Directory.GetFiles(info.Path).Where(f => f.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)).ToArray()
                : new[] { info.Path };
            var result = new ImportResult();
            foreach (var file in files)
            {
                // The separator comes from the extension alone: a comma for .csv and a tab for
                // anything else, including a single file with another extension.
                var separator = file.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) ? ',' : '\t';
                var fileResult = await ImportGroupFileAsync(file, separator, info.FamilyId, cancellationToken).ConfigureAwait(false);
                if (fileResult.Status == ImportSoftwareResultStatus.Failed)
                {
                    // Names of failed files are gathered as message parameters, and the loop goes
                    // on with the next file.
                    result.InformationParams.Add(Path.GetFileName(file));
                }
                else
                {
                    result.Imported = true;
                }
            }

            info.ProgressReporter?.Report(new ProgressEventArgs(100, "TXT_RECIPE_IMPORT_PROGRESS_MESSAGE"));
            // The import counts as a success if at least one file was imported; an empty folder
            // gives Failed.
            result.HasError = !result.Imported;
            result.Status = (int)(result.Imported ? RecipeImportResultStatus.Success : RecipeImportResultStatus.Failed);
            return result;
        }

        /// <summary>
        /// Reads a group's file into the project's group of the name in the file; <see cref="ImportResult.Status"/> holds
        /// a <see cref="RecipeImportResultStatus"/>.
        /// </summary>
        public async Task<ImportResult> ImportFileIntoGroupsAsync(string source, ImportOptions options, CancellationToken cancellationToken = default)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            // Unlike the other imports, a missing file is reported by CouldNotFindFileException
            // before any reading.
            if (!File.Exists(source)) throw new CouldNotFindFileException(source);
            var fileResult = await ImportGroupFileAsync(source, string.IsNullOrEmpty(options.Delimiter) ? '\t' : options.Delimiter[0], null, cancellationToken).ConfigureAwait(false);
            options.Progress?.Report(new ProgressEventArgs(100, "TXT_RECIPE_IMPORT_PROGRESS_MESSAGE"));
            var imported = fileResult.Status == ImportSoftwareResultStatus.Imported;
            return new ImportResult
            {
                Imported = imported,
                HasError = !imported,
                InformationKey = fileResult.InformationKey,
                Status = (int)(imported ? RecipeImportResultStatus.Success : RecipeImportResultStatus.Failed)
            };
        }

        /// <summary>
        /// The text is wrapped in quotes with inner quotes doubled, and null is treated as empty:
        /// He said "hi" becomes "He said ""hi""".
        /// </summary>
        private static string Quote(string text) => "\"" + (text ?? string.Empty).Replace("\"", "\"\"") + "\"";

        /// <summary>The values of a line; a quoted value may hold the separator and doubled quotes.</summary>
        private static string[] Split(string line, char separator)
        {
            var values = new List<string>();
            var value = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                // Inside quotes, a doubled quote stands for one quote character; i++ skips its
                // second half.
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    value.Append(c);
                    i++;
                }
                else if (c == '"')
                {
                    // Any other quote toggles quoting and is dropped, so "a,b",c with a comma
                    // separator yields a,b and c.
                    quoted = !quoted;
                }
                else if (c == separator && !quoted)
                {
                    values.Add(value.ToString());
                    value.Clear();
                }
                else
                {
                    value.Append(c);
                }
            }

            // The last value is added after the loop, so a trailing separator yields a final empty
            // value.
            values.Add(value.ToString());
            return values.ToArray();
        }
    }
}
