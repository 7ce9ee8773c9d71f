using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Bellero.Core.Controls
{
    /// <summary>A column of an editor's grid as the column selector lists it.</summary>
    public class ColumnInfo
    {
        public ColumnInfo(string header, bool isVisible, int displayIndex, object id, bool showAlways = false)
        {
            Header = header;
            IsVisible = isVisible;
            DisplayIndex = displayIndex;
            Id = id;
            ShowAlways = showAlways;
        }

        public string Header { get; }

        public bool IsVisible { get; set; }

        public int DisplayIndex { get; set; }

        public object Id { get; }

        /// <summary>A column the user cannot hide.</summary>
        public bool ShowAlways { get; }
    }

    /// <summary>The dialog that lets the user choose and order the columns of an editor's grid.</summary>
    public class ColumnSelectorDialogViewModel : BindableBase
    {
        public ColumnSelectorDialogViewModel()
        {
            OkCommand = new DelegateCommand(async o => await ExecuteOkAsync(o).ConfigureAwait(true), CanExecuteOkCommand);
        }

        public ObservableCollection<ColumnInfo> VisibleColumns { get; } = new ObservableCollection<ColumnInfo>();

        public ObservableCollection<ColumnInfo> HiddenColumns { get; } = new ObservableCollection<ColumnInfo>();

        public ICommand OkCommand { get; }

        /// <summary>Whether the dialog tells that many columns slow the grid down.</summary>
        public virtual Visibility PerformanceMessageVisibility => Visibility.Collapsed;

        public virtual ColumnInfo CreateColumnInfo(object header, bool isVisible, int displayIndex, object id, bool showAlways = false) =>
            new ColumnInfo(header?.ToString(), isVisible, displayIndex, id, showAlways);

        /// <summary>Adds the columns that are not of the grid's own definition (one per recipe, per language...).</summary>
        public virtual void InitializeAdditionalColumns()
        {
        }

        protected virtual bool CanExecuteOkCommand(object obj) => true;

        /// <summary>Takes the choice; false keeps the dialog open.</summary>
        protected virtual Task<bool> ExecuteOkAsync(object obj) => Task.FromResult(true);
    }
}
