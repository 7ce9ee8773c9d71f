/*
 * Writes a recipe group to a delimited text file and reads such files back into import models,
 * with a whole family exported as one folder of group files. Export entry points store the
 * caller's variable service in a field, then ExportGroup builds the text section by section:
 * format line, group header and row, data direction, ingredients, ingredient roots, recipes, and a
 * value table laid out by direction. Import reads all lines, detects the delimiter from the first
 * line and finds section headers by their leading keywords. It then fills the model in order:
 * group, ingredients, recipes, values. Failures become message strings added to a caller-supplied
 * list.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.Recipe.RecipeImportHelper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using RecipeDataDirectionType = Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeDataDirectionType;

namespace Bellero.DomainLayer.Services.Recipe
{
    /// <summary>
    /// Instances hold state between calls: varService is set by each export entry point and read by
    /// the variable lookup helpers, so those helpers work only after an export method has assigned
    /// it.
    /// </summary>
    public class RecipeImportExport
    {
        /// <summary>
        /// Column titles of the group header row, exported as the second line, e.g. with a comma:
        /// TypeRG,Name,Label,AccessRight,ID. The constants it uses are compile-time values, so
        /// declaring them below this field has no effect on its contents.
        /// </summary>
        private readonly List<string> recipeGroupColumns = new List<string> { TypeRecipeGroup, "Name", "Label",
                                                                              AccessRight, "ID"};
        private const string AccessRight = "AccessRight";
        /// <summary>
        /// Row keywords such as TypeRG, TypeI, TypeIR, TypeRI and TypeR mark section headers;
        /// import finds sections by matching these as line prefixes, ignoring case.
        /// </summary>
        private const string TypeRecipeGroup = "TypeRG";
        private const string DataType = "Data Type";
        private const string DoubleQuotes = "\"";
        private const string IsEditable = "IsEditable";
        private const string Max = "Max";
        private const string Min = "Min";
        private const string TypeIngredient = "TypeI";
        private const string UseVariableInputRange = "UseVariableInputRange";
        private const string Variable = "Variable";
        /// <summary>
        /// Exact text written after the direction label; import compares the second field against
        /// this value only, and every other value, including a missing field, reads back as
        /// Recipe_Ingredient.
        /// </summary>
        private const string ExportDirectionIr = "Ingredient and Recipe";
        private const string ExportDirectionRi = "Recipe and Ingredient";
        private const string RecipeDataDirection = "Recipe Data Direction";
        private const string FolderName = "Folder Name";
        private const string IngredientRoot = "Ingredient Root";
        private const string RootName = "Root Name";
        private const string TypeIr = "TypeIR";
        private const string TypeName = "Type Name";
        private const string TypeRi = "TypeRI";
        private const string IngredientRecipe  = "Ingredient Recipe";
        private const string RecipeIngredient  = "Recipe Ingredient";
        private const string TypeRecipe  = "TypeR";
        /// <summary>
        /// Written after the brand on the first line; import never checks it and uses that line
        /// only to detect the delimiter.
        /// </summary>
        private const string RecipeFormatVersion = "1.0";
        private const char TabDelimiter = '\t';
        /// <summary>
        /// Only this exact, case-sensitive name or an empty delimiter selects tab on export; any
        /// other requested delimiter produces a comma.
        /// </summary>
        private const string TabSeparator = "Tab";
        private const string ValueSeparator = ",";
        /// <summary>
        /// Assigned by ExportRecipeFamily and ExportRecipeGroup before any lookup;
        /// GetVariableFromName and GetVariableFolderNameFromId dereference it, while the import
        /// paths neither set nor read it.
        /// </summary>
        private IVariableService varService;

        /// <summary>
        /// Exports the recipe family.
        /// </summary>
        /// <param name="recipeControl">The recipe control.</param>
        /// <param name="recipeFamily">The recipe family.</param>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="brand">The brand.</param>
        /// <param name="variableService">The variable service.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public bool ExportRecipeFamily(IRecipeControl recipeControl, IRecipeFamily recipeFamily, string folderPath,
            string fileExtension, string delimiter, string brand, IVariableService variableService, List<string> errors)
        {
            // Handler order matters: the three specific exception types, including IOException
            // subclasses such as DirectoryNotFoundException, become the invalid-path message,
            // anything else becomes the generic export failure, and each path returns false.
            try
            {
                // A null or empty folder path adds the invalid-path message and falls through to
                // return false.
                if (!string.IsNullOrEmpty(folderPath))
                {
                    // Must be stored before ExportRecipeGroups runs, since ingredient export
                    // resolves variables through this field.
                    varService = variableService;
                    // The family gets its own subfolder named after it, e.g. folder Export and
                    // family Mixing give Export/Mixing.
                    string subFolderPath = Path.Combine(folderPath, recipeFamily.Name);
                    // Passing true empties an existing family folder first, so files from an
                    // earlier export of the same family are removed before the new group files are
                    // written.
                    var result = this.CreateDirectory(subFolderPath, true, errors);
                    if (result)
                    {
                        // Returns false with no message when the family has no groups; otherwise
                        // true once every group has been attempted.
                        return ExportRecipeGroups(subFolderPath, recipeFamily, fileExtension, brand, recipeControl,
                                                  delimiter, errors);
                    }
                }
                else
                {
                    errors.Add(RecipeConstants.Message_Invalid_Path);
                }
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (IOException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (ArgumentException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (Exception)
            {
                errors.Add(RecipeConstants.Message_UnSuccess_Export);
                return false;
            }
            // Reached when the path is empty or the folder could not be prepared; in the latter
            // case CreateDirectory has already added a message.
            return false;
        }

        /// <summary>
        /// Exports the recipe group.
        /// </summary>
        /// <param name="recipeControl">The recipe control.</param>
        /// <param name="recipeFamilyName">Name of the recipe family.</param>
        /// <param name="recipeGroup">The recipe group.</param>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="brand">The brand.</param>
        /// <param name="variableService">The variable service.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public bool ExportRecipeGroup(IRecipeControl recipeControl, string recipeFamilyName, IRecipeGroup recipeGroup,
            string folderPath, string fileName, string fileExtension, string delimiter, string brand,
            IVariableService variableService, List<string> errors)
        {
            try
            {
                // Unlike the family export, the service is assigned before the path check, so it
                // is set even when the path is rejected.
                varService = variableService;
                if (!string.IsNullOrEmpty(folderPath))
                {
                    // The family folder is created if missing but not emptied, so other group
                    // files already in it stay untouched.
                    string recipeFamilyPath = Path.Combine(folderPath, recipeFamilyName);
                    if (CreateDirectory(recipeFamilyPath, false, errors))
                    {
                        // The extension is appended directly after the name in lower case, so it
                        // must carry its own dot, e.g. name Group1 and extension .CSV give
                        // Group1.csv; ExportRecipeGroups instead adds the dot itself and keeps the
                        // extension's case.
                        fileName = Path.Combine(recipeFamilyPath, fileName + fileExtension.ToLowerInvariant());
                        // ExportGroup deletes any existing file of that name before writing the
                        // new content.
                        return ExportGroup(fileName, brand, recipeGroup, recipeControl, delimiter, errors);
                    }
                }
                else
                {
                    errors.Add(RecipeConstants.Message_Invalid_Path);
                }
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (IOException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (ArgumentException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (Exception)
            {
                errors.Add(RecipeConstants.Message_UnSuccess_Export);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Imports the recipe family.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public IEnumerable<IRecipeGroupImportModel> ImportRecipeFamily(string folderPath, List<string> errors)
        {
            try
            {
                // A missing folder adds the invalid-path message and returns null rather than an
                // empty list.
                if (Directory.Exists(folderPath))
                {
                    List<IRecipeGroupImportModel> recipeGroupImportModels = new List<IRecipeGroupImportModel>();
                    // Every file in the folder is tried regardless of extension, subfolders are
                    // not searched, and a file that fails to parse is skipped without aborting the
                    // rest.
                    foreach (string fileName in Directory.GetFiles(folderPath))
                    {
                        var recipeImportModel = ImportGroup(fileName, errors);
                        if (recipeImportModel != null)
                        {
                            recipeGroupImportModels.Add(recipeImportModel);
                        }
                        else if (errors.Count == 0)
                        {
                            // The generic failure message is added only while the shared list is
                            // still empty, so after the first reported problem, including errors
                            // already in the caller's list, further unreadable files add nothing.
                            errors.Add(RecipeConstants.Message_UnSuccess_Import);
                        }
                    }
                    // May be empty when no file parses; null is returned only for a missing folder
                    // or an exception.
                    return recipeGroupImportModels;
                }
                else
                {
                    errors.Add(RecipeConstants.Message_Invalid_Path);

                }
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (IOException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (ArgumentException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (Exception)
            {
                errors.Add(RecipeConstants.Message_UnSuccess_Import);
                return null;
            }
            // Reached only when the folder does not exist.
            return null;
        }

        /// <summary>
        /// Imports the recipe group.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        public IRecipeGroupImportModel ImportRecipeGroup(string fileName, List<string> errors)
        {
            try
            {
                // Unlike the family import, a file that fails to parse always adds the generic
                // failure message, even when ImportGroup already reported a more specific one.
                if (File.Exists(fileName))
                {
                    var recipeImportModel = ImportGroup(fileName, errors);
                    if (recipeImportModel != null)
                    {
                        return recipeImportModel;
                    }
                    else
                    {
                        errors.Add(RecipeConstants.Message_UnSuccess_Import);
                    }
                }
                else
                {
                    errors.Add(RecipeConstants.Message_Invalid_Path);
                }
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (IOException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (ArgumentException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (Exception)
            {
                errors.Add(RecipeConstants.Message_UnSuccess_Import);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <param name="fullFilePath">The full file path.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        private static List<string> GetFile(string fullFilePath, List<string> errors)
        {
            try
            {
                // ReadAllLines detects the encoding from a byte order mark and otherwise reads
                // UTF-8; each line becomes one list entry without its line break.
                return File.ReadAllLines(fullFilePath).ToList();
            }
            catch (UnauthorizedAccessException)
            {
                // Read failures become a message plus a null result, which ImportGroup treats as
                // an invalid file.
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (IOException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (ArgumentException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return null;
            }
            catch (Exception)
            {
                errors.Add(RecipeConstants.Message_UnSuccess_Import);
                return null;
            }
        }

        /// <summary>
        /// Create Directory.
        /// </summary>
        /// <param name="folder">Folder Path.</param>
        /// <param name="isRemoveFolder">is remove folder</param>
        /// <param name="errors">Errors</param>
        /// <returns>Is create folder</returns>
        private bool CreateDirectory(string folder, bool isRemoveFolder, List<string> errors)
        {
            bool result = true;
            try
            {
                // With removal requested, an existing folder is emptied but kept, so the following
                // existence check skips creation and the result is whatever RemoveFolder reported.
                if (isRemoveFolder)
                {
                    if (Directory.Exists(folder))
                    {
                        result = this.RemoveFolder(folder, errors);
                    }
                }
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                    // Creation is confirmed by checking again, so the result reflects the folder
                    // actually existing afterwards.
                    result = Directory.Exists(folder);
                }
            }
            catch (UnauthorizedAccessException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (IOException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (ArgumentException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (Exception)
            {
                errors.Add(RecipeConstants.Message_UnSuccess_Export);
                return false;
            }
            return result;
        }

        /// <summary>
        /// Exports the group.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="brand">The brand.</param>
        /// <param name="group">The group.</param>
        /// <param name="recipeControl">The recipe control.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        private bool ExportGroup(string fileName, string brand, IRecipeGroup group, IRecipeControl recipeControl,
            string delimiter, List<string> errors)
        {
            string separator;
            // string.Equals here is ordinal and case-sensitive, so tab is chosen only for null,
            // empty or exactly Tab; for example, a requested delimiter of ; or tab yields a comma.
            if (string.IsNullOrEmpty(delimiter) || string.Equals(delimiter, TabSeparator))
            {
                separator = TabDelimiter.ToString();
            }
            else
            {
                separator = ValueSeparator;
            }
            try
            {
                // The old file is removed first; if that fails, e.g. because the file is locked,
                // the export stops with the invalid-path message before any content is built.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }

            // The whole file is built in memory and written once at the end, so an exception while
            // building writes no new file.
            StringBuilder sb = new StringBuilder();

            // SysID & File format version
            sb.AppendLine(string.Join(separator, new List<string> { brand + separator + RecipeFormatVersion }));

            // Header
            sb.AppendLine(string.Join(separator, recipeGroupColumns));

            // Recipe Group
            sb.Append("RecipeGroup").Append(separator);
            // The group name is written as is, while the label is always quoted with inner quotes
            // doubled, e.g. label Say "hi" becomes "Say ""hi""".
            sb.Append(group.Name).Append(separator);
            sb.Append("\"" + group.Label.Replace("\"", "\"\"") + "\"").Append(separator);
            sb.Append(string.Empty).Append(separator); //string.Empty is for jump access rights
            // The ID is the fifth field, index 4, which import parses with the invariant culture.
            sb.Append(group.ID);
            sb.AppendLine();

            // Sections are appended in the fixed order import relies on; the direction row must
            // come directly before the TypeI header because import takes the next line as that
            // header.
            this.ExportRecipeDataDirection(ref sb, separator, recipeControl);
            // Maps each ingredient name to its resolved variable full name and data type; filled
            // by ExportIngredient and read by the root section and both value tables, which use
            // the type to decide quoting.
            var ingredientsWithVariables = new List<KeyValuePair<string, KeyValuePair<string, string>>>();
            // Variable names in ingredient order, with empty entries for unresolved ingredients,
            // so header columns stay aligned with ingredient positions.
            List<string> ingredientVariableNames = new List<string>();
            this.ExportIngredient(ref sb, group, separator, ref ingredientsWithVariables, ref ingredientVariableNames);
            // Root rows sit between the first TypeIR header and the TypeR header; import reads
            // neither, since ingredient import stops at the first TypeIR row and recipe import
            // starts after TypeR.
            this.ExportIngredientRecipe(ref sb, separator, ingredientsWithVariables);

            List<string> recipeNames = new List<string>();
            // Recipe names collected in group order become the column headers of the
            // Recipe_Ingredient value table.
            this.ExportRecipe(ref sb, group, separator, ref recipeNames);

            // Only these two directions produce a value table; its rows and columns follow the
            // chosen direction, and import maps the cells back by position.
            if (recipeControl.RecipeDataDirection == RecipeDataDirectionType.Recipe_Ingredient)
                this.ExportRecipeIngredient(ref sb, separator, group, recipeNames, ingredientsWithVariables);
            else if (recipeControl.RecipeDataDirection == RecipeDataDirectionType.Ingredient_Recipe)
                this.ExportIngredientRecipe(ref sb, separator, group, ingredientVariableNames, ingredientsWithVariables);

            // File.WriteAllText writes UTF-8 without a byte order mark and creates or overwrites
            // the file; exceptions here propagate to the public method's handlers.
            File.WriteAllText(fileName, sb.ToString());
            return true;
        }

        /// <summary>
        /// Exports the ingredient.
        /// </summary>
        /// <param name="sb">The StringBuilder.</param>
        /// <param name="group">The group.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="ingredientsWithVariables">The ingredients with variables.</param>
        /// <param name="ingredientVariableNames">The ingredient variable names.</param>
        private void ExportIngredient(ref StringBuilder sb, IRecipeGroup group, string separator,
            ref List<KeyValuePair<string, KeyValuePair<string, string>>> ingredientsWithVariables, ref List<string> ingredientVariableNames)
        {
            // Ingredient
            sb.Append(TypeIngredient).Append(separator);
            // Header with nine fields: TypeI, Name, Variable, Data Type, IsEditable,
            // UseVariableInputRange, Min, Max, Label; import needs at least nine fields on every
            // ingredient row.
            sb.Append("Name").Append(separator);
            sb.Append(Variable).Append(separator);
            sb.Append(DataType).Append(separator);
            sb.Append(IsEditable).Append(separator);
            sb.Append(UseVariableInputRange).Append(separator);
            sb.Append(Min).Append(separator);
            sb.Append(Max).Append(separator);
            sb.Append("Label");
            sb.AppendLine();

            // One row per ingredient in group order; import assigns Order 1, 2, ... by this row
            // order and matches value cells to ingredients by the same position.
            foreach (IIngredient ingredient in group.Ingredients)
            {
                sb.Append("Ingredient").Append(separator);
                sb.Append(ingredient.Name).Append(separator);

                // The stored value is passed through TrimValueSuffix and then looked up by name; a
                // null or empty result skips the lookup, and an unresolved variable leaves both
                // name and type empty.
                var variable = GetVariableFromName(CommonHelper.TrimValueSuffix(ingredient.Value));
                string variableName = string.Empty;
                string dataType = string.Empty;
                if (variable != null)
                {
                    variableName = variable.FullName;
                    dataType = variable.DataType;
                }
                // Keyed by ingredient name, so later FirstOrDefault lookups take the first entry
                // when two ingredients share a name.
                ingredientsWithVariables.Add(new KeyValuePair<string, KeyValuePair<string, string>>(
                    ingredient.Name, new KeyValuePair<string, string>(variableName, dataType)));
                ingredientVariableNames.Add(variableName);

                // Variable names are quoted only when they contain the separator, and their inner
                // quotes are not doubled, unlike labels.
                if (variableName.Contains(separator))
                {
                    sb.Append(DoubleQuotes + variableName + DoubleQuotes).Append(separator);
                }
                else
                {
                    sb.Append(variableName).Append(separator);
                }
                sb.Append(dataType).Append(separator);
                // These two flags are read back with bool.Parse on import, so their text must be
                // True or False in any case.
                sb.Append(ingredient.InputMode.ToString()).Append(separator);
                sb.Append(ingredient.OverwriteInputRange.ToString()).Append(separator);
                // Min and Max are written whatever the range flag says; import keeps them only
                // when OverwriteInputRange reads back as false.
                sb.Append(ingredient.InputMin).Append(separator);
                sb.Append(ingredient.InputMax).Append(separator);
                sb.Append("\"" + ingredient.Label.Replace("\"", "\"\"") + "\"");
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Exports the ingredient recipe.
        /// </summary>
        /// <param name="sb">The StringBuilder.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="ingredientsWithVariables">The ingredients with variables.</param>
        private void ExportIngredientRecipe(ref StringBuilder sb, string separator,
            List<KeyValuePair<string, KeyValuePair<string, string>>> ingredientsWithVariables)
        {
            // The header is written even when no ingredient has a root, so import always finds at
            // least one TypeIR row, which it requires.
            sb.Append(TypeIr).Append(separator);
            sb.Append(RootName).Append(separator);
            sb.Append(TypeName).Append(separator);
            sb.Append(FolderName);
            sb.AppendLine();

            foreach (var pair in ingredientsWithVariables)
            {
                // Skips ingredients without a resolved variable, looks the variable up again by
                // full name and then its parent by VariableParent; a missing parent skips the row,
                // so one row is written per ingredient whose variable has a parent, repeats
                // included.
                if (string.IsNullOrEmpty(pair.Value.Key))
                    continue;
                var variable = this.GetVariableFromName(pair.Value.Key);
                if (variable == null)
                    continue;
                var variableRoot = this.GetVariableFromName(variable.VariableParent);
                if (variableRoot == null)
                    continue;
                sb.Append(IngredientRoot).Append(separator);
                sb.Append(variableRoot.Name).Append(separator);
                sb.Append(variableRoot.DataType).Append(separator);
                // A folder ID of 0 gives an empty folder name without a service call.
                sb.Append(this.GetVariableFolderNameFromId(variableRoot.FolderId));
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Gets the variable folder name from indentifier.
        /// </summary>
        /// <param name="folderId">The folder identifier.</param>
        /// <returns></returns>
        private string GetVariableFolderNameFromId(int folderId)
        {
            // Zero is treated as no folder and returns empty at once; any other ID is resolved
            // through varService with a second argument of 0, and an unknown ID also yields empty.
            if (folderId == 0)
            {
                return "";
            }
            IVariableFolder variableFolder = varService.FindFolderById(folderId, 0);
            return variableFolder == null ? string.Empty : variableFolder.Name;
        }

        /// <summary>
        /// Gets the variable from name.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns></returns>
        private IVariable GetVariableFromName(string variableName)
        {
            // Null or empty names return null without touching varService; any other name needs
            // varService to have been assigned by an export entry point.
            if (string.IsNullOrEmpty(variableName))
            {
                return null;
            }
            return varService.FindByName(variableName);
        }

        /// <summary>
        /// Exports the ingredient recipe.
        /// </summary>
        /// <param name="sb">The StringBuilder.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="group">The group.</param>
        /// <param name="ingredientVariableNames">The ingredient variable names.</param>
        /// <param name="ingredientsWithVariables">The ingredients with variables.</param>
        private void ExportIngredientRecipe(ref StringBuilder sb, string separator, IRecipeGroup group,
            List<string> ingredientVariableNames, List<KeyValuePair<string, KeyValuePair<string, string>>> ingredientsWithVariables)
        {
            // Header row: TypeRI, Name, then one column per ingredient's variable name in
            // ingredient order, empty for unresolved ones, each quoted only if it contains the
            // separator.
            List<string> columns = new List<string>();
            columns.AddRange(new List<string> { TypeRi, "Name" });
            foreach (string variableName in ingredientVariableNames)
            {
                if (variableName.Contains(separator))
                {
                    columns.Add("\"" + variableName + "\"");
                }
                else
                {
                    columns.Add(variableName);
                }
            }
            sb.AppendLine(string.Join(separator, columns));
            // One row per recipe: the Recipe Ingredient keyword, the unquoted recipe name, then
            // one cell per ingredient in the same order as the header columns.
            foreach (IRecipe recipe in group.Recipes)
            {
                sb.Append(RecipeIngredient).Append(separator);
                sb.Append(recipe.Name);

                foreach (IIngredient ingredient in group.Ingredients)
                {
                    // Takes the first value whose Recipe equals this recipe; a missing value still
                    // emits a separator so later cells keep their column, e.g. ingredients A and B
                    // where only B has 7 for R1 give Recipe Ingredient,R1,,7.
                    var recipeValue = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(recipe));
                    if (recipeValue != null)
                    {
                        // The data type comes from the mapping built in ExportIngredient; String
                        // or pString values are quoted with inner quotes doubled and others
                        // written raw. A name missing from the mapping yields a default pair whose
                        // null type counts as non-string.
                        var pair = ingredientsWithVariables.FirstOrDefault(x => x.Key == ingredient.Name).Value;
                        if (IsRecipeValueStringType(pair.Value))
                        {
                            sb.Append(separator).Append("\"" + recipeValue.RecipeValueText.Replace("\"", "\"\"") + "\"");
                        }
                        else
                        {
                            sb.Append(separator).Append(recipeValue.RecipeValueText);
                        }
                    }
                    else
                    {
                        sb.Append(separator).Append("");
                    }
                }
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Determines whether [is recipe value string type] [the specified variable type].
        /// </summary>
        /// <param name="variableType">Type of the variable.</param>
        /// <returns></returns>
        private bool IsRecipeValueStringType(string variableType)
        {
            // Compares the exported data type text with the enum member names String and pString;
            // case must match exactly, and null or empty returns false.
            if (variableType == VariableTypes.String.ToString() || variableType == VariableTypes.pString.ToString())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exports the recipe.
        /// </summary>
        /// <param name="sb">The StringBuilder.</param>
        /// <param name="group">The group.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="recipeNames">The recipe names.</param>
        private void ExportRecipe(ref StringBuilder sb, IRecipeGroup group, string separator, ref List<string> recipeNames)
        {
            // Header TypeR,Name,ID,Label; import finds it by TypeR followed by the delimiter and
            // needs at least four fields on each recipe row.
            sb.Append(TypeRecipe).Append(separator);
            sb.Append("Name").Append(separator);
            sb.Append("ID").Append(separator);
            sb.Append("Label");
            sb.AppendLine();
            foreach (IRecipe recipe in group.Recipes)
            {
                sb.Append("Recipe").Append(separator);
                sb.Append(recipe.Name).Append(separator);
                sb.Append(recipe.ID).Append(separator);
                // The label is quoted with inner quotes doubled like the group and ingredient
                // labels; the ID is field 2, parsed back with the invariant culture.
                sb.Append("\"" + recipe.Label.Replace("\"", "\"\"") + "\"");
                sb.AppendLine();
                // Names are recorded in row order so the Recipe_Ingredient table's columns line up
                // with the recipe rows.
                recipeNames.Add(recipe.Name);
            }
        }

        /// <summary>
        /// Exports the recipe data direction.
        /// </summary>
        /// <param name="sb">The StringBuilder.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="recipeControl">The recipe control.</param>
        private void ExportRecipeDataDirection(ref StringBuilder sb, string separator, IRecipeControl recipeControl)
        {

            sb.Append(RecipeDataDirection).Append(separator);
            // Only the two known directions append text and a line break; for any other value the
            // row holds just the label and separator with no line ending.
            switch (recipeControl.RecipeDataDirection)
            {
                case RecipeDataDirectionType.Ingredient_Recipe:
                    sb.AppendLine(ExportDirectionIr);
                    break;
                case RecipeDataDirectionType.Recipe_Ingredient:
                    sb.AppendLine(ExportDirectionRi);
                    break;
            }
        }

        /// <summary>
        /// Exports the recipe groups.
        /// </summary>
        /// <param name="recipeFamilyFolderPath">Path to folder which contains recipe groups.</param>
        /// <param name="recipeFamily">The recipe family.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="brand">The brand.</param>
        /// <param name="recipeControl">The recipe control.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        private bool ExportRecipeGroups(string recipeFamilyFolderPath, IRecipeFamily recipeFamily, string fileExtension,
            string brand, IRecipeControl recipeControl, string delimiter, List<string> errors)
        {
            // A null or empty group list returns false without adding a message, so callers see a
            // failure with nothing in errors.
            if (recipeFamily.Groups == null || recipeFamily.Groups.Any() == false)
            {
                return false;
            }
            foreach (IRecipeGroup recipeGroup in recipeFamily.Groups)
            {
                // The file name is the group ID padded to at least five digits, an underscore, the
                // group name and the extension, e.g. ID 42, name Mix, extension csv give
                // 00042_Mix.csv; PadLeft never shortens, so ID 123456 keeps six digits.
                string recipeGroupFilePath = Path.Combine(recipeFamilyFolderPath, recipeGroup.ID.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0') +
                    "_" + recipeGroup.Name + '.' + fileExtension);
                // Messages from a group go into errors while the remaining groups are still
                // exported.
                this.ExportGroup(recipeGroupFilePath, brand, recipeGroup, recipeControl, delimiter, errors);
            }
            return true;
        }

        /// <summary>
        /// Exports the recipe ingredient.
        /// </summary>
        /// <param name="sb">The StringBuilder.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="group">The group.</param>
        /// <param name="recipeNames">The recipe names.</param>
        /// <param name="ingredientsWithVariables">The ingredients with variables.</param>
        private void ExportRecipeIngredient(ref StringBuilder sb, string separator, IRecipeGroup group,
            List<string> recipeNames, List<KeyValuePair<string, KeyValuePair<string, string>>> ingredientsWithVariables)
        {
            // Header TypeIR,Name, then the recipe names in group order; it is the last TypeIR row
            // in the file, which is how import locates this table.
            List<string> columns = new List<string>();
            columns.AddRange(new List<string> { TypeIr, "Name" });
            columns.AddRange(recipeNames);
            sb.AppendLine(string.Join(separator, columns));
            foreach (IIngredient ingredient in group.Ingredients)
            {
                // Each row starts with Ingredient Recipe and then the variable's short Name rather
                // than its FullName, quoted if it contains the separator and empty if unresolved;
                // the ingredient's own name is not written, so import matches rows to ingredients
                // by position only.
                sb.Append(IngredientRecipe).Append(separator);

                string variableName = "";
                // The mapping entry supplies the full name used for the lookup and the data type
                // used below to decide quoting.
                var pair = ingredientsWithVariables.FirstOrDefault(x => x.Key == ingredient.Name).Value;
                var variable = GetVariableFromName(pair.Key);
                if (variable != null)
                {
                    variableName = variable.Name;
                    if (variableName.Contains(separator))
                        variableName = "\"" + variableName + "\"";
                }
                sb.Append(variableName);

                // Cells follow group.Recipes order, the same order as recipeNames in the header,
                // with empty cells for missing values.
                foreach (IRecipe recipe in group.Recipes)
                {
                    var recipeValue = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(recipe));
                    if (recipeValue != null)
                    {
                        if (IsRecipeValueStringType(pair.Value))
                        {
                            sb.Append(separator).Append("\"" + recipeValue.RecipeValueText.Replace("\"", "\"\"") + "\"");
                        }
                        else
                        {
                            sb.Append(separator).Append(recipeValue.RecipeValueText);
                        }
                    }
                    else
                    {
                        sb.Append(separator).Append("");
                    }
                }
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Gets the delimiter.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns></returns>
        private bool GetDelimiter(string content, ref string delimiter)
        {
            // Finds the first tab and the first comma in the line; the ignore-case option has no
            // effect on a comma.
            int indexOfTabDelimiter = content.IndexOf(TabDelimiter);
            int indexOfCommaDelimiter = content.IndexOf(ValueSeparator, StringComparison.OrdinalIgnoreCase);
            // A single kind present selects it; both present selects whichever comes first, e.g.
            // A,B then a tab then 1.0 has the comma at 1 and the tab at 3, so comma wins; neither
            // present returns false and leaves delimiter unchanged.
            if (indexOfCommaDelimiter != -1 && indexOfTabDelimiter == -1)
            {
                delimiter = ValueSeparator;
                return true;
            }
            if (indexOfTabDelimiter != -1 && indexOfCommaDelimiter == -1)
            {
                delimiter = TabDelimiter.ToString();
                return true;
            }
            if (indexOfTabDelimiter != -1 && indexOfCommaDelimiter != -1)
            {
                delimiter = indexOfTabDelimiter < indexOfCommaDelimiter ? TabDelimiter.ToString() : ValueSeparator;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Imports the ingredients.
        /// </summary>
        /// <param name="typeIRowIndex">Index of the type i row.</param>
        /// <param name="typeIrRowIndex">Index of the type ir row.</param>
        /// <param name="content">The content.</param>
        /// <param name="splitByDelimiter">The split by delimiter.</param>
        /// <param name="group">The group.</param>
        private void ImportIngredients(int typeIRowIndex, int typeIrRowIndex, List<string> content, string[] splitByDelimiter,
            ref IRecipeGroupImportModel group)
        {
            // Orders start at 1 and increase only for rows that produce an ingredient.
            int ingredientOrder = 1;
            // Rows strictly between the TypeI header and the first TypeIR row are ingredient rows;
            // a row with fewer than nine fields ends the section early.
            for (int ingredientRowIndex = typeIRowIndex + 1; ingredientRowIndex < typeIrRowIndex; ingredientRowIndex++)
            {
                var ingredientRow = content[ingredientRowIndex];
                // The parser gets the row by reference with field index 2 and may rewrite it
                // before the split; a non-empty result replaces the plain field 2 as the
                // ingredient value.
                var ingredientVariableName = RecipeImportParser.ParseVariable(ref ingredientRow, splitByDelimiter[0], 2);
                // A null label from the parser falls back to field 8 of the split row.
                var ingredientLabel = RecipeImportParser.ParseIngredientLabel(ref ingredientRow, splitByDelimiter[0]);
                var ingredientArray = ingredientRow.Split(splitByDelimiter, StringSplitOptions.None);
                if (ingredientArray.Length < 9)
                    break;

                IngredientImportModel ingredient = new IngredientImportModel
                {
                    Name = ingredientArray[1],
                    Order = ingredientOrder
                };

                if (!string.IsNullOrEmpty(ingredientVariableName))
                {
                    ingredient.Value = ingredientVariableName;
                }
                else
                {
                    // An empty variable field gives a null Value.
                    ingredient.Value = !string.IsNullOrEmpty(ingredientArray[2]) ? ingredientArray[2] : null;
                }

                // Fields 4 and 5 must parse as booleans; other text throws FormatException, which
                // ImportGroup catches and reports as an import failure for the whole file.
                ingredient.InputMode = bool.Parse(ingredientArray[4]);
                ingredient.OverwriteInputRange = bool.Parse(ingredientArray[5]);
                // Min and Max from fields 6 and 7 are kept only when the range is not overwritten,
                // e.g. False,0,100 keeps 0 and 100 while True,0,100 sets both to empty.
                if (!ingredient.OverwriteInputRange)
                {
                    ingredient.InputMin = ingredientArray[6];
                    ingredient.InputMax = ingredientArray[7];
                }
                else
                {
                    ingredient.InputMin = string.Empty;
                    ingredient.InputMax = string.Empty;
                }

                ingredient.Label = ingredientLabel ?? ingredientArray[8];
                ingredientOrder++;
                group.Ingredients.Add(ingredient);
            }
        }

        /// <summary>
        /// Imports the recipe group.
        /// </summary>
        /// <param name="typeRgIndex">Index of the type rg.</param>
        /// <param name="recipeDirectionRowIndex">Index of the recipe direction row.</param>
        /// <param name="content">The content.</param>
        /// <param name="splitByDelimiter">The split by delimiter.</param>
        /// <param name="group">The group.</param>
        private void ImportRecipeGroup(int typeRgIndex, int recipeDirectionRowIndex, List<string> content, string[] splitByDelimiter,
            ref IRecipeGroupImportModel group)
        {
            // Scans rows between the TypeRG header and the direction row; each row with at least
            // five fields builds a new model, so with several rows the last one wins, and a
            // shorter row stops the scan. group stays null if no row qualifies, which ImportGroup
            // treats as invalid.
            for (int groupRowIndex = typeRgIndex + 1; groupRowIndex < recipeDirectionRowIndex; groupRowIndex++)
            {
                var groupRow = content[groupRowIndex];
                var recipeGroupLabel = RecipeImportParser.ParseRecipeGroupLabel(ref groupRow, splitByDelimiter[0]);
                var recipeGroupArray = groupRow.Split(splitByDelimiter, StringSplitOptions.None);
                if (recipeGroupArray.Length < 5)
                    break;
                // The ID is field 4 parsed with the invariant culture, so a non-numeric ID throws
                // and fails the file; the parser's label is preferred over raw field 2.
                group = new RecipeGroupImportModel
                {
                    ID = int.Parse(recipeGroupArray[4], CultureInfo.InvariantCulture),
                    Name = recipeGroupArray[1],
                    Label = recipeGroupLabel ?? recipeGroupArray[2]
                };
            }
        }

        /// <summary>
        /// Imports the recipes.
        /// </summary>
        /// <param name="typeRRowIndex">Index of the type r row.</param>
        /// <param name="nextColumnRowIndex">Index of the next column row.</param>
        /// <param name="content">The content.</param>
        /// <param name="splitByDelimiter">The split by delimiter.</param>
        /// <param name="group">The group.</param>
        private void ImportRecipes(int typeRRowIndex, int nextColumnRowIndex, List<string> content, string[] splitByDelimiter,
            ref IRecipeGroupImportModel group)
        {
            // Rows after the TypeR header up to the next table's header are recipe rows; a
            // nextColumnRowIndex of -1, when that header is missing, makes the loop run zero
            // times.
            for (int recipeRowIndex = typeRRowIndex + 1; recipeRowIndex < nextColumnRowIndex; recipeRowIndex++)
            {
                var recipeRow = content[recipeRowIndex].Split(splitByDelimiter, StringSplitOptions.None);
                // Fewer than four fields ends the section, e.g. a blank line splits into a single
                // field.
                if (recipeRow.Length < 4)
                    break;
                
                // The label comes only from the parser here, with no fallback to a raw field.
                var recipeLabel = RecipeImportParser.ParseRecipeLabel(recipeRow, splitByDelimiter[0]);
                RecipeImportModel recipeImportModel = new RecipeImportModel
                {
                    ID = int.Parse(recipeRow[2], CultureInfo.InvariantCulture),
                    Name = recipeRow[1],
                    Label = recipeLabel
                };
                // Recipes keep file order; value import later finds them by exact, case-sensitive
                // name.
                group.Recipes.Add(recipeImportModel);
            }
        }

        /// <summary>
        /// Imports the recipe value ir.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="group">The group.</param>
        /// <param name="typeRiRowIndex">Index of the type ri row.</param>
        private void ImportRecipeValueIR(List<string> content, char delimiter, ref IRecipeGroupImportModel group, int typeRiRowIndex)
        {
            // Every row after the TypeRI header up to the end of the file is a recipe row: field 1
            // names the recipe and fields from index 2 on are values for ingredients 0, 1, ... in
            // import order.
            for (int recipeValueRowIndex = typeRiRowIndex + 1; recipeValueRowIndex < content.Count; recipeValueRowIndex++)
            {
                // Split through the parser with the delimiter as a char rather than string.Split;
                // fewer than two fields ends the loop.
                var recipeValueRow = RecipeImportParser.ParseRecipeValueRow(content[recipeValueRowIndex], delimiter);

                if (recipeValueRow.Count < 2)
                    break;

                // Rows naming an unknown recipe are skipped.
                var recipe = group.Recipes.FirstOrDefault(x => x.Name.Equals(recipeValueRow[1]));
                if (recipe == null)
                {
                    continue;
                }
                for (int recipeIndex = 2; recipeIndex < recipeValueRow.Count; recipeIndex++)
                {
                    // Value columns beyond the ingredient count are ignored, e.g. with two
                    // ingredients, columns 2 and 3 are used and column 4 is dropped.
                    if (group.Ingredients.Count > recipeIndex - 2)
                    {
                        var ingredient = group.Ingredients?[recipeIndex - 2];
                        var recipeValueImportModelExist = ingredient?.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(recipe));
                        // An existing value for the same recipe is overwritten, so if a recipe row
                        // appears twice the later row's values remain.
                        if (recipeValueImportModelExist != null)
                        {
                            recipeValueImportModelExist.RecipeValueText = recipeValueRow[recipeIndex];
                        }
                        else
                        {
                            RecipeValueImportModel recipeValue = new RecipeValueImportModel
                            {
                                Recipe = recipe,
                                RecipeValueText = recipeValueRow[recipeIndex]
                            };
                            ingredient?.RecipeValues.Add(recipeValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imports the recipe value ri.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="splitByDelimiter">The split by delimiter.</param>
        /// <param name="group">The group.</param>
        /// <param name="typeIrRecipeValueRowIndex">Index of the type ir recipe value row.</param>
        private void ImportRecipeValueRI(List<string> content, char splitByDelimiter, ref IRecipeGroupImportModel group,
             int typeIrRecipeValueRowIndex)
        {
            // The header row is split with plain string.Split, not the parser; columns from index
            // 2 on hold recipe names.
            var recipeValueColumn = content[typeIrRecipeValueRowIndex].Split(new string[] { splitByDelimiter.ToString() }, StringSplitOptions.None);
            if (recipeValueColumn.Length < 2)
            {
                return;
            }
            // The outer loop runs over recipe columns and the inner one over ingredient rows, so
            // every row is parsed again for each recipe column.
            for (int recipeValueColumnIndex = 2; recipeValueColumnIndex < recipeValueColumn.Length; recipeValueColumnIndex++)
            {
                var recipe = group.Recipes.FirstOrDefault(x => x.Name.Equals(recipeValueColumn[recipeValueColumnIndex]));
                if (recipe == null)
                {
                    continue;
                }
                for (int recipeValueRowIndex = typeIrRecipeValueRowIndex + 1; recipeValueRowIndex < content.Count; recipeValueRowIndex++)
                {
                    // Rows map to ingredients by offset from the header, e.g. a header at index 20
                    // puts row 21 on ingredient 0 and row 22 on ingredient 1; rows beyond the
                    // ingredient count are ignored.
                    if (group.Ingredients.Count > recipeValueRowIndex - typeIrRecipeValueRowIndex - 1)
                    {
                        var ingredient = group.Ingredients?[recipeValueRowIndex - typeIrRecipeValueRowIndex - 1];
                        var recipeValueRow = content[recipeValueRowIndex];
                        // The return value is discarded; only the call's effect on the row passed
                        // by reference, with field index 1, carries into the split below.
                        RecipeImportParser.ParseVariable(ref recipeValueRow, splitByDelimiter.ToString(), 1);
                        var recipeValueArray = RecipeImportParser.ParseRecipeValueRow(recipeValueRow, splitByDelimiter);
                        var recipeValueImportModelExist = ingredient?.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(recipe));
                        if (recipeValueImportModelExist != null)
                        {
                            // The parsed row is indexed with the header's column index, so a row
                            // shorter than the header makes the lookup throw and ImportGroup
                            // reports the whole file as failed.
                            recipeValueImportModelExist.RecipeValueText = recipeValueArray[recipeValueColumnIndex];
                        }
                        else
                        {
                            RecipeValueImportModel recipeValue = new RecipeValueImportModel
                            {
                                Recipe = recipe,
                                RecipeValueText = recipeValueArray[recipeValueColumnIndex]
                            };
                            ingredient?.RecipeValues.Add(recipeValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imports the recipe values.
        /// </summary>
        /// <param name="dataDirection">The data direction.</param>
        /// <param name="content">The content.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <param name="group">The group.</param>
        /// <param name="typeRiRowIndex">Index of the type ri row.</param>
        /// <param name="typeIrRecipeValueRowIndex">Index of the type ir recipe value row.</param>
        private void ImportRecipeValues(RecipeDataDirectionType dataDirection, List<string> content, char delimiter,
            ref IRecipeGroupImportModel group, int typeRiRowIndex, int typeIrRecipeValueRowIndex)
        {
            // Dispatches on the direction read from the file; the IR path needs the TypeRI row
            // index and the RI path the last TypeIR row index.
            if (dataDirection == RecipeDataDirectionType.Ingredient_Recipe)
            {
                ImportRecipeValueIR(content, delimiter, ref group, typeRiRowIndex);
            }
            else if (dataDirection == RecipeDataDirectionType.Recipe_Ingredient)
            {
                ImportRecipeValueRI(content, delimiter, ref group, typeIrRecipeValueRowIndex);
            }
        }

        /// <summary>
        /// Remove folder.
        /// </summary>
        /// <param name="folderName">Folder Path.</param>
        /// <param name="errors">Errors</param>
        /// <returns>Is remove success</returns>
        private bool RemoveFolder(string folderName, List<string> errors)
        {
            bool result = true;
            // Clears the folder's contents but never deletes the folder itself.
            DirectoryInfo folder = new DirectoryInfo(folderName);

            try
            {
                foreach (var file in folder.GetFiles())
                {
                    // Read-only flags are cleared first so the delete is not refused on their
                    // account.
                    file.IsReadOnly = false;
                    file.Delete();
                }

                foreach (var subfolder in folder.GetDirectories())
                {
                    // Subfolders are emptied recursively first because a non-recursive
                    // DirectoryInfo.Delete fails on a non-empty folder; if the nested call leaves
                    // files behind, the following Delete throws IOException, which is caught
                    // below.
                    this.RemoveFolder(subfolder.FullName, errors);
                    subfolder.Delete();
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Any exception stops the remaining deletions and adds one message; each of the
                // four handlers ends in a false result.
                errors.Add(RecipeConstants.Message_Invalid_Path);
                result = false;
            }
            catch (IOException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                result = false;
            }
            catch (ArgumentException)
            {
                errors.Add(RecipeConstants.Message_Invalid_Path);
                return false;
            }
            catch (Exception)
            {
                errors.Add(RecipeConstants.Message_UnSuccess_Export);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Import group.
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="errors">Errors</param>
        /// <returns>Recipe Group Import Model</returns>
        private IRecipeGroupImportModel ImportGroup(string fileName, List<string> errors)
        {
            // Stays null until ImportRecipeGroup builds it; null is the result for every invalid
            // file.
            IRecipeGroupImportModel groupImportModel = null;

            try
            {
                // A file GetFile could not read, or one with fewer than eight lines, is rejected
                // before any parsing.
                var content = GetFile(fileName, errors);

                //Invalid file
                if (content == null || content.Count < 8)
                {
                    return null;
                }

                string delimiter = string.Empty;
                // The delimiter is decided from the first line only, the brand and version line
                // written by export.
                if (!GetDelimiter(content[0], ref delimiter))
                {
                    return null;
                }

                // Get index of each column and check if it is valid
                var typeRgRow = content.FirstOrDefault(x => x.StartsWith(TypeRecipeGroup, StringComparison.OrdinalIgnoreCase));
                // IndexOf returns the first line with identical text, which is the line
                // FirstOrDefault matched; with no match the row is null and the index -1.
                var typeRgIndex = content.IndexOf(typeRgRow);

                var recipeDirectionRow = content.FirstOrDefault(x => x.StartsWith(RecipeDataDirection, StringComparison.OrdinalIgnoreCase));
                var recipeDirectionRowIndex = content.IndexOf(recipeDirectionRow);
                // The TypeI header is not searched for; it is assumed to be the line directly
                // after the direction row.
                var typeIRowIndex = recipeDirectionRowIndex + 1;

                // The first TypeIR row ends the ingredient section; note that the prefix TypeI
                // alone would also match TypeIR rows.
                var typeIrRow = content.FirstOrDefault(x => x.StartsWith(TypeIr, StringComparison.OrdinalIgnoreCase));
                var typeIrRowIndex = content.IndexOf(typeIrRow);

                // The delimiter is appended to TypeR because the bare prefix would also match
                // TypeRG and TypeRI rows.
                var typeRRow = content.FirstOrDefault(x => x.StartsWith(TypeRecipe + delimiter, StringComparison.OrdinalIgnoreCase));
                var typeRRowIndex = content.IndexOf(typeRRow);

                //Invalid file
                if (typeRgRow == null || recipeDirectionRow == null || content[typeIRowIndex] == null || typeIrRow == null
                    || typeRRow == null)
                {
                    // A missing TypeRG, direction, TypeIR or TypeR row makes the file invalid.
                    return null;
                }

                // string.Split takes an array of separator strings, so the single delimiter is
                // wrapped in one.
                var delimiterArray = new[] { delimiter };

                // Import Recipe Group
                this.ImportRecipeGroup(typeRgIndex, recipeDirectionRowIndex, content, delimiterArray, ref groupImportModel);
                //Invalid file
                if (groupImportModel == null)
                {
                    return null;
                }

                var recipeDirectionArray = content[recipeDirectionRowIndex].Split(delimiterArray, StringSplitOptions.None);
                // Field 1 must equal Ingredient and Recipe exactly to select Ingredient_Recipe;
                // anything else, including a missing field, selects Recipe_Ingredient.
                var recipeDataDirection = recipeDirectionArray.Length > 1 && recipeDirectionArray[1].Equals(ExportDirectionIr) ?
                                          RecipeDataDirectionType.Ingredient_Recipe : RecipeDataDirectionType.Recipe_Ingredient;


                // Ingredients are imported before recipes and values because value import maps
                // cells to ingredients by their list position.
                this.ImportIngredients(typeIRowIndex, typeIrRowIndex, content, delimiterArray, ref groupImportModel);

                // A missing TypeRI row gives index -1, which only matters for the
                // Ingredient_Recipe direction.
                var typeRiRow = content.FirstOrDefault(x => x.StartsWith(TypeRi, StringComparison.OrdinalIgnoreCase));
                var typeRiRowIndex = content.IndexOf(typeRiRow);

                // Last rather than first, because with Recipe_Ingredient the value table's TypeIR
                // header follows the root-section TypeIR header; Last cannot throw here since a
                // TypeIR row was already found.
                var typeIrRecipeValueRow = content.Last(x => x.StartsWith(TypeIr, StringComparison.OrdinalIgnoreCase));
                var typeIrRecipeValueRowIndex = content.IndexOf(typeIrRecipeValueRow);

                // The recipe section ends at the value table's header, which differs by direction.
                var recipeValueNextColumnRowIndex = (recipeDataDirection == RecipeDataDirectionType.Ingredient_Recipe) ?
                                                     typeRiRowIndex : typeIrRecipeValueRowIndex;

                this.ImportRecipes(typeRRowIndex, recipeValueNextColumnRowIndex, content, delimiterArray, ref groupImportModel);
                // delimiter[0] passes the single delimiter character to the value importers.
                this.ImportRecipeValues(recipeDataDirection, content, delimiter[0], ref groupImportModel, typeRiRowIndex,
                                        typeIrRecipeValueRowIndex);
            }
            catch (Exception)
            {
                // Any exception during parsing, such as a bad number or boolean or an index past a
                // short row, adds the generic import message and discards the partial model.
                errors.Add(RecipeConstants.Message_UnSuccess_Import);
                return null;
            }

            return groupImportModel;
        }
    }
}
