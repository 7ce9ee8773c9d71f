/*
 * Attached to a grid view, this behavior keeps one RecipeValueDataGridColumn per entry of the
 * bound Recipes list, headed by the entry's name and keyed by its UniqueId. Whenever the list
 * instance changes, or on attach, it drops every recipe column and rebuilds them in list order. If
 * the list raises collection change notifications, it then follows adds and removals
 * incrementally. Other columns of the grid are never touched.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Bellero.Core.Controls;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Domain.Core.Common;
using Microsoft.Xaml.Behaviors;

namespace Bellero.Modules.RecipeManagement.Views
{
    public class RecipeValueDynamicColumnBehavior : Behavior<BaseGridView>
    {
        public static readonly DependencyProperty RecipesProperty = DependencyProperty.Register(nameof(Recipes), typeof(IList<NameIdPair>), typeof(RecipeValueDynamicColumnBehavior), new PropertyMetadata(OnRecipesChanged));

        public IList<NameIdPair> Recipes
        {
            get => (IList<NameIdPair>)GetValue(RecipesProperty);
            set => SetValue(RecipesProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Recipes set before attaching found no grid, because InitializeRecipes returns early
            // without AssociatedObject, so the columns are built here.
            InitializeRecipes(null, Recipes);
        }

        private static void OnRecipesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RecipeValueDynamicColumnBehavior)?.InitializeRecipes(e.OldValue as IList<NameIdPair>, e.NewValue as IList<NameIdPair>);
        }

        private void InitializeRecipes(IList<NameIdPair> oldRecipes, IList<NameIdPair> newRecipes)
        {
            // The old list is unsubscribed even while detached, so a replaced list stops driving
            // this behavior.
            if (oldRecipes is INotifyCollectionChanged oldValueNotify)
            {
                oldValueNotify.CollectionChanged -= OnRecipesCollectionChanged;
            }
            InitializeRecipes(newRecipes);
        }
        private void InitializeRecipes(IList<NameIdPair> newRecipes)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            var dataGrid = AssociatedObject.DataGrid;
            //remove previous recipes columns
            dataGrid.Columns.RemoveAll(x => x is RecipeValueDataGridColumn);
            if (newRecipes == null)
            {
                return;
            }
            foreach (var recipe in newRecipes)
            {
                var dataTemplateColumn = GetDataColumn(recipe);
                dataGrid.Columns.Add(dataTemplateColumn);
            }

            if (!(newRecipes is INotifyCollectionChanged newValueNotify))
            {
                return;
            }
            // Removing first keeps exactly one subscription when the same list is initialized
            // again.
            newValueNotify.CollectionChanged -= OnRecipesCollectionChanged;
            newValueNotify.CollectionChanged += OnRecipesCollectionChanged;
        }

        private static DataGridBoundColumn GetDataColumn(NameIdPair recipe)
        {
            var recipeDataGroupColumn = new RecipeValueDataGridColumn(recipe.UniqueId)
            {
                Header = recipe.Name
            };
            // Recipe value columns are excluded from the grid's filter control.
            FilterControl.SetAllowFilter(recipeDataGroupColumn, false);
            return recipeDataGroupColumn;
        }

        private void OnRecipesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }
            var dataGrid = AssociatedObject.DataGrid;
            //the entire list has been refreshed, just discard the existing recipe columns
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                dataGrid.Columns.RemoveAll(x => x is RecipeValueDataGridColumn);
                return;
            }
            
            // Non-NameIdPair items are skipped. A Replace removes the old recipe's column and
            // appends the new one, and a Move removes the column and appends it at the end of the
            // grid.
            var recipesRemoved = e.OldItems?.OfType<NameIdPair>();
            if (recipesRemoved != null)
            {
                RemoveOldColumns(recipesRemoved, dataGrid);
            }

            var recipesAdded = e.NewItems?.OfType<NameIdPair>();
            if (recipesAdded != null)
            {
                AddNewColumns(recipesAdded, dataGrid);
            }
        }

        private static void RemoveOldColumns(IEnumerable<NameIdPair> recipesRemoved, DataGrid dataGrid)
        {
            var recipeIdsRemoved = recipesRemoved.Select(x => x.UniqueId).ToHashSet();
            var columns = dataGrid.Columns;
            // The index only advances past kept columns, because RemoveAt shifts the next column
            // into slot i. With [A, R1, R2] and both R1 and R2 removed, i stays 1 for both
            // removals. Every column whose id is in the set goes, duplicates included.
            for (var i = 0; i < columns.Count;)
            {
                if (!(columns[i] is RecipeValueDataGridColumn))
                {
                    ++i;
                    continue;
                }
                if (!recipeIdsRemoved.Contains(((RecipeValueDataGridColumn)columns[i]).RecipeId))
                {
                    ++i;
                    continue;
                }
                
                columns.RemoveAt(i);
            }
        }

        private static void AddNewColumns(IEnumerable<NameIdPair> recipesAdded, DataGrid dataGrid)
        {
            foreach (var recipe in recipesAdded)
            {
                var dataTemplateColumn = GetDataColumn(recipe);
                dataGrid.Columns.Add(dataTemplateColumn);
            }
        }
	}
}
