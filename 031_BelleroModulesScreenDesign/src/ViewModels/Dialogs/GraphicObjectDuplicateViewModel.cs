namespace Bellero.Modules.ScreenDesign.ViewModels.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using DomainLayer.Helpers.Extensions;
    using DomainLayer.Interface.Helpers;
    using DomainLayer.Interface.Models.Binding;
    using Microsoft.Practices.Prism.Mvvm;
    using BRASANO.MiviTia.Interfaces;
    using SharedInterfaces.Extensions;
    using SharedInterfaces.Interfaces;

    /// <summary>
    /// Defines the <see cref="GraphicObjectDuplicateViewModel" />
    /// </summary>
    public class GraphicObjectDuplicateViewModel : BindableBase
    {
        /// <summary>
        /// Defines the _isAllBindingsSelected
        /// </summary>
        private bool? _isAllBindingsSelected;

        /// <summary>
        /// Defines the _isReEntry
        /// </summary>
        private bool _isReEntry;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicObjectDuplicateViewModel"/> class.
        /// </summary>
        /// <param name="screen">The screen<see cref="IScreen"/></param>
        /// <param name="containerType">The containerType<see cref="string"/></param>
        /// <param name="selectedArea">The selectedArea<see cref="Rect"/></param>
        /// <param name="selectedObjects">The selectedObjects</param>
        public GraphicObjectDuplicateViewModel(IScreen screen, string containerType, Rect selectedArea, IList<IGraphicObjectViewModel> selectedObjects)
        {
            // The selection is kept by reference, so RefreshBindings later rebuilds the list from
            // whatever objects it holds at that time.
            SelectedScreen = screen;
            ContainerType = containerType;
            SelectedObjects = selectedObjects;

            ObjectPositionInfo = new ObjectPositionInfo(ContainerType, selectedArea);

            BindingInfo = new ObservableCollection<IGraphicObjectBindingInfo>();

            // RefreshBindings runs before IsDirty is set, so every new dialog starts with a fresh
            // binding list that is all selected and is marked dirty.
            RefreshBindings();

            // IsDirty is static, so this flag and every setter in ObjectPositionInfo that writes
            // it share a single value across all instances.
            IsDirty = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the duplicate settings changed
        /// </summary>
        public static bool IsDirty { get; set; }

        /// <summary>
        /// Gets the BindingInfo
        /// </summary>
        public ObservableCollection<IGraphicObjectBindingInfo> BindingInfo { get; private set; }

        /// <summary>
        /// Gets the ContainerType
        /// </summary>
        public string ContainerType { get; }

        /// <summary>
        /// Gets or sets a value indicating whether all bindings are selected
        /// </summary>
        public bool? IsAllBindingsSelected
        {
            get => _isAllBindingsSelected;

            set
            {
                if (SetProperty(ref _isAllBindingsSelected, value))
                {
                    // The value is stored and change-notified before this check, so a set made
                    // from inside OnBindingSelectionChanged updates the tri-state box without
                    // pushing it back down to each binding.
                    if (_isReEntry)
                    {
                        return;
                    }

                    try
                    {
                        _isReEntry = true;
                        // Pushing the new state to every binding raises their SelectionChanged
                        // events, and the _isReEntry flag makes that handler return at once
                        // instead of recomputing this value.
                        OnAllBindingsSelectionChanged();
                    }
                    finally
                    {
                        _isReEntry = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ObjectPositionInfo
        /// </summary>
        public ObjectPositionInfo ObjectPositionInfo { get; }

        /// <summary>
        /// Gets the SelectedObjects
        /// </summary>
        public IList<IGraphicObjectViewModel> SelectedObjects { get; }

        /// <summary>
        /// Gets the SelectedScreen
        /// </summary>
        public IScreen SelectedScreen { get; }

        /// <summary>
        /// The RefreshBindings
        /// </summary>
        public void RefreshBindings()
        {
            // The collection is replaced, not cleared, so the change is announced for the view
            // bound to BindingInfo to read the new list.
            BindingInfo = RefreshBindingInfo(SelectedObjects);
            OnPropertyChanged(nameof(BindingInfo));
            // The field is written directly, so no change notification is raised and the
            // per-binding selection is not pushed down.
            _isAllBindingsSelected = true;
        }

        /// <summary>
        /// The OnAllBindingsSelectionChanged
        /// </summary>
        private void OnAllBindingsSelectionChanged()
        {
            foreach (var bindingInfo in BindingInfo)
            {
                // A null (mixed) state leaves each binding as it is; only true or false is copied
                // to all of them.
                if (_isAllBindingsSelected.HasValue)
                {
                    bindingInfo.IsSelected = _isAllBindingsSelected.Value;
                }
            }
        }

        /// <summary>
        /// The OnBindingSelectionChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void OnBindingSelectionChanged(object sender, EventArgs e)
        {
            // This guard blocks the loop where setting IsAllBindingsSelected would write
            // IsSelected on each binding and call this handler again.
            if (_isReEntry)
            {
                return;
            }

            try
            {
                _isReEntry = true;

                var anySelected = false;
                var anyUnselected = false;
                var isMixed = false;

                foreach (var bindingInfo in BindingInfo)
                {
                    if (bindingInfo.IsSelected)
                    {
                        anySelected = true;
                    }
                    else
                    {
                        anyUnselected = true;
                    }

                    // The loop stops at the first point where both states have been seen, because
                    // the result is mixed after that whatever the other entries hold.
                    if (anySelected && anyUnselected)
                    {
                        isMixed = true;
                        break;
                    }
                }

                if (isMixed)
                {
                    IsAllBindingsSelected = null;
                }
                else
                {
                    // This also covers an empty list: with no entries, anySelected stays false, so
                    // the box shows unchecked.
                    IsAllBindingsSelected = anySelected;
                }
            }
            finally
            {
                _isReEntry = false;
            }
        }

        /// <summary>
        /// The RefreshBindingInfo
        /// </summary>
        /// <param name="selectedObjects">The selectedObjects</param>
        /// <returns>The binding info collection</returns>
        private ObservableCollection<IGraphicObjectBindingInfo> RefreshBindingInfo(IList<IGraphicObjectViewModel> selectedObjects)
        {
            var bindingInfo = new ObservableCollection<IGraphicObjectBindingInfo>();
            var bindingGroups = new Dictionary<string, IDictionary<string, BindingGroupDetails>>();

            foreach (var graphicObject in selectedObjects)
            {
                foreach (var propertyObject in graphicObject.Model.DescendantsAndSelf())
                {
                    // Objects with a null or empty Properties collection are skipped. Null is
                    // treated the same as zero because the comparison with a null count is false.
                    if (propertyObject == null || !(propertyObject.Properties?.Count > 0))
                    {
                        continue;
                    }

                    var bindableProperties = propertyObject.EnumerateProperties()
                        .OfType<IBindableProperty>()
                        .Where(p => p.Value is IBinding);

                    foreach (var bindableProperty in bindableProperties)
                    {
                        // The value is checked again here because the earlier filter is only a
                        // lazy query. Only bindings that support incrementing get into the groups.
                        if (bindableProperty.Value is IBinding binding &&
                            BindingHelper.IsBindingIncrementSupported(binding))
                        {
                            // The dictionary is passed by ref so the helper can add to it or
                            // replace it. It merges the bindings found across all selected objects
                            // into groups.
                            BindingHelper.UpdateBindingGroupDictionary(ref bindingGroups, binding);
                        }
                    }
                }
            }

            foreach (var group in bindingGroups.Values)
            {
                foreach (var entry in group)
                {
                    var info = new GraphicObjectBindingInfo(entry.Key, entry.Value);
                    bindingInfo.Add(info);
                    // The handler is attached after the item is added, and no code here ever
                    // detaches it, so each item stays subscribed to this view model.
                    info.SelectionChanged += OnBindingSelectionChanged;
                }
            }

            return bindingInfo;
        }
    }
}
