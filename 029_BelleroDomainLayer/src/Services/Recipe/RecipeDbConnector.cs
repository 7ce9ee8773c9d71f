/*
 * Stores a tree of recipe families, their groups, recipes, ingredients and per-recipe ingredient
 * values in a SQLite file named Recipe.db under a given folder, and rebuilds that tree from the
 * file. Create or Load sets the file path. Save then rewrites every table inside one transaction:
 * it makes sure the tables exist, clears them, and inserts each family from the top down. Load
 * reads the families first and then attaches groups, recipes, ingredients and values to them, in
 * that order. Each core table has a BT_SPECIFIC companion table that holds descriptions and extra
 * fields, joined back with LEFT JOINs on load. OnBuild opens the path it is given directly, writes
 * one recipe_value table per recipe, and drops the companion tables.
 */
namespace Bellero.DomainLayer.Services.Recipe
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Interfaces.Recipe;
    using Bellero.DomainLayer.Models.Recipe;
    using Bellero.Utilities;
    using Codeplex.Data;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    /// <summary>
    /// This class is responsible for loading and storing Recipe Collection in SQLite Database file.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Services.Recipe.IRecipeDbConnector" />
    [CoverageExclude]
    [Ignore]
    public class RecipeDbConnector : IRecipeDbConnector
    {
        /// <summary>
        /// The database connection.
        /// </summary>
        private IDbConnector connector;

        /// <summary>
        /// Factory object to create Concrete instances.
        /// </summary>
        private IRecipeFactory factory;

        /// <summary>
        /// File path to the Database.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeDbConnector"/> class.
        /// </summary>
        /// <param name="connector">Instance of IDbConnector.</param>
        /// <param name="factory">Factory to create Concrete instance.</param>
        public RecipeDbConnector(IDbConnector connector, IRecipeFactory factory)
        {
            // When connector is null, neither field is assigned, so the factory also stays null
            // even if one was passed.
            if (connector != null)
            {
                this.connector = connector;
                this.factory = factory;
            }
        }

        /// <summary>
        /// Gets or sets simulation database path details.
        /// </summary>
        private string FileName
        {
            get => this.fileName;

            // The setter appends the file name, so a folder such as C:\Sim is stored as
            // C:\Sim\Recipe.db. The getter returns that combined path, not the folder.
            set => this.fileName = Path.Combine(value, "Recipe.db");
        }

        /// <summary>
        /// Gets open sqlite database connection.
        /// </summary>
        private IDbConnection RecipeConnection => this.connector.GetConnection(this.FileName);

        /// <summary>
        /// Gets an instance of <see cref="IServiceFileHelper"/>.
        /// </summary>
        private IServiceFileHelper ServiceFileHelper => DomainServiceLocator.Default.Resolve<IServiceFileHelper>();

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <param name="path_">Recipe db path.</param>
        public void Create(string path_)
        {
            // A null or empty path leaves FileName untouched, so it keeps the value from an
            // earlier Create or Load, or stays null if neither has run.
            if (string.IsNullOrEmpty(path_))
            {
                return;
            }

            // After this, the existence check and every RecipeConnection access read the combined
            // path.
            this.FileName = path_;
        }

        /// <summary>
        /// Load the Recipe collection signal containing Recipe Families, Groups,
        /// Recipes and Ingredients from a SQLite Database.
        /// </summary>
        /// <param name="path_">Simulation file path.</param>
        /// <returns>Loaded Recipe collection instance.</returns>
        public IEnumerable<IRecipeFamily> Load(string path_)
        {
            // Create sets FileName, which both the existence check below and every
            // RecipeConnection access inside LoadCore depend on.
            this.Create(path_);

            RecipeFamilyObservableCollection recipeFamilyList = new RecipeFamilyObservableCollection();

            // Loading only runs against a file that already exists. A missing file yields an empty
            // collection, and no database is created by Load.
            if (this.ServiceFileHelper.IsFileExist(this.FileName))
            {
                return this.LoadCore();
            }
            else
            {
                return recipeFamilyList;
            }
        }

        /// <summary>
        /// Called on build.
        /// </summary>
        /// <param name="simulationPath">Simulation Path.</param>
        /// <param name="recipeFamilies">Recipe families.</param>
        public void OnBuild(string simulationPath, IEnumerable<IRecipeFamily> recipeFamilies)
        {
            // The path goes to the connector exactly as given and bypasses the FileName property,
            // so Recipe.db is not appended here.
            var recipeConnection = this.connector.GetConnection(simulationPath);
            // A null connection skips the whole build, and nothing is written.
            if (recipeConnection != null)
            {
                // All writes and drops below share one transaction, which is completed only by the
                // TransactionComplete call at the end.
                using (DbExecutor exec = new DbExecutor(recipeConnection, IsolationLevel.ReadCommitted))
                {
                    foreach (IRecipeFamily family in recipeFamilies)
                    {
                        // Families without a group collection are skipped. Groups with no recipes
                        // or no ingredients write nothing inside InsertRecipeValuesForRT.
                        if (family.Groups != null)
                        {
                            foreach (IRecipeGroup group in family.Groups)
                            {
                                InsertRecipeValuesForRT(exec, group);
                            }
                        }
                    }

                    // Remove BT tables for OnBuild batch run.
                    exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_Table_Ingredient");
                    // After these drops the built file holds the core tables and the per-recipe
                    // value tables only. Descriptions, overwriteInputRange flags and the rows of
                    // BT_SPECIFIC_Table_RecipeValues are no longer present in it.
                    exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_Table_RecipeFamily");
                    exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_Table_RecipeGroup");
                    exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_Table_Recipe");
                    exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_Table_RecipeValues");

                    // If any statement above throws, this line is never reached and the
                    // transaction is left uncompleted.
                    exec.TransactionComplete();
                }
            }
        }

        /// <summary>
        ///  Runs vacuum in recipe db.
        /// </summary>
        public void RunVacuum()
        {
            // Uses the connection for FileName, so Create or Load must have set the path before
            // this is called.
            DomainLayerUtilities.RunVacuum(this.RecipeConnection);
        }

        /// <summary>
        /// Store the Recipe collection signal to a SQLite Database.
        /// </summary>
        /// <param name="elements">Collection of recipe family signal.</param>
        /// <param name="recipeControl">Recipe control to save few parameters.</param>
        /// <param name="variableService">Refrence of VariableService.</param>
        public void Save(IEnumerable<IRecipeFamily> elements, IRecipeControl recipeControl, IVariableService variableService)
        {
            // Every step of Save runs in this single transaction, so the file's recipe data is
            // replaced as a whole.
            using (DbExecutor exec = new DbExecutor(this.RecipeConnection, IsolationLevel.ReadCommitted))
            {
                // The tables are created before DeleteFromTables runs so that every DELETE
                // statement finds its table, even in a new file.
                CreateRecipeFamilyTable(exec);

                CreateRecipeGroupTable(exec);

                CreateRecipeTable(exec);

                CreateIngredientTable(exec);

                // Every row in all eight tables is deleted and then rewritten from elements, so
                // anything not in elements disappears from the file. An empty elements leaves all
                // the tables empty.
                DeleteFromTables(exec);

                foreach (var item in elements)
                {
                    // Each family writes its own rows and then, through InsertRecipeGroup, those
                    // of its groups, recipes, ingredients and values.
                    Insert(exec, item, recipeControl, variableService);
                }

                // Marks the transaction complete. An exception in any earlier step skips this
                // call.
                exec.TransactionComplete();
            }
        }

        /// <summary>
        /// Stub method, do not use.
        /// </summary>
        /// <param name="elements">None.</param>
        public void Save(IEnumerable<IRecipeFamily> elements)
        {
        }

        /// <summary>
        /// Creates Ingredient table if not exist in DB file.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        private static void CreateIngredientTable(DbExecutor exec)
        {
            var name = "ingredient";

            // ingredient_order must be unique within a group, which InsertIngredient meets by
            // numbering from 1. The variable column holds a variable id, with 0 meaning no
            // matching variable was found.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {name}(" +
                "ingredient_name  TEXT    NOT NULL," +
                "group_id         INTEGER NOT NULL," +
                "family_id        INTEGER NOT NULL," +
                "ingredient_order INTEGER NOT NULL," +
                "label            TEXT," +
                "variable         INTEGER    NOT NULL," +
                "editable         INTEGER DEFAULT ( 0 )," +
                "min              TEXT," +
                "max              TEXT," +
                "PRIMARY KEY ( ingredient_name, group_id, family_id )," +
                "UNIQUE ( ingredient_name, group_id, family_id)," +
                "UNIQUE ( ingredient_order, group_id, family_id)," +
                "FOREIGN KEY ( family_id, group_id ) REFERENCES recipe_group ( family_id, group_id )" +
                ");");

            var ingredientTableName = "BT_SPECIFIC_Table_Ingredient";

            // DROP table added for backward compatibility.
            exec.ExecuteNonQuery("DROP TABLE IF EXISTS BT_SPECIFIC_Table_Ingredient");

            // Because the companion table is dropped and recreated on every save, it always has
            // the current columns, including overwriteInputRange, whatever layout an older file
            // had. Its rows are refilled by InsertIngredient.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {ingredientTableName}(" +
                "ingredient_name  TEXT    NOT NULL," +
                "group_id         INTEGER NOT NULL," +
                "family_id        INTEGER NOT NULL," +
                "description              TEXT," +
                "overwriteInputRange BOOL," +
                "PRIMARY KEY ( ingredient_name, group_id, family_id )," +
                "UNIQUE ( ingredient_name, group_id, family_id)," +
                "FOREIGN KEY ( family_id, group_id ) REFERENCES recipe_group ( family_id, group_id )" +
                ");");
        }

        /// <summary>
        /// Creates Recipe Family if not exist in DB file.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        private static void CreateRecipeFamilyTable(DbExecutor exec)
        {
            var name = "recipe_family";

            // family_id is the integer primary key and family_name must be unique, so two families
            // with the same name in one save make the second insert fail.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS { name }(" +
                "family_id          INTEGER PRIMARY KEY NOT NULL," +
                "family_name        TEXT UNIQUE," +
                "label              TEXT," +
                "access_right       TEXT" +
                "); ");

            var recipeFamilyTableName = "BT_SPECIFIC_Table_RecipeFamily";

            // The companion table has at most one row per family, written only when that family
            // has a description.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {recipeFamilyTableName}(" +
                "family_id          INTEGER PRIMARY KEY NOT NULL," +
                "description        TEXT" +
                ");");
        }

        /// <summary>
        /// Creates Recipe Group if not exist in DB file.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        private static void CreateRecipeGroupTable(DbExecutor exec)
        {
            var name = "recipe_group";

            // Groups are keyed by group_id together with family_id, so the same group id may
            // appear in different families. A group name must be unique within its family.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {name}(" +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL REFERENCES recipe_family," +
                "group_name   TEXT," +
                "label        TEXT," +
                "access_right TEXT," +
                "PRIMARY KEY(group_id, family_id)," +
                "UNIQUE(group_name, family_id)" +
                ");");

            var groupTableName = "BT_SPECIFIC_Table_RecipeGroup";

            // Holds a group's description, keyed the same way as recipe_group.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {groupTableName}(" +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL REFERENCES recipe_family," +
                "description  TEXT," +
                "PRIMARY KEY(group_id, family_id)" +
                ");");
        }

        /// <summary>
        /// Creates Recipe if not exist in DB file.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        private static void CreateRecipeTable(DbExecutor exec)
        {
            var name = "recipe";

            // Recipe ids and recipe names are each unique only within their own group and family.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {name}(" +
                "recipe_id    INTEGER NOT NULL," +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL," +
                "recipe_name  TEXT," +
                "label        TEXT," +
                "access_right TEXT," +
                "PRIMARY KEY(recipe_id, group_id, family_id)," +
                "UNIQUE(recipe_name, group_id, family_id)," +
                "FOREIGN KEY(family_id, group_id) REFERENCES recipe_group(family_id, group_id)" +
                ");");

            // Adding BT Specific Recipe table
            var tableName = "BT_SPECIFIC_Table_Recipe";

            // Holds recipe descriptions, keyed like the recipe table.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {tableName}(" +
                "recipe_id    INTEGER NOT NULL," +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL," +
                "description  TEXT," +
                "PRIMARY KEY(recipe_id, group_id, family_id)" +
                "FOREIGN KEY(family_id, group_id) REFERENCES recipe_group(family_id, group_id)" +
                ");");

            // Adding BT Specific Recipe Values table
            var rValueTableName = "BT_SPECIFIC_Table_RecipeValues";

            // Holds one text value per recipe and ingredient name for the whole file.
            // InsertRecipeValuesForBT fills it, and LoadRecipeValuesTable reads it back.
            exec.ExecuteNonQuery(
                $"CREATE TABLE IF NOT EXISTS {rValueTableName}(" +
                "family_id       INTEGER NOT NULL," +
                "group_id        INTEGER NOT NULL," +
                "recipe_id       INTEGER NOT NULL," +
                "ingredient_name TEXT NOT NULL," +
                "value           TEXT NOT NULL," +
                "PRIMARY KEY(recipe_id, group_id, family_id, ingredient_name)" +
                ");");
        }

        /// <summary>
        /// Delete data from recipe tables.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        private static void DeleteFromTables(DbExecutor exec)
        {
            // Only rows are removed here. The table definitions stay, so columns added by the
            // migration in LoadIngredient remain in place.
            var familyName = "recipe_family";

            exec.ExecuteNonQuery($"DELETE FROM { familyName }");

            var recipeFamilyTableName = "BT_SPECIFIC_Table_RecipeFamily";

            exec.ExecuteNonQuery($"DELETE FROM { recipeFamilyTableName }");

            var groupName = "recipe_group";

            exec.ExecuteNonQuery($"DELETE FROM { groupName }");

            var btRecipeGrouptableName = "BT_SPECIFIC_Table_RecipeGroup";

            exec.ExecuteNonQuery($"DELETE FROM { btRecipeGrouptableName }");

            // Delete Recipe
            var name = "recipe";

            exec.ExecuteNonQuery($"DELETE FROM { name }");

            // Delete BT Specific Recipe
            var btName = "BT_SPECIFIC_Table_Recipe";

            exec.ExecuteNonQuery($"DELETE FROM { btName }");

            // Delete BT Specific Recipe Value
            var btRecipeValueName = "BT_SPECIFIC_Table_RecipeValues";

            exec.ExecuteNonQuery($"DELETE FROM { btRecipeValueName }");

            // Delete Ingredient
            var ingredientName = "ingredient";

            exec.ExecuteNonQuery($"DELETE FROM { ingredientName }");

            var ingredientBTName = "BT_SPECIFIC_Table_Ingredient";

            exec.ExecuteNonQuery($"DELETE FROM { ingredientBTName }");
        }

        /// <summary>
        /// Insert recipe family, group, ingredient, recipe in respective tables.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        /// <param name="recipeFamily">IRecipeFamily instance.</param>
        /// <param name="recipeControl">IRecipeControl instance.</param>
        /// <param name="service">IVariableService instance.</param>
        private static void Insert(DbExecutor exec, IRecipeFamily recipeFamily, IRecipeControl recipeControl, IVariableService service)
        {
            var familyName = "recipe_family";

            // The family row goes in before its groups and their recipes and ingredients,
            // following the order in which the tables reference each other. access_right is always
            // written as an empty string, here and for groups and recipes.
            exec.Insert(familyName, new
            {
                family_id = recipeFamily.ID,
                family_name = recipeFamily.Name,
                label = recipeFamily.Label,
                access_right = string.Empty
            });

            // Families without a description get no companion row. On load the LEFT JOIN then
            // yields NULL for the description.
            if (!string.IsNullOrEmpty(recipeFamily.Description))
            {
                var recipeFamilyTableName = "BT_SPECIFIC_Table_RecipeFamily";

                exec.Insert(recipeFamilyTableName, new
                {
                    family_id = recipeFamily.ID,
                    description = recipeFamily.Description
                });
            }

            // When Groups is null, only the family row and its optional description are written.
            if (recipeFamily.Groups != null)
            {
                foreach (IRecipeGroup group in recipeFamily.Groups)
                {
                    // The family's own ID is passed down because the group row is keyed by it.
                    // Recipes and ingredients below use group.FamilyID instead.
                    InsertRecipeGroup(exec, group, recipeFamily.ID, service);
                }
            }
        }

        /// <summary>
        /// Insert Recipe family, Recipe group, recipes, ingredient and its related data
        /// in respective tables.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        /// <param name="group">IRecipeGroup instance.</param>
        /// <param name="service">IVariableService instance to find and insert variable values based on translated ingredient(output).</param>
        private static void InsertIngredient(DbExecutor exec, IRecipeGroup group, IVariableService service)
        {
            // order counts from 1 in enumeration order, so the group's first ingredient gets 1 and
            // the second gets 2. This keeps the UNIQUE(ingredient_order, group_id, family_id)
            // constraint.
            var order = 1;
            foreach (var ingredient in group.Ingredients)
            {
                // The ingredient's value, trimmed by CommonHelper.TrimValueSuffix, is looked up as
                // a variable name. A null value or a name with no match stores 0 in the variable
                // column.
                IVariable variable = ingredient.Value != null ? service.FindByName(CommonHelper.TrimValueSuffix(ingredient.Value)) : null;

                var ingredientTableName = "ingredient";

                // The property names of the anonymous object serve as column names. The projected
                // ingredient.Label becomes Label and Editable is capitalised; SQLite matches them
                // to label and editable because its column names are case-insensitive.
                exec.Insert(ingredientTableName, new
                {
                    ingredient_name = ingredient.Name,
                    group_id = group.ID,
                    family_id = group.FamilyID,
                    ingredient_order = order,
                    ingredient.Label,
                    variable = variable != null ? variable.Id : 0,
                    Editable = ingredient.InputMode,
                    min = ingredient.InputMin,
                    max = ingredient.InputMax
                });

                var ingredientBTName = "BT_SPECIFIC_Table_Ingredient";

                // Unlike the other companion tables, this one gets a row for every ingredient,
                // because the row also carries overwriteInputRange. Only the description column is
                // left out when it is empty, which leaves it NULL.
                if (string.IsNullOrEmpty(ingredient.Description))
                {
                    exec.Insert(ingredientBTName, new
                    {
                        ingredient_name = ingredient.Name,
                        group_id = group.ID,
                        family_id = group.FamilyID,
                        overwriteInputRange = ingredient.OverwriteInputRange
                    });
                }
                else
                {
                    exec.Insert(ingredientBTName, new
                    {
                        ingredient_name = ingredient.Name,
                        group_id = group.ID,
                        family_id = group.FamilyID,
                        ingredient.Description,
                        overwriteInputRange = ingredient.OverwriteInputRange
                    });
                }

                // Advanced after both inserts, so each ingredient's order is one more than the
                // previous one.
                order++;
            }
        }

        /// <summary>
        /// Insert recipes in respective table.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        /// <param name="group">IRecipeGroup instance.</param>
        private static void InsertRecipe(DbExecutor exec, IRecipeGroup group)
        {
            // Each recipe row takes its group_id and family_id from the group, not from values
            // stored on the recipe.
            foreach (var recipe in group.Recipes)
            {
                var recipetableName = "recipe";

                exec.Insert(recipetableName, new
                {
                    recipe_id = recipe.ID,
                    group_id = group.ID,
                    family_id = group.FamilyID,
                    recipe_name = recipe.Name,
                    label = recipe.Label,
                    access_right = string.Empty
                });

                // Insert BT Specific Recipe data
                if (!string.IsNullOrEmpty(recipe.Description))
                {
                    // Only recipes with a description get a companion row.
                    var tableName = "BT_SPECIFIC_Table_Recipe";

                    exec.Insert(tableName, new
                    {
                        recipe_id = recipe.ID,
                        group_id = group.ID,
                        family_id = group.FamilyID,
                        description = recipe.Description
                    });
                }
            }
        }

        /// <summary>
        /// Insert Recipe group collection in respective tables.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        /// <param name="group">IRecipeGroup instance.</param>
        /// <param name="recipeFamilyID">Recipe family id.</param>
        /// <param name="service">IVariableService instance to find and insert variable values based on translated ingredient(output).</param>
        private static void InsertRecipeGroup(DbExecutor exec, IRecipeGroup group, int recipeFamilyID, IVariableService service)
        {
            var tableName = "recipe_group";

            // The group row is written before its recipes and ingredients, which reference it by
            // family_id and group_id.
            exec.Insert(tableName, new
            {
                family_id = recipeFamilyID,
                group_id = group.ID,
                group_name = group.Name,
                label = group.Label,
                access_right = string.Empty
            });

            // Groups without a description get no companion row.
            if (!string.IsNullOrEmpty(group.Description))
            {
                var recipeGroupTableName = "BT_SPECIFIC_Table_RecipeGroup";

                exec.Insert(recipeGroupTableName, new
                {
                    family_id = recipeFamilyID,
                    group_id = group.ID,
                    description = group.Description
                });
            }

            // Recipes, then ingredients, then values are written for this group. The values step
            // reads only the in-memory recipe values of each ingredient.
            InsertRecipe(exec, group);
            InsertIngredient(exec, group, service);
            InsertRecipeValuesForBT(exec, group);
        }

        /// <summary>
        /// Insert Recipe values for each ingredient in a recipe group with and storing decimal precision
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        /// <param name="group">Recipe group instance.</param>
        private static void InsertRecipeValuesForBT(DbExecutor exec, IRecipeGroup group)
        {
            // Nothing is written for a group with no recipes or no ingredients. Otherwise each
            // recipe value of each ingredient becomes one row, keyed by the ingredient's FamilyID
            // and GroupID and the ID of the recipe the value belongs to.
            if (group.Recipes.Count > 0 && group.Ingredients.Any())
            {
                foreach (var ingredient in group.Ingredients)
                {
                    foreach (var recipeValue in ingredient.RecipeValues)
                    {
                        var tableName = "BT_SPECIFIC_Table_RecipeValues";

                        // A second value for the same recipe, group, family and ingredient name
                        // would break the primary key and make this insert fail.
                        exec.Insert(tableName, new
                        {
                            family_id = ingredient.FamilyID,
                            group_id = ingredient.GroupID,
                            recipe_id = recipeValue.Recipe.ID,
                            ingredient_name = ingredient.Name,
                            value = recipeValue.RecipeValueText
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Insert Recipe values for each ingredient in a recipe group.
        /// </summary>
        /// <param name="exec">DbExecutor instance.</param>
        /// <param name="group">Recipe group instance.</param>
        private static void InsertRecipeValuesForRT(DbExecutor exec, IRecipeGroup group)
        {
            // Uses the same gate as the BT values: a group needs at least one recipe and one
            // ingredient.
            if (group.Recipes.Count > 0 && group.Ingredients.Any())
            {
                foreach (var ingredient in group.Ingredients)
                {
                    foreach (var recipeValue in ingredient.RecipeValues)
                    {
                        // Creates one table per recipe. For example, family 3, group 2 and recipe
                        // 5 give recipe_value_3_2_5, and each ingredient that has a value for that
                        // recipe adds one row to it.
                        var tableName = $"recipe_value_{ingredient.FamilyID}_{ingredient.GroupID}_{recipeValue.Recipe.ID}";

                        // IF NOT EXISTS lets later ingredients of the same recipe reuse the table
                        // created for the first one. ingredient_name is the key, so a name already
                        // in that table makes the insert below fail.
                        exec.ExecuteNonQuery(
                            $"CREATE TABLE IF NOT EXISTS {tableName}(" +
                            $"ingredient_name TEXT NOT NULL,{Environment.NewLine}" +
                            $"value           TEXT NOT NULL,{Environment.NewLine}" +
                            $"PRIMARY KEY(ingredient_name)" +
                            $"); ");

                        exec.Insert(tableName, new
                        {
                            ingredient_name = ingredient.Name,
                            value = recipeValue.RecipeValueText
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Load the Recipe collection signal containing Recipe Families, Grops,
        /// Recipes and Ingredients from a SQLite Database.
        /// </summary>
        /// <returns>Return RecipeFamilyObservableCollection.</returns>
        private RecipeFamilyObservableCollection LoadCore()
        {
            // These steps must run in this order. Groups attach to loaded families, recipes and
            // ingredients attach to loaded groups, and values need both the recipe and the
            // ingredient in place. At each step, rows whose parent was not loaded are skipped.
            var recipeFamilyList = this.LoadRecipeFamily();

            this.LoadRecipeGroup(recipeFamilyList);

            this.LoadRecipe(recipeFamilyList);

            this.LoadIngredient(recipeFamilyList);

            this.LoadRecipeValuesTable(recipeFamilyList);

            return recipeFamilyList;
        }

        /// <summary>
        /// Load Ingredient Collection from a SQLite database and adds to
        /// the loaded Recipe collection.
        /// </summary>
        /// <param name="recipeFamilyList">Recipe family list instance.</param>
        private void LoadIngredient(RecipeFamilyObservableCollection recipeFamilyList)
        {
            // Each loader creates its tables if they are absent, so the SELECT still works on a
            // file written before a table existed.
            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS ingredient(" +
                "ingredient_name  TEXT    NOT NULL," +
                "group_id         INTEGER NOT NULL," +
                "family_id        INTEGER NOT NULL," +
                "ingredient_order INTEGER NOT NULL," +
                "label            TEXT," +
                "variable         INTEGER    NOT NULL," +
                "editable         INTEGER DEFAULT ( 0 )," +
                "min              TEXT," +
                "max              TEXT," +
                "PRIMARY KEY ( ingredient_name, group_id, family_id )," +
                "UNIQUE ( ingredient_name, group_id, family_id)," +
                "UNIQUE ( ingredient_order, group_id, family_id)," +
                "FOREIGN KEY ( family_id, group_id ) REFERENCES recipe_group ( family_id, group_id )" +
                ");");

            // Migration from Version 3.1_SP3_IF033 to Version 3.1_SP3_IF034
            // Adding BT specific ingredient properties here (overwriteInputRanges)
            var isTableExists = false;
            var isColumnExists = false;
            foreach (var rec in DbExecutor.ExecuteReader(RecipeConnection, "PRAGMA table_info(BT_SPECIFIC_Table_Ingredient);"))
            {
                isTableExists = true;
                if (rec["Name"].ToString() == "overwriteInputRange")
                {
                    isColumnExists = true;
                    break;
                }
            }

            // An existing companion table without the column has the column added. A missing table
            // is instead created, already with the column, by the next statement.
            if (isTableExists && !isColumnExists)
            {
                DbExecutor.ExecuteNonQuery(RecipeConnection, "ALTER TABLE BT_SPECIFIC_Table_Ingredient ADD COLUMN overwriteInputRange BOOL;");
            }

            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS BT_SPECIFIC_Table_Ingredient(" +
                "ingredient_name  TEXT    NOT NULL," +
                "group_id         INTEGER NOT NULL," +
                "family_id        INTEGER NOT NULL," +
                "description              TEXT," +
                "overwriteInputRange BOOL," +
                "PRIMARY KEY ( ingredient_name, group_id, family_id )," +
                "UNIQUE ( ingredient_name, group_id, family_id)," +
                "FOREIGN KEY ( family_id, group_id ) REFERENCES recipe_group ( family_id, group_id )" +
                ");");

            // Select is lazy, so the ToArray at the end is what runs the query and attaches the
            // ingredients. The returned array of families is discarded.
            DbExecutor.ExecuteReader(
                    RecipeConnection,
                    "SELECT ingredient.*, BT_SPECIFIC_Table_Ingredient.description, BT_SPECIFIC_Table_Ingredient.overwriteInputRange  from ingredient" +
                    @"
                    LEFT JOIN BT_SPECIFIC_Table_Ingredient ON
                    (ingredient.family_id = BT_SPECIFIC_Table_Ingredient.family_id AND ingredient.group_id = BT_SPECIFIC_Table_Ingredient.group_id AND ingredient.ingredient_name = BT_SPECIFIC_Table_Ingredient.ingredient_name)")
                .Select(record =>
                {
                    // Ids are read as text and converted with the invariant culture.
                    int familyID = Convert.ToInt32(record["family_id"].ToString(), CultureInfo.InvariantCulture);

                    int groupID = Convert.ToInt32(record["group_id"].ToString(), CultureInfo.InvariantCulture);

                    var family = recipeFamilyList.FindItemById(familyID);

                    // Rows whose family is not loaded, or whose family has no group collection,
                    // are skipped.
                    if (family?.Groups != null)
                    {
                        // The group must implement IRecipeGroupInternal to accept ingredients.
                        // Otherwise consumes is null, and the ingredient is created but never
                        // added.
                        var consumes = family.FindRecipeGroupById(groupID) as IRecipeGroupInternal;

                        var ingredient = this.factory.CreateIngredient(record);

                        ingredient.GroupID = groupID;

                        ingredient.FamilyID = familyID;

                        // When there is no companion row, the joined description is DBNull. Since
                        // DBNull is not null, ?. does not stop the call, and ToString returns an
                        // empty string rather than null.
                        ingredient.Description = record["description"]?.ToString();

                        // A NULL column likewise reads as an empty string, which fails to parse
                        // and leaves overwriteInputRange false. The result of the parse is not
                        // checked.
                        bool.TryParse(record["overwriteInputRange"].ToString(), out var overwriteInputRange);

                        // As Default True, to keep InputRangeMin and InputRangeMax not overwrite by variable values.
                        // This false value will also ensure that the Min and Max values in BT will be
                        // the same as the InputRangeMin & InputRangeMax parameters as it was shown in the inputView in CE.
                        // With CE v2.9.12 IF008.
                        if (!string.IsNullOrEmpty(ingredient.Value))
                        {
                            // Only ingredients that have a value take the stored flag. The others
                            // keep whatever CreateIngredient set.
                            ingredient.OverwriteInputRange = overwriteInputRange;
                        }

                        if (consumes != null)
                        {
                            consumes.AddIngredient(ingredient);
                        }
                    }

                    return family;
                }).ToArray();
        }

        /// <summary>
        /// Load Recipe Collection from a SQLite database and adds to
        /// the loaded Recipe family collection.
        /// </summary>
        /// <param name="recipeFamilyList">Recipe family list instance.</param>
        private void LoadRecipe(RecipeFamilyObservableCollection recipeFamilyList)
        {
            // Created here as well as in Save, so a file that lacks the table still loads with no
            // recipes.
            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS recipe(" +
                "recipe_id    INTEGER NOT NULL," +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL," +
                "recipe_name  TEXT," +
                "label        TEXT," +
                "access_right TEXT," +
                "PRIMARY KEY(recipe_id, group_id, family_id)," +
                "UNIQUE(recipe_name, group_id, family_id)," +
                "FOREIGN KEY(family_id, group_id) REFERENCES recipe_group(family_id, group_id)" +
                ");");

            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS BT_SPECIFIC_Table_Recipe(" +
                "recipe_id    INTEGER NOT NULL," +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL," +
                "description  TEXT," +
                "PRIMARY KEY(recipe_id, group_id, family_id)" +
                "FOREIGN KEY(family_id, group_id) REFERENCES recipe_group(family_id, group_id)" +
                ");");

            // Uses the same lazy Select: the ToArray forces the reads, and each row's recipe is
            // attached as a side effect.
            DbExecutor
                .ExecuteReader(
                    RecipeConnection,
                    @"
                SELECT recipe.*, BT_SPECIFIC_Table_Recipe.description from recipe
                LEFT JOIN BT_SPECIFIC_Table_Recipe ON
                (recipe.family_id = BT_SPECIFIC_Table_Recipe.family_id AND recipe.group_id = BT_SPECIFIC_Table_Recipe.group_id AND recipe.recipe_id = BT_SPECIFIC_Table_Recipe.recipe_id)
            ")
                .Select(record =>
                {
                    int familyID = Convert.ToInt32(record["family_id"].ToString(), CultureInfo.InvariantCulture);

                    int groupID = Convert.ToInt32(record["group_id"].ToString(), CultureInfo.InvariantCulture);

                    var family = recipeFamilyList.FindItemById(familyID);

                    if (family?.Groups != null)
                    {
                        // The group is looked up by id within the family. A recipe whose group is
                        // not found is created but dropped.
                        var group = family.FindRecipeGroupById(groupID);

                        // The recipe ID is parsed here and passed to the factory along with the
                        // whole record, from which the factory can read the remaining fields.
                        IRecipe recipe = this.factory.CreateRecipe(Convert.ToInt32(record["recipe_id"].ToString(), CultureInfo.InvariantCulture), record);
                        recipe.GroupID = groupID;
                        recipe.FamilyID = familyID;
                        // A recipe without a companion row gets an empty description, because
                        // DBNull's ToString returns an empty string.
                        recipe.Description = record["description"]?.ToString();
                        if (group != null)
                        {
                            group.Recipes.Add(recipe);
                        }
                    }

                    return family;
                }).ToArray();
        }

        /// <summary>
        /// Load Recipe family collection from a SQLite Database.
        /// </summary>
        /// <returns>Loaded Recipe family collection.</returns>
        private RecipeFamilyObservableCollection LoadRecipeFamily()
        {
            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS recipe_family(" +
                "family_id          INTEGER PRIMARY KEY NOT NULL," +
                "family_name        TEXT UNIQUE," +
                "label              TEXT," +
                "access_right       TEXT" +
                ");");

            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS BT_SPECIFIC_Table_RecipeFamily(" +
                "family_id          INTEGER PRIMARY KEY NOT NULL," +
                "description        TEXT" +
                ");");

            // Each family row becomes an object through the factory, with its description taken
            // from the joined companion row.
            var items = DbExecutor.ExecuteReader(
                    RecipeConnection,
                    "SELECT recipe_family.*,BT_SPECIFIC_Table_RecipeFamily.description from recipe_family" +
                    @"
                    LEFT JOIN BT_SPECIFIC_Table_RecipeFamily ON BT_SPECIFIC_Table_RecipeFamily.family_id = recipe_family.family_id")
                .Select(record =>
                {
                    IRecipeFamily family = this.factory.CreateRecipeFamily(Convert.ToInt32(record["family_id"].ToString(), CultureInfo.InvariantCulture), record);

                    family.Description = record["description"]?.ToString();

                    return family;
                }).ToArray();

            RecipeFamilyObservableCollection recipeFamilyList = new RecipeFamilyObservableCollection();

            // Only families that implement IRecipeFamilyInternal are kept. Any others are left
            // out, together with every group, recipe and ingredient that would have attached to
            // them.
            foreach (IRecipeFamily item in items.Where(i => i is IRecipeFamilyInternal))
            {
                recipeFamilyList.Add(item as IRecipeFamilyInternal);
            }

            return recipeFamilyList;
        }

        /// <summary>
        /// Load Recipe group collection from a SQLite database and adds to
        /// the loaded Recipe family collection.
        /// </summary>
        /// <param name="recipeFamilyList">Recipe family list instance.</param>
        private void LoadRecipeGroup(RecipeFamilyObservableCollection recipeFamilyList)
        {
            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS recipe_group(" +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL REFERENCES recipe_family," +
                "group_name   TEXT," +
                "label        TEXT," +
                "access_right TEXT," +
                "PRIMARY KEY(group_id, family_id)," +
                "UNIQUE(group_name, family_id)" +
                ");");

            DbExecutor.ExecuteNonQuery(
                RecipeConnection,
                "CREATE TABLE IF NOT EXISTS BT_SPECIFIC_Table_RecipeGroup(" +
                "group_id     INTEGER NOT NULL," +
                "family_id    INTEGER NOT NULL REFERENCES recipe_family," +
                "description  TEXT," +
                "PRIMARY KEY(group_id, family_id)" +
                ");");

            DbExecutor.ExecuteReader(
                    RecipeConnection,
                    "SELECT recipe_group.*,BT_SPECIFIC_Table_RecipeGroup.description from recipe_group" +
                    @"
                        LEFT JOIN BT_SPECIFIC_Table_RecipeGroup ON (recipe_group.family_id = BT_SPECIFIC_Table_RecipeGroup.family_id AND recipe_group.group_id = BT_SPECIFIC_Table_RecipeGroup.group_id )")
                .Select(record =>
                {
                    int familyID = Convert.ToInt32(record["family_id"].ToString(), CultureInfo.InvariantCulture);
                    // Groups whose family id matches no loaded family are skipped.
                    var family = recipeFamilyList.FindItemById(familyID);

                    if (family?.Groups != null)
                    {
                        // The group's id is parsed from the row and passed to the factory with the
                        // record. Its FamilyID is set from the same row.
                        IRecipeGroup group = this.factory.CreateRecipeGroup(Convert.ToInt32(record["group_id"].ToString(), CultureInfo.InvariantCulture), record);
                        group.FamilyID = familyID;
                        group.Description = record["description"]?.ToString();
                        // Adding the group here lets LoadRecipe, LoadIngredient and
                        // LoadRecipeValuesTable find it through FindRecipeGroupById.
                        family.AddRecipeGroup(group);
                    }

                    return family;
                }).ToArray();
        }

        /// <summary>
        /// Load Recipe collection from a SQLite database and adds to
        /// the loaded Recipe family collection.
        /// </summary>
        /// <param name="recipeFamilyList">Recipe family list instance.</param>
        private void LoadRecipeValuesTable(RecipeFamilyObservableCollection recipeFamilyList)
        {
            // One command creates the values table if it is absent and then selects all its rows,
            // so an older file without the table gives the SELECT something to read.
            var items = DbExecutor.ExecuteReader(
                    RecipeConnection,
                    "CREATE TABLE IF NOT EXISTS BT_SPECIFIC_Table_RecipeValues(" +
                    "family_id       INTEGER NOT NULL," +
                    "group_id        INTEGER NOT NULL," +
                    "recipe_id       INTEGER NOT NULL," +
                    "ingredient_name TEXT NOT NULL," +
                    "value           TEXT NOT NULL," +
                    "PRIMARY KEY(recipe_id, group_id, family_id, ingredient_name)" +
                    ");" +

                    "SELECT * from BT_SPECIFIC_Table_RecipeValues")
                .Select(record =>
                {
                    // All three ids are converted with the invariant culture, matching the other
                    // loaders.
                    var familyID = Convert.ToInt32(record["family_id"].ToString(), CultureInfo.InvariantCulture);
                    var groupID = Convert.ToInt32(record["group_id"].ToString(), CultureInfo.InvariantCulture);
                    var recipeID = Convert.ToInt32(record["recipe_id"].ToString(), CultureInfo.InvariantCulture);
                    var ingredientName = record["ingredient_name"].ToString();
                    var value = record["value"].ToString();
                    var family = recipeFamilyList.FindItemById(familyID);

                    if (family?.Groups != null)
                    {
                        // A value is attached only when the group exists as IRecipeGroupInternal
                        // with both its Recipes and Ingredients collections present.
                        if (family.FindRecipeGroupById(groupID) is IRecipeGroupInternal group && group?.Recipes != null && group.Ingredients != null)
                        {
                            // The recipe is matched by ID within the group and the ingredient by
                            // name. If either one is missing, or the ingredient has no
                            // RecipeValues collection, the row is dropped.
                            var recipe = group.Recipes.FirstOrDefault(x => x.ID.Equals(recipeID));
                            var ingredient = group.FindIngredientsByName(ingredientName);

                            if (recipe != null)
                            {
                                if (ingredient?.RecipeValues != null)
                                {
                                    // The value text is paired with the recipe object already
                                    // loaded into group.Recipes, not with a new recipe instance.
                                    RecipeValue rValue = new RecipeValue(recipe, value);
                                    ingredient.AddRecipeValue(rValue);
                                }
                            }
                        }
                    }

                    return family;
                }).ToArray();
        }
    }
}
