using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Bellero.Core.Controls
{
    /// <summary>What an editor's view model asks of the grid that shows its rows.</summary>
    public interface IBaseGrid
    {
        /// <summary>The display position of the column that shows <paramref name="propertyName"/>; -1 when none does.</summary>
        int GetColumnIndex(string propertyName);

        /// <summary>The row at <paramref name="index"/>; null past the end.</summary>
        object GetItemByIndex(int index);

        /// <summary>Commits the cell and the row being edited.</summary>
        void EndEdit();

        /// <summary>Shows every row again.</summary>
        void ClearAllFilters();

        /// <summary>Whether the keyboard focus is in the grid.</summary>
        bool IsKeyboardFocusWithin { get; }
    }

    /// <summary>
    /// The view of an editor's grid: its content (the editor's tool bar) above a data grid of the rows. The view models
    /// reach the grid through <see cref="IBaseGrid"/>.
    /// </summary>
    public class BaseGridView : ContentControl, IBaseGrid
    {
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            nameof(SelectionMode), typeof(DataGridSelectionMode), typeof(BaseGridView), new PropertyMetadata(DataGridSelectionMode.Extended));

        public BaseGridView()
        {
            DataGrid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false };
            DataGrid.SetBinding(DataGrid.SelectionModeProperty, new Binding(nameof(SelectionMode)) { Source = this });
            var panel = new DockPanel();
            var toolBar = new ContentPresenter();
            toolBar.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(Content)) { Source = this });
            DockPanel.SetDock(toolBar, Dock.Top);
            panel.Children.Add(toolBar);
            panel.Children.Add(DataGrid);
            var template = new ControlTemplate(typeof(BaseGridView)) { VisualTree = new FrameworkElementFactory(typeof(ContentPresenter)) };
            template.VisualTree.SetValue(ContentPresenter.ContentProperty, panel);
            Template = template;
        }

        public DataGrid DataGrid { get; }

        public DataGridSelectionMode SelectionMode
        {
            get => (DataGridSelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public int GetColumnIndex(string propertyName)
        {
            var column = DataGrid.Columns.FirstOrDefault(c => c.SortMemberPath == propertyName
                || ((c as DataGridBoundColumn)?.Binding as Binding)?.Path?.Path == propertyName);
            return column?.DisplayIndex ?? -1;
        }

        public object GetItemByIndex(int index) => index >= 0 && index < DataGrid.Items.Count ? DataGrid.Items[index] : null;

        public void EndEdit()
        {
            DataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
            DataGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        public void ClearAllFilters()
        {
            if (DataGrid.Items.CanFilter)
            {
                DataGrid.Items.Filter = null;
            }
        }
    }
}
