// Stand-in for Prism 7's regions (Prism.Regions): named places in the shell whose views are held by the region manager.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }

        IEnumerable<object> Views { get; }

        object ActiveView { get; }

        void Add(object view);

        void Remove(object view);

        void Activate(object view);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);

        void Add(IRegion region);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager AddToRegion(string regionName, object view);

        void RequestNavigate(string regionName, string source);
    }

    /// <summary>A region shown by a host control: a ContentControl shows the active view, an ItemsControl shows them all.</summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IEnumerable<object> Views => _views;

        public object ActiveView { get; private set; }

        internal DependencyObject Host { get; set; }

        public void Add(object view)
        {
            // Prism's Region throws InvalidOperationException when the view is already in the
            // region; this stub ignores the second add.
            if (!_views.Contains(view))
            {
                _views.Add(view);
            }

            if (Host is ItemsControl itemsControl && !itemsControl.Items.Contains(view))
            {
                itemsControl.Items.Add(view);
            }
            else if (ActiveView == null)
            {
                Activate(view);
            }
        }

        public void Remove(object view)
        {
            // Removing a view that is not in the region is silently ignored here; Prism throws
            // ArgumentException.
            _views.Remove(view);
            if (Host is ItemsControl itemsControl)
            {
                itemsControl.Items.Remove(view);
            }

            if (ReferenceEquals(ActiveView, view))
            {
                Activate(_views.LastOrDefault());
            }
        }

        public void Activate(object view)
        {
            // Unlike Prism, which throws for a view that is not in the region, this stub accepts
            // any view, including null.
            ActiveView = view;
            if (Host is ContentControl contentControl)
            {
                contentControl.Content = view;
            }
        }

        internal void AttachHost(DependencyObject host)
        {
            if (!(host is ContentControl || host is ItemsControl))
            {
                throw new Behaviors.RegionCreationException($"The region '{Name}' cannot be shown by a {host.GetType().Name}: its host must be a ContentControl or an ItemsControl.");
            }

            Host = host;
            foreach (var view in _views.ToList())
            {
                if (host is ItemsControl itemsControl && !itemsControl.Items.Contains(view))
                {
                    itemsControl.Items.Add(view);
                }
            }

            if (host is ContentControl && (ActiveView ?? _views.FirstOrDefault()) is object active)
            {
                Activate(active);
            }
        }
    }

    public class RegionCollection : IRegionCollection
    {
        private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

        public IRegion this[string regionName] =>
            _regions.TryGetValue(regionName, out var region) ? region : throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");

        public bool ContainsRegionWithName(string regionName) => _regions.ContainsKey(regionName);

        public void Add(IRegion region)
        {
            if (_regions.ContainsKey(region.Name))
            {
                throw new ArgumentException($"Region with name '{region.Name}' already registered.");
            }

            _regions.Add(region.Name, region);
        }

        internal IRegion GetOrAdd(string regionName)
        {
            if (!_regions.TryGetValue(regionName, out var region))
            {
                region = new Region(regionName);
                _regions.Add(regionName, region);
            }

            return region;
        }

        public IEnumerator<IRegion> GetEnumerator() => _regions.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection _regions = new RegionCollection();

        public IRegionCollection Regions => _regions;

        public IRegionManager AddToRegion(string regionName, object view)
        {
            _regions.GetOrAdd(regionName).Add(view);
            return this;
        }

        /// <summary>Activates the view of the region whose type name or text form is the source.</summary>
        public void RequestNavigate(string regionName, string source)
        {
            if (!_regions.ContainsRegionWithName(regionName))
            {
                return;
            }

            var region = _regions[regionName];
            // Prism's navigation takes the target from the views registered for navigation in the
            // container, creates one when none in the region matches, and calls the
            // navigation-aware hooks. This stub only activates a view already in the region and
            // otherwise does nothing.
            var target = region.Views.FirstOrDefault(v => v.ToString() == source || v.GetType().Name == source || v.GetType().FullName == source);
            if (target != null)
            {
                region.Activate(target);
            }
        }

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionAttachmentChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null, OnRegionAttachmentChanged));

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

        /// <summary>Once a control has both a region name and a region manager, it becomes the host of that region.</summary>
        private static void OnRegionAttachmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var regionName = GetRegionName(d);
            // In this stub the region manager must be set on the same control as the region name.
            // Prism finds the manager on an ancestor, such as the shell, and creates the region
            // through region adapters.
            if (regionName != null && GetRegionManager(d) is RegionManager manager)
            {
                (manager._regions.GetOrAdd(regionName) as Region)?.AttachHost(d);
            }
        }
    }
}
