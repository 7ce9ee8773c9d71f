/*
 * Extends the column selector dialog for the ingredient editor, where each recipe shown as a data
 * column has a RecipeValueDataGridColumn keyed by recipe id as its Id. On setup it appends, as
 * hidden columns, each recipe header that no visible or hidden column already covers, numbering
 * them after the highest display index in use. On OK it first removes hidden recipe columns from
 * the editor's SelectedRecipes and from the hidden list. It then adds visible recipe columns not
 * yet selected, and the base dialog completes last.
 */
using Bellero.Core.Controls;
using Bellero.Modules.RecipeManagement.Views;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    internal class IngredientColumnSelectorDialogViewModel : ColumnSelectorDialogViewModel
    {
        private readonly IngredientEditorViewModel _viewModel;

        public IngredientColumnSelectorDialogViewModel(IngredientEditorViewModel ingredientEditorViewModel) => _viewModel = ingredientEditorViewModel ?? throw new ArgumentNullException(nameof(ingredientEditorViewModel));
        
        public override Visibility PerformanceMessageVisibility => Visibility.Visible;


        public override void InitializeAdditionalColumns()
        {
            var headers = _viewModel.GetAllDataHeaders();

            // With no headers there is nothing to append.
            if (headers.Count < 1)
            {
                return;
            }

            var existingDataColumns = new HashSet<Guid>();
            // Both calls fill the same set, so a recipe already present in either list is skipped
            // below.
            var lastVisibleColumnIndex = GetExistingDataColumns(VisibleColumns, existingDataColumns);
            var lastHiddenColumnIndex = GetExistingDataColumns(HiddenColumns, existingDataColumns);

            // Example: highest visible index 4 and highest hidden index 7 give 8; when both lists
            // are empty each call returns -1, so numbering starts at 0.
            var displayIndex = (lastVisibleColumnIndex > lastHiddenColumnIndex ? lastVisibleColumnIndex : lastHiddenColumnIndex) + 1;

            foreach (var header in headers.Where(header => !existingDataColumns.Contains(header.UniqueId)))
            {
                // displayIndex grows by one per appended column, so new columns get consecutive
                // indices.
                HiddenColumns.Add(CreateRecipeColumnInfo(header, false, displayIndex++));
            }
        }

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            RemoveHiddenColumnsFromEditor();
            AddVisibleColumnsInEditor();
            
            return base.ExecuteOkAsync(obj);
        }

        private void AddVisibleColumnsInEditor()
        {
            // The id set keeps an already selected recipe from being added twice; ToDictionary
            // throws if two headers share a UniqueId.
            var existingDataColumnIds = _viewModel.SelectedRecipes.Select(x => x.UniqueId).ToHashSet();
            var allRecipeColumns = _viewModel.GetAllDataHeaders().ToDictionary(x => x.UniqueId);

            foreach (var visibleColumnInfo in VisibleColumns)
            {
                // A column is added only when it is a recipe column, is not yet selected and still
                // has a matching header in the editor.
                if (visibleColumnInfo.Id is RecipeValueDataGridColumn recipeVisibleColumn
                    && !existingDataColumnIds.Contains(recipeVisibleColumn.RecipeId)
                    && allRecipeColumns.TryGetValue(recipeVisibleColumn.RecipeId, out var recipeColumnHeader))
                {
                    _viewModel.SelectedRecipes.Add(recipeColumnHeader);
                }
            }
        }

        private void RemoveHiddenColumnsFromEditor()
        {
            foreach (var hiddenColumnInfo in HiddenColumns.ToList()) // Converted into list to avoid concurrent modification of HiddenColumns insided the loop
            {
                if (hiddenColumnInfo.Id is RecipeValueDataGridColumn recipeHiddenColumn)
                {
                    // Finds the first selected recipe with the same id; a negative result means
                    // none matched.
                    var matchedElementIndex = _viewModel.SelectedRecipes.IndexOf((NameIdPair x) => x.UniqueId == recipeHiddenColumn.RecipeId);

                    if (matchedElementIndex >= 0) 
                    {
                        _viewModel.SelectedRecipes.RemoveAt(matchedElementIndex);
                    }

                    // Each recipe column leaves the hidden list once handled, so only non-recipe
                    // hidden columns stay there.
                    HiddenColumns.Remove(hiddenColumnInfo);
                }
            }
        }

        /// <summary>
        /// Returns the largest DisplayIndex seen, or -1 for an empty sequence, and adds each recipe
        /// column's id to the shared set.
        /// </summary>
        private static int GetExistingDataColumns(IEnumerable<ColumnInfo> columnsInfo, ISet<Guid> existingDataColumns)
        {
            var lastColumnIndex = -1;
            foreach (var columnInfo in columnsInfo)
            {
                if (lastColumnIndex < columnInfo.DisplayIndex)
                {
                    lastColumnIndex = columnInfo.DisplayIndex;
                }

                if (columnInfo.Id is RecipeValueDataGridColumn existingDataColumn)
                {
                    existingDataColumns.Add(existingDataColumn.RecipeId);
                }
            }

            return lastColumnIndex;
        }

        /// <summary>
        /// The column's Id is a new RecipeValueDataGridColumn that carries the recipe id and uses
        /// the name as header; the other methods match columns on that id.
        /// </summary>
        public ColumnInfo CreateRecipeColumnInfo(NameIdPair recipe, bool isVisible, int displayIndex, bool showAlways = false) => new IngredientColumnInfo(recipe, isVisible, displayIndex, showAlways);

        public class IngredientColumnInfo : ColumnInfo
        {
            public IngredientColumnInfo(NameIdPair recipe, bool isVisible, int displayIndex, bool showAlways = false)
                : base(recipe.Name, isVisible, displayIndex, new RecipeValueDataGridColumn(recipe.UniqueId) { Header = recipe.Name }, showAlways) => RecipeId = recipe.UniqueId;

            public Guid? RecipeId { get; set; }
        }
    }
}
