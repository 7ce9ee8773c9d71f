using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core.ApplicationServices;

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
    public class ColumnSelectorDialogViewModel : DialogViewModelBase
    {
        public ObservableCollection<ColumnInfo> VisibleColumns { get; } = new ObservableCollection<ColumnInfo>();

        public ObservableCollection<ColumnInfo> HiddenColumns { get; } = new ObservableCollection<ColumnInfo>();

        /// <summary>The dialog's result: true once the user took the choice.</summary>
        public override DialogContext DialogContext { get; protected set; } = new DialogContext();

        /// <summary>Whether the dialog tells that many columns slow the grid down.</summary>
        public virtual Visibility PerformanceMessageVisibility => Visibility.Collapsed;

        public virtual ColumnInfo CreateColumnInfo(object header, bool isVisible, int displayIndex, object id, bool showAlways = false) =>
            new ColumnInfo(header?.ToString(), isVisible, displayIndex, id, showAlways);

        /// <summary>Adds the columns that are not of the grid's own definition (one per recipe, per language...).</summary>
        public virtual void InitializeAdditionalColumns()
        {
        }

        /// <summary>Takes the choice; false keeps the dialog open.</summary>
        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            DialogContext.DialogResult = true;
            return Task.FromResult(true);
        }

        /// <summary>Whether the dialog shows the choice of frozen columns.</summary>
        public Visibility FrozenColumnsVisibility { get; set; } = Visibility.Visible;

        /// <summary>The hidden columns in the order of the grid's definition, where a column the user hides again goes back to.</summary>
        public ObservableCollection<ColumnInfo> OriginalOrderedColumns { get; } = new ObservableCollection<ColumnInfo>();
    }
}
