// Stand-in for Xceed.Wpf.DataGrid's collection views and detail descriptions (outside library, not served by
// NuGet): a view over the grid's items with a description of their properties, and the way the items of a detail
// level are taken from a parent item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Xceed.Wpf.DataGrid
{
    public abstract class DataGridItemPropertyBase
    {
        protected DataGridItemPropertyBase(string name, Type dataType)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            DataType = dataType;
            Title = name;
        }

        public string Name { get; }

        public Type DataType { get; }

        public string Title { get; set; }

        public bool IsReadOnly { get; set; }

        public IComparer SortComparer { get; set; }
    }

    /// <summary>A property of the items that the grid can show, sort and filter on.</summary>
    public class DataGridItemProperty : DataGridItemPropertyBase
    {
        public DataGridItemProperty(string name, Type dataType)
            : base(name, dataType)
        {
        }
    }

    public abstract class DataGridCollectionViewBase : ListCollectionView
    {
        protected DataGridCollectionViewBase(IEnumerable collection, Type itemType, bool autoCreateItemProperties)
            : base(collection as IList ?? collection.Cast<object>().ToList())
        {
            ItemType = itemType;
            ItemProperties = new ObservableCollection<DataGridItemPropertyBase>();
            if (autoCreateItemProperties && itemType != null)
            {
                foreach (var property in itemType.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    ItemProperties.Add(new DataGridItemProperty(property.Name, property.PropertyType) { IsReadOnly = !property.CanWrite });
                }
            }
        }

        public Type ItemType { get; }

        public ObservableCollection<DataGridItemPropertyBase> ItemProperties { get; }
    }

    public class DataGridCollectionView : DataGridCollectionViewBase
    {
        public DataGridCollectionView(IEnumerable collection)
            : this(collection, null, true, false)
        {
        }

        public DataGridCollectionView(IEnumerable collection, Type itemType, bool autoCreateItemProperties, bool autoCreateDetailDescriptions)
            : base(collection, itemType, autoCreateItemProperties)
        {
        }
    }

    /// <summary>Says how to get the child items of a parent item for a detail level.</summary>
    public abstract class DataGridDetailDescription : DependencyObject
    {
        public static readonly DependencyProperty RelationNameProperty = DependencyProperty.Register(
            "RelationName", typeof(string), typeof(DataGridDetailDescription), new PropertyMetadata(null));

        public string RelationName
        {
            get => (string)GetValue(RelationNameProperty);
            set => SetValue(RelationNameProperty, value);
        }

        public object Title { get; set; }

        protected internal abstract IEnumerable GetDetailsForParentItem(DataGridCollectionViewBase parentCollectionView, object parentItem);
    }
}
