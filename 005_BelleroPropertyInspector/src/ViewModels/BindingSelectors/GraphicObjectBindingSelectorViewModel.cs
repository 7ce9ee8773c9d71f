/*
 * Drives a selector dialog that binds the edited property to a property of another object in the
 * same object tree. It walks from the edited property's target object up to the root, puts that
 * root in a one-entry list, and wraps it in filterable TargetObjectModel trees. It then lists the
 * chosen object's leaf properties that pass CanShowProperty. Changing Filter rebuilds the tree and
 * reselects a match. Changing the selected object rebuilds the property list and tries to keep a
 * property of the same name selected, and each selection change is reported through
 * OnSelectorPropertyChanged. CreateBindingSource turns a dotted path and the selected object's
 * screen into a nested binding dictionary.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Infrastructure;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.PropertyInspector.Controls;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Utilities;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    public sealed class GraphicObjectBindingSelectorViewModel : BaseBindingSelectorViewModel
    {
        private readonly ILocalizationFactory _localizationFactory;
        private ITargetService _targetService;

        /// <summary>
        /// Overwritten with BindablePropertyObject on every GetRootTarget call, so it only mirrors
        /// the latest value read there.
        /// </summary>
        private IBindablePropertyObject bindingTarget;
        /// <summary>
        /// Starts as null; InitializeInternal sets it to empty before ApplyFilter uses it in
        /// StartsWith.
        /// </summary>
        private string filter;
        private TargetObjectModel selectedTargetObject;
        private TargetPropertyViewModel selectedTargetProperty;

        /// <summary>
        ///     Defines the Filter search for all
        /// </summary>
        public override string Filter
        {
            get { return filter; }
            set
            {
                // Reloading happens only on a real change, so assigning the same text again does
                // not rebuild the tree.
                if (filter != value)
                {
                    filter = value;
                    LoadScreenObjects();
                    OnPropertyChanged("Filter");
                }
            }
        }

        public TargetObjectModel SelectedTargetObject
        {
            get { return selectedTargetObject; }
            set
            {
                if (SetProperty(ref selectedTargetObject, value))
                {
                    if (value != null)
                    {
                        // The old name is read before the property list is rebuilt, because the
                        // rebuild discards the old view models.
                        var selectedPropertyName = SelectedTargetProperty?.Name;
                        InitializeTargetProperties();
                        // Selection follows the property name across objects. For example, with
                        // "Fill.Color" selected, switching to another object keeps "Fill.Color"
                        // selected if that object has it, and otherwise the selection becomes
                        // null.
                        SelectedTargetProperty =
                            TargetProperties?.FirstOrDefault(p => p.Name == selectedPropertyName);
                    }

                    // This covers both a null object and an object with no matching property, so
                    // listeners still learn that no property is selected. When a property was
                    // found, its own setter has already raised the event.
                    if (SelectedTargetProperty == null)
                    {
                        OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(SelectedTargetObject,
                            null, null));
                    }

                    OnPropertyChanged("SelectedTargetObject");
                }
            }
        }

        public TargetPropertyViewModel SelectedTargetProperty
        {
            get { return selectedTargetProperty; }
            set
            {
                if (SetProperty(ref selectedTargetProperty, value))
                {
                    OnPropertyChanged("SelectedTargetProperty");
                    // The event pairs the current object with the new property, or with a null
                    // property when the selection is cleared.
                    OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(SelectedTargetObject,
                        SelectedTargetProperty?.Property, null));
                }
            }
        }

        protected override IntellisenseFilterType IntellisenseType
        {
            get { return IntellisenseFilterType.GraphicObject; }
        }

        protected override void OnSelectorPropertyChanged(SelectorPropertyChangedEventArgs e)
        {
            base.OnSelectorPropertyChanged(e);
        }

        /// <summary>
        /// The order matters: ApplyFilter wraps whatever TargetObjects holds, so the root must be
        /// refreshed first.
        /// </summary>
        private void LoadScreenObjects()
        {
            InitializeTargetObjects();
            ApplyFilter();
        }

        /// <summary>
        ///     The target object.
        /// </summary>
        public ObservableCollection<TargetObjectModel> TargetObjectBinding { get; set; } =
            new ObservableCollection<TargetObjectModel>();

        public ObservableCollection<IPropertyObject> TargetObjects { get; set; } =
            new ObservableCollection<IPropertyObject>();

        public ObservableCollection<TargetPropertyViewModel> TargetProperties { get; } =
            new ObservableCollection<TargetPropertyViewModel>();

        public GraphicObjectBindingSelectorViewModel(ITargetService service,
            IFactoryAggregator factories, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer,
            ILocalizationFactory localizationFactory)
            : base(service, factories, propertyMarkerContainer, unityContainer)
        {
            _localizationFactory = localizationFactory;
            _targetService = service;
            DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly +
                                                                         Constants.Localization
                                                                             .GraphicObjectSelectorTitle);
            // Marks the bind type this selector produces, matching the GraphicObject binding type
            // written by CreateGraphicObjectBindingDictionary.
            SelectedBindType = Constants.BrasanoBindingConstants.GraphicObject;
        }

        public override IDictionary<string, object> CreateBindingSource(string propertyString, string mode,
            IPropertyValue fallbackValue)
        {
            // The path is split on dots, so "Rect1.Fill.Color" becomes ["Rect1", "Fill", "Color"]
            // for the helper that builds the source entries.
            var stringList = propertyString.Split('.').ToList();
            if (SelectedTargetObject?.BaseType != null)
            {
                int rootId;
                IScreen root;

                // A selected screen supplies its own id and screen. Any other object takes its id
                // from its root node but its screen from the root of the edited property.
                if (SelectedTargetObject.BaseType.Equals(DomainLayer.Constants.ScreenDesignItemTypes.Screen))
                {
                    root = SelectedTargetObject.PropertyObjectRoot as IScreen;
                    rootId = root.Id;
                }
                else
                {
                    var selectedTargetObjectRoot =
                        SelectedTargetObject.GetRootNode() as IScreen;
                    rootId = selectedTargetObjectRoot.Id;
                    root = GetRootTarget() as IScreen;
                }

                return CreateGraphicObjectBindingDictionary(stringList, rootId, root, mode,
                    fallbackValue);
            }

            // With no selected object or base type, the dictionary is built with panel id -1 and
            // empty type and name.
            return CreateGraphicObjectBindingDictionary(stringList, -1, null, mode, fallbackValue);
        }

        protected override void InitializeInternal()
        {
            // The setter reloads only if Filter was not already empty, so the explicit
            // LoadScreenObjects below rebuilds the lists in every case.
            Filter = string.Empty;
            DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization
                      .GraphicObjectSelectorTitle);
            LoadScreenObjects();
        }

        /// <summary>
        ///     Selects the respective property corresponding to its respective property control
        /// </summary>
        protected override void SelectRespectiveProperty()
        {
            IPropertyObject screenDesignItem = null;
            string propertyName = null;
            string virtualScreenDesignItem = null;

            if (BindablePropertyObject == null)
            {
                return;
            }

            // For an existing graphic-object binding, the selection is restored from the stored
            // element path instead of from the property's own owner.
            if (BindablePropertyObject.Binding?.Source is IGraphicObjectBindingSource graphicObjSource)
            {
                var elementPropertyPath = BindablePropertyObject.Binding.ElementName
                    .Replace("[undefined]", string.Empty);
                // This keeps the text after the first dot, so "Rect1.Fill.Color" gives
                // "Fill.Color". Without a dot, IndexOf returns -1 and the whole path is kept.
                propertyName = elementPropertyPath.Substring(elementPropertyPath.IndexOf('.') + 1);

                screenDesignItem = graphicObjSource.SourceObject;

                if (screenDesignItem == null)
                {
                    // A binding whose source object is absent is reported only as a path, with
                    // neither an object nor a property selected.
                    virtualScreenDesignItem = elementPropertyPath;
                }
            }
            else
            {
                screenDesignItem = BindablePropertyObject.TargetObject;
                propertyName = GraphicObjectBindingHelper.FullNameOf(BindablePropertyObject);
            }

            if (virtualScreenDesignItem == null)
            {
                // This requires TargetObjectBinding to hold at least one model; First throws on an
                // empty list. The properties are rebuilt again after this because the setter skips
                // the rebuild when the object is unchanged.
                SelectedTargetObject = ExtractTargetObjectModel(TargetObjectBinding.First(), screenDesignItem);
                InitializeTargetProperties();
                SelectedTargetProperty =
                    TargetProperties?.FirstOrDefault(p => p.Name == propertyName);
            }
            else
            {
                OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(null, null, virtualScreenDesignItem));
            }

            // All bound values are re-announced at once, since several of them may have been
            // reassigned without their own notification.
            OnPropertiesChanged();
        }

        private void ApplyFilter()
        {
            TargetObjectBinding?.Clear();
            // The first node in DescendantsAndSelf order whose name starts with Filter, ignoring
            // case, is chosen. An empty Filter matches the first named node, often the root
            // itself.
            var rootObj = GetRootTarget()?.DescendantsAndSelf()
                .FirstOrDefault(r => r.Name != null && r.Name.StartsWith(Filter, System.StringComparison.OrdinalIgnoreCase));

            if (rootObj != null)
            {
                // Each TargetObjects entry is wrapped with the current filter text; with
                // InitializeTargetObjects that is the single root.
                TargetObjects.ForEach(x => TargetObjectBinding.Add(new TargetObjectModel(x, x.Name, Filter)));
                SelectedTargetObject = ExtractTargetObjectModel(TargetObjectBinding.First(), rootObj);
            }

            // When nothing matched, the property list is emptied so it does not show properties of
            // an object that is no longer listed.
            if (!TargetObjectBinding.Any())
            {
                TargetProperties.Clear();
            }
        }

        private IDictionary<string, object> CreateGraphicObjectBindingDictionary(List<string> stringList, int rootId,
            IScreen root, string mode, IPropertyValue fallbackValue)
        {
            string type = string.Empty;
            string name = string.Empty;
            if (root != null)
            {
                type = root.Type;
                name = root.Name;
            }

            // Dictionary.Add throws if the helper's dictionary already holds PanelId, Type or
            // PanelName.
            var source = GraphicObjectBindingHelper.DictionaryFromStringList(stringList);
            source.Add(Constants.BrasanoBindingConstants.PanelId, rootId);
            source.Add(Constants.BrasanoBindingConstants.Type, type);
            source.Add(Constants.BrasanoBindingConstants.PanelName, name);

            var bindingDictionary = new Dictionary<string, object>();
            // The result nests two levels: the outer dictionary has one Source entry, and that
            // entry's own Source holds the path entries plus panel id, type and name.
            var sourceDictionary = new Dictionary<string, object>
            {
                [Constants.BrasanoBindingConstants.Type] = Constants.BrasanoBindingConstants.Binding,
                [Constants.BrasanoBindingConstants.BindingType] = BindingType.GraphicObject.ToString(),
                [Constants.BrasanoBindingConstants.Source] = source,
                [Constants.BrasanoBindingConstants.PanelId] = rootId,
                [Constants.BrasanoBindingConstants.ScreenDesignItemType] = type,
                [Constants.BrasanoBindingConstants.Mode] = mode,
                [Constants.BrasanoBindingConstants.FallbackValue] = fallbackValue
            };

            bindingDictionary.Add(Constants.BrasanoBindingConstants.Source, sourceDictionary);

            return bindingDictionary;
        }

        /// <summary>
        /// Depth-first search that compares names with ordinal string equality. It returns the
        /// first model whose root name equals the target's name, or null if none does, so nodes
        /// sharing a name resolve to the earlier one.
        /// </summary>
        private TargetObjectModel ExtractTargetObjectModel(TargetObjectModel root, IPropertyObject target)
        {
            TargetObjectModel result = null;
            if (string.Equals(root.PropertyObjectRoot.Name, target.Name))
            {
                result = root;
            }
            else
            {
                foreach (var child in root.ChildObjects)
                {
                    result = ExtractTargetObjectModel(child, target);
                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     Returns the root of the currently edited property
        /// </summary>
        /// <returns>Root object</returns>
        private IPropertyObject GetRootTarget()
        {
            bindingTarget = BindablePropertyObject;

            if (bindingTarget == null)
            {
                return null;
            }

            // The walk starts at the edited property's target object and climbs parents, so every
            // object offered shares that object's tree.
            return RootOf(bindingTarget.TargetObject);
        }

        private void InitializeTargetObjects()
        {
            TargetObjects.Clear();
            var root = GetRootTarget();
            // The list always ends with exactly one entry, which is null when there is no bindable
            // property object.
            TargetObjects.Add(root);
        }

        private void InitializeTargetProperties()
        {
            TargetProperties.Clear();
            // Only leaf properties, meaning those with no children, are offered. A null selected
            // object yields an empty list.
            var targetProperties = PropertiesOf(SelectedTargetObject).Where(CanShowProperty);

            targetProperties?.ForEach(p => TargetProperties.Add(new TargetPropertyViewModel(p)));
        }

        private void OnPropertiesChanged()
        {
            OnPropertyChanged("Filter");
            OnPropertyChanged("TargetObjectBinding");
            OnPropertyChanged("SelectedTargetObject");
            OnPropertyChanged("SelectedTargetProperty");
            OnPropertyChanged("TargetProperties");
        }

        private IEnumerable<IProperty> PropertiesOf(IPropertyObject propObj)
        {
            if (propObj == null)
            {
                return new List<IProperty>();
            }

            return propObj.EnumerateProperties().Where(p => !p.Children.Any());
        }

        private IPropertyObject RootOf(IPropertyObject obj)
        {
            // The recursion climbs one parent per call until it reaches an object whose Parent is
            // null.
            var parent = obj.Parent;
            if (parent == null)
            {
                return obj;
            }

            return RootOf(parent);
        }

        /// <summary>
        ///     Internal class for properties views
        /// </summary>
        public class TargetPropertyViewModel
        {
            public TargetPropertyViewModel(IProperty prop)
            {
                Property = prop;
            }

            /// <summary>
            /// This full name is the key the outer view model uses to match and keep property
            /// selections.
            /// </summary>
            public string Name
            {
                get { return GraphicObjectBindingHelper.FullNameOf(Property); }
            }

            public IProperty Property { get; private set; }
        }
    }
}
