/*
 * A DataGrid column that shows one recipe's value for each ingredient row. The constructor turns
 * the recipe id into an indexer path that serves as both the sort path and the value binding path.
 * GenerateElement builds a RecipeValueEditorControl bound through that path: one-way for display
 * cells and two-way for editing cells, with the update timing chosen by the ingredient's variable
 * type.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.RecipeManagement.ViewModels;


namespace Bellero.Modules.RecipeManagement.Views
{
    /// <summary>
    /// Recipe value column
    /// </summary>
    public class RecipeValueDataGridColumn : DataGridBoundColumn
    {
        private const double RecipeValueColumnMinWidth = 25.0;

        private static readonly DataGridLength DefaultRecipeValueColumnWidth = 125;

        /// <summary>
        /// Initializes static members of the <see cref="RecipeValueDataGridColumn"/> class.
        /// </summary>
        static RecipeValueDataGridColumn()
        {
            // Type-wide defaults for this column: minimum width 25, width 125 and sorting off.
            // Values set explicitly on an instance still take precedence.
            MinWidthProperty.OverrideMetadata(typeof(RecipeValueDataGridColumn), new FrameworkPropertyMetadata(RecipeValueColumnMinWidth));
            WidthProperty.OverrideMetadata(typeof(RecipeValueDataGridColumn), new FrameworkPropertyMetadata(DefaultRecipeValueColumnWidth));
            CanUserSortProperty.OverrideMetadata(typeof(RecipeValueDataGridColumn), new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeValueDataGridColumn"/> class.
        /// </summary>
        /// <param name="recipeId">recipe id</param>
        public RecipeValueDataGridColumn(Guid recipeId)
        {
            this.RecipeId = recipeId;
            // Guid.ToString gives lower-case hex, which is upper-cased here, so the path reads
            // Item[ABCDEF01-...] in any culture.
            this.SortMemberPath = FormattableString.Invariant($"Item[{recipeId.ToString().ToUpperInvariant()}]");
        }

        /// <summary>
        /// Gets recipe id
        /// </summary>
        public Guid RecipeId { get; }

        /// <inheritdoc />
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            return this.GenerateElement(dataItem, edit: false);
        }

        private FrameworkElement GenerateElement(object dataItem, bool edit)
        {
            // Rows that are not IngredientItem, or whose variable type is Invalid, get no element,
            // so the cell stays empty.
            if (dataItem is not IngredientItem item
                || item.VariableType == Domain.Core.Common.VariableTypes.Invalid)
            {
                return null;
            }

            var editor = new RecipeValueEditorControl()
            {
                IsEditMode = edit,
            };

            var bindMode = edit ? BindingMode.TwoWay : BindingMode.OneWay;
            // Text and Quantity write back only when focus leaves the editor; every other type
            // writes on each change.
            var updateSourceTrigger = item.VariableType switch
            {
                Domain.Core.Common.VariableTypes.Text => UpdateSourceTrigger.LostFocus,
                Domain.Core.Common.VariableTypes.Quantity => UpdateSourceTrigger.LostFocus,
                _ => UpdateSourceTrigger.PropertyChanged
            };

            // Per-change updates wait PropertyEditorItem.BindingDelay milliseconds after the last
            // change before reaching the source; focus-based updates need no delay.
            var updateDelay = updateSourceTrigger == UpdateSourceTrigger.PropertyChanged ? PropertyEditorItem.BindingDelay : 0;
            editor.SetBinding(RecipeValueEditorControl.ValueProperty, new Binding(this.SortMemberPath) { Mode = bindMode, UpdateSourceTrigger = updateSourceTrigger, Delay = updateDelay });
            editor.SetBinding(RecipeValueEditorControl.VariableTypeProperty, new Binding("VariableType") { Mode = BindingMode.OneWay });
            return editor;
        }

        /// <inheritdoc />
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return this.GenerateElement(dataItem, edit: true);
        }
    }
}
