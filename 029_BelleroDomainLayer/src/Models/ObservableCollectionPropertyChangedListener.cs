using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Bellero.DomainLayer.Models
{
    /// <summary>
    /// Passes on the PropertyChanged events of the items of an observable collection, with the item
    /// as sender and its own event arguments. Items are followed as they are added and let go as
    /// they are removed. An empty property name passes on every change; otherwise only changes of
    /// that property.
    /// </summary>
    internal class ObservableCollectionPropertyChangedListener<T> : INotifyPropertyChanged
    {
        private readonly ObservableCollection<T> _collection;
        private readonly string _propertyName;

        public ObservableCollectionPropertyChangedListener(ObservableCollection<T> collection, string propertyName)
        {
            _collection = collection;
            _propertyName = propertyName;
            Attach(_collection);
            _collection.CollectionChanged += OnCollectionChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A reset tells no old items: every item is let go and the remaining ones followed again.
                Detach(_collection);
                Attach(_collection);
                return;
            }

            Detach(e.OldItems);
            Attach(e.NewItems);
        }

        private void Attach(IEnumerable items)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                if (item is INotifyPropertyChanged notifier)
                {
                    notifier.PropertyChanged -= OnItemPropertyChanged;
                    notifier.PropertyChanged += OnItemPropertyChanged;
                }
            }
        }

        private void Detach(IEnumerable items)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                if (item is INotifyPropertyChanged notifier)
                {
                    notifier.PropertyChanged -= OnItemPropertyChanged;
                }
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(_propertyName) || e.PropertyName == _propertyName)
            {
                PropertyChanged?.Invoke(sender, e);
            }
        }
    }
}
