// Stand-in for Prism 5's Microsoft.Practices.Prism.Regions (outside library, not served by NuGet): named regions
// of the shell that views are added to, activated in and navigated to. A control becomes a region when it has a
// RegionName and a RegionManager (its own or an ancestor's): a ContentControl shows the active view, an
// ItemsControl shows every view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>Orders the views of a region: views with a hint come first, in the hints' ordinal order.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; }
    }

    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public interface IRegion
    {
        string Name { get; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        void RequestNavigate(string source);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager AddToRegion(string regionName, object view);

        void RequestNavigate(string regionName, string source);
    }

    internal sealed class ViewsCollection : IViewsCollection
    {
        private readonly ObservableCollection<object> items = new ObservableCollection<object>();

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => items.CollectionChanged += value;
            remove => items.CollectionChanged -= value;
        }

        internal ObservableCollection<object> Items => items;

        public bool Contains(object value) => items.Contains(value);

        public IEnumerator<object> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A region: its views and which of them are active.</summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly ViewsCollection activeViews = new ViewsCollection();

        public Region(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public IViewsCollection Views => views;

        public IViewsCollection ActiveViews => activeViews;

        public IRegionManager RegionManager { get; set; }

        /// <summary>When true, activating a view deactivates the others (a region showing one view).</summary>
        public bool SingleActiveView { get; set; }

        public IRegionManager Add(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region.");
            }

            views.Items.Insert(SortedIndexOf(view), view);
            if (view is DependencyObject element && RegionManager != null && Regions.RegionManager.GetRegionManager(element) == null)
            {
                Regions.RegionManager.SetRegionManager(element, RegionManager);
            }

            if (SingleActiveView && activeViews.Items.Count == 0)
            {
                Activate(view);
            }

            return RegionManager;
        }

        public void Remove(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region.", nameof(view));
            }

            activeViews.Items.Remove(view);
            views.Items.Remove(view);
        }

        public void Activate(object view)
        {
            if (!views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region.", nameof(view));
            }

            if (SingleActiveView)
            {
                foreach (var other in activeViews.Items.Where(v => !ReferenceEquals(v, view)).ToList())
                {
                    activeViews.Items.Remove(other);
                }
            }

            if (!activeViews.Contains(view))
            {
                activeViews.Items.Add(view);
            }
        }

        public void Deactivate(object view)
        {
            activeViews.Items.Remove(view);
        }

        /// <summary>
        /// Activates the view named <paramref name="source"/> (its type's full or short name, or its text); when the
        /// region has none, one is made through the service locator under that name and added.
        /// </summary>
        public void RequestNavigate(string source)
        {
            // Views match by type name as in Prism's navigation content loader, but here also by
            // their ToString text, and INavigationAware (IsNavigationTarget, OnNavigatedTo) is
            // never consulted, unlike Prism.
            var target = views.FirstOrDefault(v => Matches(v, source));
            if (target == null && ServiceLocator.IsLocationProviderSet)
            {
                target = ServiceLocator.Current.GetInstance<object>(source);
                Add(target);
            }

            if (target != null)
            {
                Activate(target);
            }
        }

        /// <summary>Where <paramref name="view"/> goes: after every view whose sort hint does not come after its own.</summary>
        private int SortedIndexOf(object view)
        {
            var hint = SortHintOf(view);
            var index = 0;
            while (index < views.Items.Count && CompareHints(SortHintOf(views.Items[index]), hint) <= 0)
            {
                index++;
            }

            return index;
        }

        private static string SortHintOf(object view)
        {
            var attribute = (ViewSortHintAttribute)Attribute.GetCustomAttribute(view.GetType(), typeof(ViewSortHintAttribute));
            return attribute?.Hint;
        }

        private static int CompareHints(string x, string y)
        {
            if (x == null)
            {
                return y == null ? 0 : 1;
            }

            return y == null ? -1 : string.CompareOrdinal(x, y);
        }

        private static bool Matches(object view, string source)
        {
            var type = view.GetType();
            return type.FullName == source || type.Name == source || view.ToString() == source;
        }
    }

    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly IRegionManager owner;
        private readonly List<IRegion> regions = new List<IRegion>();

        public RegionCollection(IRegionManager owner)
        {
            this.owner = owner;
        }

        public IRegion this[string regionName]
        {
            get
            {
                var region = regions.FirstOrDefault(r => r.Name == regionName);
                if (region == null)
                {
                    throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");
                }

                return region;
            }
        }

        public void Add(IRegion region)
        {
            if (ContainsRegionWithName(region.Name))
            {
                throw new ArgumentException($"Region with the given name is already registered: {region.Name}");
            }

            region.RegionManager = owner;
            regions.Add(region);
        }

        public bool Remove(string regionName)
        {
            var region = regions.FirstOrDefault(r => r.Name == regionName);
            if (region == null)
            {
                return false;
            }

            region.RegionManager = null;
            return regions.Remove(region);
        }

        public bool ContainsRegionWithName(string regionName) => regions.Any(r => r.Name == regionName);

        public IEnumerator<IRegion> GetEnumerator() => regions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionDefinitionChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null, OnRegionDefinitionChanged));

        private static readonly DependencyProperty AdaptedRegionProperty = DependencyProperty.RegisterAttached(
            "AdaptedRegion", typeof(IRegion), typeof(RegionManager), new PropertyMetadata(null));

        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; }

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

        public IRegionManager AddToRegion(string regionName, object view)
        {
            if (!Regions.ContainsRegionWithName(regionName))
            {
                throw new ArgumentException($"The region manager does not contain the {regionName} region.", nameof(regionName));
            }

            return Regions[regionName].Add(view);
        }

        public void RequestNavigate(string regionName, string source)
        {
            if (Regions.ContainsRegionWithName(regionName))
            {
                Regions[regionName].RequestNavigate(source);
            }
        }

        private static void OnRegionDefinitionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TryCreateRegion(d);
            if (d is FrameworkElement element && !element.IsLoaded)
            {
                RoutedEventHandler loaded = null;
                loaded = (s, a) =>
                {
                    element.Loaded -= loaded;
                    TryCreateRegion(element);
                };
                element.Loaded += loaded;
            }
        }

        /// <summary>Makes <paramref name="target"/> a region once it has a name and a region manager is found for it.</summary>
        private static void TryCreateRegion(DependencyObject target)
        {
            var regionName = GetRegionName(target);
            var existing = (IRegion)target.GetValue(AdaptedRegionProperty);
            var manager = FindRegionManager(target);

            if (existing != null && (existing.Name != regionName || existing.RegionManager != manager))
            {
                existing.RegionManager?.Regions.Remove(existing.Name);
                target.ClearValue(AdaptedRegionProperty);
                existing = null;
            }

            if (existing != null || string.IsNullOrEmpty(regionName) || manager == null || manager.Regions.ContainsRegionWithName(regionName))
            {
                return;
            }

            var region = Adapt(target, regionName);
            if (region != null)
            {
                manager.Regions.Add(region);
                target.SetValue(AdaptedRegionProperty, region);
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject target)
        {
            for (var current = target; current != null; current = LogicalTreeHelper.GetParent(current) ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null))
            {
                var manager = GetRegionManager(current);
                if (manager != null)
                {
                    return manager;
                }
            }

            return null;
        }

        private static IRegion Adapt(DependencyObject target, string regionName)
        {
            switch (target)
            {
                case ContentControl contentControl:
                {
                    // Content is overwritten here even when the control already has content or a
                    // binding on it, unlike Prism's ContentControl adapter, which throws
                    // InvalidOperationException in that case; Prism also uses its
                    // SingleActiveRegion class where this stub sets SingleActiveView.
                    var region = new Region(regionName) { SingleActiveView = true };
                    region.ActiveViews.CollectionChanged += (s, e) => contentControl.Content = region.ActiveViews.FirstOrDefault();
                    return region;
                }

                case ItemsControl itemsControl:
                {
                    // In this stub the region starts with no active views and Deactivate only
                    // removes a view from them. In Prism's AllActiveRegion, ActiveViews are all of
                    // its views and Deactivate throws InvalidOperationException. Here an
                    // ItemsSource that is already set is replaced, while Prism's adapter throws. A
                    // Selector such as a TabControl also comes here, where Prism gives it its
                    // Selector adapter.
                    var region = new Region(regionName);
                    itemsControl.ItemsSource = ((ViewsCollection)region.Views).Items;
                    return region;
                }

                // A control of any other type silently becomes no region in this stub, whereas
                // Prism throws KeyNotFoundException when no region adapter is mapped for the
                // control's type.
                default:
                    return null;
            }
        }
    }
}
