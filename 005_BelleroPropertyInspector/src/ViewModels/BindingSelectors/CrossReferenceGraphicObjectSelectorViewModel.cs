/*
 * Drives a binding selector that lets the user pick a screen or content by category and numeric
 * id, then an object in that element's tree and one of its leaf properties, and turns the choice
 * into a binding dictionary. Changing SelectedItem, ScreenContentId or Filter reloads the element
 * through InitializeTargetObjects and then rebuilds the object tree and its selection through
 * ApplyFilter. Choosing an object rebuilds TargetProperties, and each selection change raises
 * OnSelectorPropertyChanged. The fetched element is kept in screen along with isLoaded, and
 * DisposeScreenContent releases it before each reload and on CleanUp. CreateBindingSource reads
 * the current selection to build the nested dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.Infrastructure;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.PropertyInspector.Controls;
using Bellero.PropertyInspector.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    public sealed class CrossReferenceGraphicObjectSelectorViewModel : BaseBindingSelectorViewModel
    {
        #region private 変数

        private readonly ILocalizationFactory _localizationFactory;
        private readonly ITargetService _targetService;
        private readonly IUnityContainer _unityContainer;
        private List<ScreenOrContent> _screenOrContentList;
        private ScreenOrContent _selectedItem;
        private TargetObjectModel _selectedTargetObject;
        /// <summary>
        /// Holds the loaded state the screen service reported just before the current element was
        /// fetched; DisposeScreenContent registers an unload only when this is false.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// The element fetched for ScreenContentId; it is replaced on each InitializeTargetObjects
        /// and released by DisposeScreenContent.
        /// </summary>
        private IScreen screen;

        #endregion private 変数

        public CrossReferenceGraphicObjectSelectorViewModel(ITargetService service, IFactoryAggregator factories, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, ILocalizationFactory localizationFactory)
            : base(service, factories, propertyMarkerContainer, unityContainer)
        {
            _unityContainer = unityContainer;
            _localizationFactory = localizationFactory;
            _targetService = service;
            DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.GraphicObjectSelectorTitle);
            SelectedBindType = BindingMarkerType.CrossReferenceGraphicObject.ToString();
            // If the container is null, no project events are subscribed.
            var eventAggregator = unityContainer?.Resolve<IEventAggregator>();

            // The filter field starts as null, so this assignment passes the Filter setter's
            // inequality check and runs a load and filter pass; with SelectedItem still null, that
            // pass only clears and resets state.
            Filter = string.Empty;
            InitializeScreenContent();

            // Going through the SelectedItem setter clears the filter and loads target objects for
            // the first category entry.
            SelectedItem = ScreenOrContentList?.First();

            eventAggregator?.GetEvent<ProjectCreatedEvent>()?.Subscribe(e =>
            {
                SelectedItem = ScreenOrContentList?.First();
            });

            eventAggregator?.GetEvent<ClosingProjectEvent>()?.Subscribe(e =>
            {
                ClearProperties();
            });

            // Any property change on the localization dictionary rebuilds the category list, so
            // the display texts are read again.
            LocalizeDictionary.Instance.PropertyChanged += OnApplicationLanguageChanged;
        }

        private void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is captured before the list is rebuilt; the rebuilt list holds new
            // ScreenOrContent instances, so any match against it has to go by Name rather than by
            // reference.
            var selectedItemBack = _selectedItem?.Name;
            InitializeScreenContent();
            if(SelectedItem == null && !String.IsNullOrEmpty(selectedItemBack))
            {
                var selectedContent = _screenOrContentList.Where(x => x.Name == selectedItemBack);
                SelectedItem = selectedContent?.FirstOrDefault();
            }
        }

        #region public props

        /// <summary>
        /// Default id used for the ScreenId and ContentId lookups until the view sets another
        /// value.
        /// </summary>
        private int screenContentId = 1;
        private bool _isAllSelected;

        protected override IFilterDataProvider<string> CreateDataSource()
        {
            // Resolves the factory registered under the name "CrossReference" and wraps its
            // service for this selector's IntellisenseType, which is GraphicObject.
            var factory = _unityContainer.Resolve<IFilterDataProviderFactory>("CrossReference");
            var xGridServiceProvider = factory.GetServiceWrapper(IntellisenseType);
            var provider = new FilterDataProvider(xGridServiceProvider)
            {
                Count = -1
            };

            return provider;
        }

        /// <summary>
        /// Builds one entry per ScreenContentEnum value, in the order Enum.GetValues returns them
        /// (by underlying value); each entry's Name is the member name that the switch in
        /// InitializeTargetObjects matches on.
        /// </summary>
        private void InitializeScreenContent()
        {
            List<ScreenOrContent> screenOrContents = new List<ScreenOrContent> { };
            foreach (var v in Enum.GetValues(typeof(ScreenContentEnum)))
            {
                screenOrContents.Add(new ScreenOrContent(v.ToString()));
            }
            ScreenOrContentList = screenOrContents;
        }

        public int ScreenContentId
        {
            get { return screenContentId; }
            // There is no equality check, so assigning the same id still reloads the element and
            // refilters; unlike SelectedItem, the current filter is kept.
            set
            {
                screenContentId = value;
                InitializeTargetObjects();
                ApplyFilter();
                OnPropertyChanged();
            }
        }

        public List<ScreenOrContent> ScreenOrContentList
        {
            get { return _screenOrContentList; }
            set
            {
                _screenOrContentList = value;
                OnPropertyChanged(() => ScreenOrContentList);
            }
        }

        public ScreenOrContent SelectedItem
        {
            get { return _selectedItem; }
            // Writing the filter field directly skips the Filter setter, so the load and filter
            // below run once instead of twice; Filter is still announced so the view clears its
            // text.
            set
            {
                _selectedItem = value;
                this.filter = String.Empty;
                OnPropertyChanged(() => Filter);
                InitializeTargetObjects();
                ApplyFilter();
                OnPropertyChanged(() => SelectedItem);
            }
        }

        private ScreenDesignItemType _selectedItemType;
        public ScreenDesignItemType SelectedItemType
        {
            get { return _selectedItemType; }
            set
            {
                _selectedItemType = value;
                OnPropertyChanged(() => SelectedItemType);
            }
        }

        private string filter;

        /// <summary>
        ///     フィルターし
        /// </summary>
        public override string Filter
        {
            get { return filter; }
            // Only a real change (ordinal string comparison) has an effect, and each change
            // refetches the element before filtering, not just the visible tree.
            set
            {
                if (filter != value)
                {
                    filter = value;
                    InitializeTargetObjects();
                    ApplyFilter();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Model tree shown to the user; ApplyFilter rebuilds it from TargetObjects.
        /// </summary>
        public ObservableCollection<TargetObjectModel> TargetObjectBinding { get; set; } = new ObservableCollection<TargetObjectModel>();

        /// <summary>
        /// Root elements for the chosen category; InitializeTargetObjects adds at most one.
        /// </summary>
        public ObservableCollection<IPropertyObject> TargetObjects { get; set; } = new ObservableCollection<IPropertyObject>();

        /// <summary>
        /// Leaf properties of SelectedTargetObject, rebuilt by InitializeTargetProperties.
        /// </summary>
        public ObservableCollection<TargetPropertyViewModel> TargetProperties { get; } = new ObservableCollection<TargetPropertyViewModel>();

        /// <summary>
        /// True while an "AllScreens" or "AllContents" entry is chosen, in which case no element is
        /// loaded.
        /// </summary>
        public bool IsAllSelected
        {
            get { return _isAllSelected; }
            set
            {
                SetProperty(ref _isAllSelected, value);
            }
        }

        public TargetObjectModel SelectedTargetObject
        {
            get { return _selectedTargetObject; }
            // When a different non-null object is chosen, the property list is rebuilt and the
            // property with the same Name as before is selected again if the new object has one;
            // otherwise the selection becomes null.
            set
            {
                if (SetProperty(ref _selectedTargetObject, value))
                {
                    if (value != null)
                    {
                        var propertyName = SelectedTargetProperty?.Name;

                        InitializeTargetProperties();

                        SelectedTargetProperty =TargetProperties?.FirstOrDefault(p => p.Name == propertyName);
                    }

                    // If no property matched, or the object was cleared, listeners still get an
                    // event carrying the new object and no property; when a match was found, the
                    // SelectedTargetProperty setter has already raised it.
                    if (SelectedTargetProperty == null)
                    {
                        OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(SelectedTargetObject, null, null));
                    }

                    OnPropertyChanged(()=> SelectedTargetObject);
                }
            }
        }

        private TargetPropertyViewModel selectedTargetProperty;

        public TargetPropertyViewModel SelectedTargetProperty
        {
            get { return selectedTargetProperty; }
            // Each real change raises a selector event with the current object and the underlying
            // IProperty, or null for the property when cleared.
            set
            {
                if (SetProperty(ref selectedTargetProperty, value))
                {
                    OnPropertyChanged(()=> SelectedTargetProperty);
                    OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(SelectedTargetObject, SelectedTargetProperty?.Property, null));
                }
            }
        }

        protected override IntellisenseFilterType IntellisenseType => IntellisenseFilterType.GraphicObject;

        #endregion public props

        #region public methods

        public override void CleanUp()
        {
            CrossReferenceSearchText = string.Empty;
            DisposeScreenContent();
        }

        /// <summary>
        /// propertyString is split on '.', so "Panel.Button.Text" becomes ["Panel","Button","Text"]
        /// before GraphicObjectBindingHelper converts it; nothing is built while no object is
        /// selected.
        /// </summary>
        public override IDictionary<string, object> CreateBindingSource(string propertyString, string mode, IPropertyValue fallbackValue)
        {
            var tokens = propertyString.Split('.').ToList();
            var rootObj = SelectedTargetObject;
            if (rootObj == null) return null;

            // An object without a BaseType gets PanelId -1 and empty panel type and name.
            if(rootObj.BaseType == null)
            {
                return CreateGraphicObjectBindingDictionary(tokens, -1, null, mode, fallbackValue);
            }

            // For a "Screen" base type, the id comes from the object's PropertyObjectRoot;
            // otherwise it comes from the object's root node. For example, a root screen with Id
            // 12 gives 12; a root that is not an IScreen gives 0.
            int rootId = (rootObj.BaseType.Equals("Screen")) ? (rootObj.PropertyObjectRoot as IScreen)?.Id ?? 0 : ((rootObj as IPropertyObject)?.GetRootNode() as IScreen)?.Id ?? 0;
            var root = RootOf(rootObj) as IScreen;

            return CreateGraphicObjectBindingDictionary(tokens, rootId, root, mode, fallbackValue);
        }

        #endregion public methods

        #region protected methods

        protected override void InitializeInternal()
        {
            // This only triggers a reload if the filter was not empty; the explicit calls below
            // make sure the load and filter always run, and the title is read again so it follows
            // the current language.
            this.Filter = string.Empty;
            InitializeTargetObjects();
            ApplyFilter();
            DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + Constants.Localization.GraphicObjectSelectorTitle);
        }

        protected override void SelectRespectiveProperty()
        {
            // "Button1.Text" gives the object name "Button1" and the property name "Text"; only
            // the first dot splits, so "A.B.C" gives "A" and "B.C"; text with no dot names only an
            // object.
            var searchObjectName = string.Empty;
            var propertyName = string.Empty;

            if (!string.IsNullOrEmpty(CrossReferenceSearchText))
            {
                int pos = CrossReferenceSearchText.IndexOf('.');
                // If '.' is included.
                if (pos > -1)
                {
                    searchObjectName = CrossReferenceSearchText.Substring(0, pos);
                    propertyName = CrossReferenceSearchText.Substring(pos + 1);
                }
                else
                {
                    searchObjectName = CrossReferenceSearchText;
                }
            }

            if (TargetObjectBinding.Any() && TargetProperties != null)
            {
                // Searches the whole first tree for an exact, case-sensitive name; when nothing
                // matches, including for empty search text, the first root is selected.
                SelectedTargetObject = ExtractTargetObjectModel(TargetObjectBinding.First(), searchObjectName) ?? TargetObjectBinding.First();

                // The SelectedTargetObject setter rebuilds properties only when the object
                // actually changes, so they are rebuilt here to stay in step with an unchanged
                // selection.
                InitializeTargetProperties();
                if (TargetProperties != null && TargetProperties.Any())
                {
                    // With an empty property name, a match is unlikely, so the property selection
                    // usually becomes null.
                    SelectedTargetProperty = TargetProperties?.FirstOrDefault(p => p.Name == propertyName);
                }
            }

            OnPropertiesChanged();
        }

        #endregion protected methods

        #region private methods

        /// <summary>
        /// Finds the first object, searching each root and its descendants, whose Name starts with
        /// Filter, ignoring case; an empty filter matches the first named object. On a hit, every
        /// root gets a model and the matching node is selected by name within the first root's
        /// tree. With no hit, the tree stays empty and the selection is left as it was.
        /// </summary>
        private void ApplyFilter()
        {
            TargetObjectBinding?.Clear();
            TargetProperties.Clear();

            IPropertyObject findObject = null;

            foreach (var targetObject in TargetObjects)
            {
                findObject = targetObject.DescendantsAndSelf().FirstOrDefault(r => r.Name != null && r.Name.StartsWith(Filter, StringComparison.OrdinalIgnoreCase));
                if (findObject != null)
                {
                    TargetObjects.ForEach(x => TargetObjectBinding.Add(new TargetObjectModel(x, x.Name, Filter)));
                    if (TargetObjectBinding != null)
                    {
                        SelectedTargetObject = ExtractTargetObjectModel(TargetObjectBinding.First(), findObject);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The property is cleared first, so its own event still carries the old object; the object
        /// field is then cleared without the setter, which skips the property rebuild, and a final
        /// event reports no object. TargetObjectBinding is not cleared here.
        /// </summary>
        private void ClearProperties()
        {
            TargetObjects.Clear();
            TargetProperties.Clear();
            SelectedTargetProperty = null;
            _selectedTargetObject = null;
            OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(SelectedTargetObject, null, null));
        }

        /// <summary>
        /// The result has the shape {"Source": {Type "Binding", BindingType "GraphicObject", Source
        /// = path dictionary plus PanelId, Type and PanelName, PanelId, ScreenDesignItemType, Mode,
        /// FallbackValue}}; a null root leaves the type and name empty.
        /// </summary>
        private IDictionary<string, object> CreateGraphicObjectBindingDictionary(List<string> stringList, int rootId, IScreen root, string mode, IPropertyValue fallbackValue)
        {
            var rootType = string.Empty;
            var rootName = string.Empty;
            if (root != null)
            {
                rootType = root.Type;
                rootName = root.Name;
            }

            var source = GraphicObjectBindingHelper.DictionaryFromStringList(stringList);

            source.Add("PanelId", rootId);
            source.Add("Type", rootType);
            source.Add("PanelName", rootName);

            var result = new Dictionary<string, object>();

            var value = new Dictionary<string, object> { { "Type", "Binding" }, { "BindingType", "GraphicObject" }, { "Source", source }, { "PanelId", rootId }, { "ScreenDesignItemType", rootType }, { "Mode", mode }, { "FallbackValue", fallbackValue } };

            result.Add("Source", value);

            return result;
        }

        private void DisposeScreenContent()
        {
            // Only an element that was not already loaded before this selector fetched it is
            // handed back for unloading, and screen is cleared so repeated calls do nothing.
            if (screen != null && !isLoaded)
            {
                _targetService?.ScreenService?.RegisterCandidateUnload(screen);
                screen = null;
            }
        }

        /// <summary>
        /// Preorder depth-first search of the model tree by exact, case-sensitive name rather than
        /// by reference; with duplicate names, the first one found wins, and it returns null when
        /// nothing matches.
        /// </summary>
        private TargetObjectModel ExtractTargetObjectModel(TargetObjectModel root, IPropertyObject target)
        {
            TargetObjectModel answer = null;

            if (string.Equals(root.PropertyObjectRoot.Name, target.Name))
            {
                answer = root;
            }
            else
            {
                foreach (var child in root.ChildObjects)
                {
                    answer = ExtractTargetObjectModel(child, target);
                    if (answer != null) break;
                }
            }
            return answer;
        }

        /// <summary>
        /// Same search as the overload above, but driven by a name string; a null name matches only
        /// a root whose Name is also null.
        /// </summary>
        private TargetObjectModel ExtractTargetObjectModel(TargetObjectModel root, string objectName)
        {
            TargetObjectModel answer = null;

            if (string.Equals(root.PropertyObjectRoot.Name, objectName))
            {
                answer = root;
            }
            else
            {
                foreach (var child in root.ChildObjects)
                {
                    answer = ExtractTargetObjectModel(child, objectName);
                    if (answer != null) break;
                }
            }

            return answer;
        }

        /// <summary>
        /// Each call clears the objects, releases the previous element, turns intellisense back on
        /// and resets IsAllSelected before looking at the category; a Name that is not a
        /// ScreenContentEnum member stops after this reset.
        /// </summary>
        private void InitializeTargetObjects()
        {
            TargetObjects.Clear();
            DisposeScreenContent();
            _targetService.CrossReferenceService.EnableIntellisense = true;
            IsAllSelected = false;
            if (SelectedItem?.Name != null && Enum.IsDefined(typeof(ScreenContentEnum), SelectedItem.Name))
            {
                switch (SelectedItem.Name)
                {
                    case "AllScreens":
                    case "AllContents":
                        {
                            ClearProperties();
                            // no more intellicense.
                            _targetService.CrossReferenceService.EnableIntellisense = false;
                            // The "all" entries load no element and turn intellisense off until
                            // the next reload turns it on again.
                            IsAllSelected = true;
                            break;
                        }
                    case "ScreenId":
                        // The loaded state is read before GetElement, so isLoaded shows the state
                        // from before this fetch.
                        isLoaded = _targetService.ScreenService.IsLoadedAny(ScreenContentId, ScreenDesignItemType.Screen);
                        screen = _targetService.ScreenService.GetElement(ScreenContentId, ScreenDesignItemType.Screen);
                        if (screen != null)
                        {
                            ScreenSynchronize();
                            TargetObjects.Add(screen);
                            SelectedItemType = ScreenDesignItemType.Screen;
                        }
                        else
                        {
                            ClearProperties();
                        }

                        break;
                    case "ContentId":
                        isLoaded = _targetService.ScreenService.IsLoadedAny(ScreenContentId, ScreenDesignItemType.Content);
                        screen = _targetService.ScreenService.GetElement(ScreenContentId, ScreenDesignItemType.Content);
                        if (screen != null)
                        {
                            ScreenSynchronize();
                            TargetObjects.Add(screen);
                            SelectedItemType = ScreenDesignItemType.Content;
                        }
                        else
                        {
                            ClearProperties();
                        }

                        break;
                }
                if (TargetObjects.Any())
                {
                    // With nothing loaded, id 0 is sent instead, along with whatever
                    // SelectedItemType was last set, since the "all" entries and failed lookups
                    // leave it unchanged.
                    _targetService.CrossReferenceService.SetGraphicalSelectorData(SelectedItemType, ScreenContentId);
                }
                else
                {
                    _targetService.CrossReferenceService.SetGraphicalSelectorData(SelectedItemType, 0);
                }
            }
        }

        private void InitializeTargetProperties()
        {
            TargetProperties.Clear();
            // Keeps only leaf properties that the base class's CanShowProperty accepts; a null
            // selection leaves the list empty.
            PropertiesOf(SelectedTargetObject).Where(CanShowProperty).ForEach(p => TargetProperties.Add(new TargetPropertyViewModel(p)));
        }

        /// <summary>
        /// Announces every view-facing selector property in one pass after SelectRespectiveProperty
        /// changes several of them.
        /// </summary>
        private void OnPropertiesChanged()
        {
            OnPropertyChanged(()=> Filter);
            OnPropertyChanged(()=> TargetObjectBinding);
            OnPropertyChanged(()=> SelectedTargetObject);
            OnPropertyChanged(()=> SelectedTargetProperty);
            OnPropertyChanged(()=> TargetProperties);
        }

        private IEnumerable<IProperty> PropertiesOf(IPropertyObject propObj)
        {
            if (propObj == null) return new List<IProperty>();
            return propObj.EnumerateProperties().Where(p => !p.Children.Any());
        }

        /// <summary>
        /// Follows Parent links recursively up to the topmost object; obj must not be null.
        /// </summary>
        private IPropertyObject RootOf(IPropertyObject obj)
        {
            if (obj.Parent == null) return obj;
            return RootOf(obj.Parent);
        }

        /// <summary>
        /// Synchronizes the element itself, then the first child object and every object reachable
        /// from it through PropertyObjects; the other top-level children are not walked here.
        /// </summary>
        private void ScreenSynchronize()
        {
            (screen as IPropertyObject).Synchronize();
            (screen as IPropertyObject).PropertyObjects?.FirstOrDefault()
                  ?.DescendantsAndSelf(x=>x.PropertyObjects)
                   ?.ToList()
                    .ForEach(x =>
                    {
                        if (x != null) (x as IEnumerable<IPropertyObject>).Synchronize();
                    });
        }
        /// <summary>
        /// Category list entry: Name is the enum member name, and DisplayText is looked up once at
        /// construction from the localization assembly prefix plus that name, so a language change
        /// needs new instances, as OnApplicationLanguageChanged creates.
        /// </summary>
        public class ScreenOrContent:BindableBase
        {
            public ScreenOrContent(string name)
            {
                DisplayText = GetLocalizedKey(name);
                Name = name;
            }

            private string _displayText;
            public string DisplayText
            {
                get { return _displayText; }
                set
                {
                    _displayText = value;
                    OnPropertyChanged(() => DisplayText);
                }
            }

            private string _name;
            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged(() => Name);
                }
            }

            private string GetLocalizedKey(string key)
            {
                return LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + key);
            }
        }


        public string DisplayText;

        #endregion private methods

        #region TargetPropertyViewModel

        /// <summary>
        /// Wraps one IProperty for the property list; Name is computed by
        /// GraphicObjectBindingHelper on each read and is the key that property reselection matches
        /// on.
        /// </summary>
        public class TargetPropertyViewModel
        {
            public TargetPropertyViewModel(IProperty prop)
            {
                Property = prop;
            }

            public string Name => GraphicObjectBindingHelper.FullNameOf(Property);

            public IProperty Property { get; private set; }
        }

        #endregion TargetPropertyViewModel
    }
}
