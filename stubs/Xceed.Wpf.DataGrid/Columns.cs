// Stand-in for Xceed.Wpf.DataGrid's columns and detail configurations (outside library, not served by NuGet):
// a column shows one field (FieldName) of each item; columns are ordered by VisiblePosition and can be hidden.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Xceed.Wpf.DataGrid
{
    public abstract class ColumnBase : DependencyObject
    {
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
            "FieldName", typeof(string), typeof(ColumnBase), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(object), typeof(ColumnBase), new PropertyMetadata(null));

        /// <summary>
        /// Width is a plain double here. In Xceed's grid it is a ColumnWidth, which also accepts
        /// star sizes.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            "Width", typeof(double), typeof(ColumnBase), new PropertyMetadata(double.NaN, OnWidthChanged));

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            "Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));

        public static readonly DependencyProperty VisiblePositionProperty = DependencyProperty.Register(
            "VisiblePosition", typeof(int), typeof(ColumnBase), new PropertyMetadata(int.MaxValue));

        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
            "ReadOnly", typeof(bool), typeof(ColumnBase), new PropertyMetadata(false));

        public static readonly DependencyProperty CellContentTemplateProperty = DependencyProperty.Register(
            "CellContentTemplate", typeof(DataTemplate), typeof(ColumnBase), new PropertyMetadata(null));

        public static readonly DependencyProperty AutoFilterControlStyleProperty = DependencyProperty.Register(
            "AutoFilterControlStyle", typeof(Style), typeof(ColumnBase), new PropertyMetadata(null));

        private static readonly DependencyPropertyKey ActualWidthPropertyKey = DependencyProperty.RegisterReadOnly(
            "ActualWidth", typeof(double), typeof(ColumnBase), new PropertyMetadata(DefaultWidth));

        public static readonly DependencyProperty ActualWidthProperty = ActualWidthPropertyKey.DependencyProperty;

        internal const double DefaultWidth = 125d;

        public string FieldName
        {
            get => (string)GetValue(FieldNameProperty);
            set => SetValue(FieldNameProperty, value);
        }

        public object Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>The width asked for; NaN leaves the default width.</summary>
        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        /// <summary>The width the column has.</summary>
        public double ActualWidth => (double)GetValue(ActualWidthProperty);

        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        public int VisiblePosition
        {
            get => (int)GetValue(VisiblePositionProperty);
            set => SetValue(VisiblePositionProperty, value);
        }

        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        public DataTemplate CellContentTemplate
        {
            get => (DataTemplate)GetValue(CellContentTemplateProperty);
            set => SetValue(CellContentTemplateProperty, value);
        }

        public Style AutoFilterControlStyle
        {
            get => (Style)GetValue(AutoFilterControlStyleProperty);
            set => SetValue(AutoFilterControlStyleProperty, value);
        }

        /// <summary>The position of the column in its collection, or -1.</summary>
        public int Index { get; internal set; } = -1;

        /// <summary>The grid the column belongs to.</summary>
        public DataGridControl DataGridControl { get; internal set; }

        /// <summary>
        /// In this stub, ActualWidth comes only from Width and MinWidth, not from layout. NaN or a
        /// negative Width gives 125, and MinWidth then raises it, so Width 40 with MinWidth 60
        /// gives 60. Until Width or MinWidth changes, ActualWidth stays at its default of 125.
        /// Xceed's grid sets ActualWidth by measuring and resolves star widths.
        /// </summary>
        private static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var width = ((ColumnBase)d).Width;
            d.SetValue(ActualWidthPropertyKey, System.Math.Max(double.IsNaN(width) || width < 0 ? DefaultWidth : width, ((ColumnBase)d).MinWidth));
        }

        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register(
            "MinWidth", typeof(double), typeof(ColumnBase), new PropertyMetadata(0d, OnWidthChanged));

        public static readonly DependencyProperty CellContentTemplateSelectorProperty = DependencyProperty.Register(
            "CellContentTemplateSelector", typeof(System.Windows.Controls.DataTemplateSelector), typeof(ColumnBase), new PropertyMetadata(null));

        /// <summary>The narrowest the column is shown.</summary>
        public double MinWidth
        {
            get => (double)GetValue(MinWidthProperty);
            set => SetValue(MinWidthProperty, value);
        }

        /// <summary>Picks each cell's template when the column sets no CellContentTemplate.</summary>
        public System.Windows.Controls.DataTemplateSelector CellContentTemplateSelector
        {
            get => (System.Windows.Controls.DataTemplateSelector)GetValue(CellContentTemplateSelectorProperty);
            set => SetValue(CellContentTemplateSelectorProperty, value);
        }
    }

    public class Column : ColumnBase
    {
    }

    /// <summary>The columns of a grid or detail level; a column is found by index or by its field name.</summary>
    public class ColumnCollection : ObservableCollection<ColumnBase>
    {
        private readonly DataGridControl owner;

        internal ColumnCollection(DataGridControl owner)
        {
            this.owner = owner;
        }

        public ColumnBase this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (ColumnBase column in e.OldItems)
                {
                    column.Index = -1;
                    column.DataGridControl = null;
                }
            }

            for (var i = 0; i < Count; i++)
            {
                this[i].Index = i;
                this[i].DataGridControl = owner;
            }

            base.OnCollectionChanged(e);
        }
    }

    /// <summary>How the items of a detail level (a child relation of the items) are shown.</summary>
    public class DetailConfiguration : DependencyObject
    {
        public static readonly DependencyProperty RelationNameProperty = DependencyProperty.Register(
            "RelationName", typeof(string), typeof(DetailConfiguration), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(object), typeof(DetailConfiguration), new PropertyMetadata(null));

        public DetailConfiguration()
        {
            Columns = new ColumnCollection(null);
            DetailConfigurations = new DetailConfigurationCollection();
        }

        public string RelationName
        {
            get => (string)GetValue(RelationNameProperty);
            set => SetValue(RelationNameProperty, value);
        }

        public object Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ColumnCollection Columns { get; }

        public DetailConfigurationCollection DetailConfigurations { get; }
    }

    public class DetailConfigurationCollection : ObservableCollection<DetailConfiguration>
    {
    }
}
