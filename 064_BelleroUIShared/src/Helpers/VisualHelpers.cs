using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.UI.Shared.Helpers
{
    /// <summary>Walks the visual tree of the views: up to a parent of a type, down to the children of a type.</summary>
    public static class VisualHelpers
    {
        /// <summary>The nearest visual parent of type <typeparamref name="TParent"/>; null when there is none.</summary>
        public static TParent FindVisualParent<TParent>(this DependencyObject child)
            where TParent : DependencyObject
        {
            var parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is TParent))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TParent;
        }

        /// <summary>The visual children of type <typeparamref name="T"/>, each before its own children; none for a null root.</summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject rootObject)
            where T : DependencyObject
        {
            if (rootObject == null)
            {
                yield break;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(rootObject); i++)
            {
                var child = VisualTreeHelper.GetChild(rootObject, i);
                if (child is T match)
                {
                    yield return match;
                }

                foreach (var childOfChild in child.FindVisualChildren<T>())
                {
                    yield return childOfChild;
                }
            }
        }

        /// <summary>
        /// Writes the value of the element being edited (<paramref name="focusedElement"/>) to its source and commits the
        /// edit of <paramref name="row"/> in its grid.
        /// </summary>
        public static void UpdateAndCommitEdit<TGrid, TRow>(this TRow row, IInputElement focusedElement)
            where TGrid : DataGrid
            where TRow : DependencyObject
        {
            if (focusedElement is TextBox textBox)
            {
                BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty)?.UpdateSource();
            }

            row.FindVisualParent<TGrid>()?.CommitEdit(DataGridEditingUnit.Row, true);
        }
    }
}
