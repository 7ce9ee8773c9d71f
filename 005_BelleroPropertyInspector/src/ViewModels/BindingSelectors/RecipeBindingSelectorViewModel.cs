/*
 * Builds a filterable tree of recipe binding targets and lets the user pick an object and one of
 * its properties to bind to. The tree has one root for the recipe control, with recipe families,
 * their groups and the groups' ingredients as nested children. Choosing an object refills the
 * property list, and choosing a property raises the selector-changed event. When the selector
 * opens, an existing binding path is walked back into the tree to restore the selection. A binding
 * path is also walked when the binding source is created.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.PropertyInspector.Controls;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Unity;
using Localization = Bellero.Infrastructure.Constants.Localization;


namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
    public sealed class RecipeBindingSelectorViewModel : BaseBindingSelectorViewModel
    {
        #region Feature Fields

        /// <summary>
        /// Minimum number of dot-separated segments CreateBindingSource needs before it walks the
        /// tree: three name lookups plus at least one more segment.
        /// </summary>
        private int recipePartsCount = 4;
        private bool _isNoResultsMessageVisible;
        private readonly ILocalizationFactory localizationFactory;
        private IBindablePropertyObject bindingTarget;
        private string filter;
        private TargetObjectModel selectedRecipeObject;
        private GraphicObjectBindingSelectorViewModel.TargetPropertyViewModel selectedRecipeProperty;
        /// <summary>
        /// Read only in SelectRespectiveProperty, which overwrites it before testing it.
        /// </summary>
        private bool isPrepareUIRequired;

        #endregion
        #region Public Properties

        public ObservableCollection<TargetObjectModel> RecipeObjects { get; set; } = new ObservableCollection<TargetObjectModel>();
        public ObservableCollection<GraphicObjectBindingSelectorViewModel.TargetPropertyViewModel> RecipeProperties { get; set; } = new ObservableCollection<GraphicObjectBindingSelectorViewModel.TargetPropertyViewModel>();

        #endregion
        #region Constructors

        public RecipeBindingSelectorViewModel(ITargetService service, IFactoryAggregator factories, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, ILocalizationFactory localizationFactory) : base(service, factories, propertyMarkerContainer, unityContainer)
        {
            this.localizationFactory = localizationFactory;
            DialogTitle = this.localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.RecipeSelectorTitle);
            SelectedBindType = "Recipe";
            // Replaces the collection made by the property initializer, so anything holding the
            // earlier instance no longer sees updates.
            RecipeObjects = new ObservableCollection<TargetObjectModel>();
        }

        #endregion
        #region Properties

        /// <summary>
        /// A changed filter rebuilds the whole tree, so each model's visibility is computed again
        /// from the new text.
        /// </summary>
        public override string Filter
        {
            get { return filter; }
            set
            {
                if (filter != value)
                {
                    filter = value;
                    isPrepareUIRequired = false;
                    InitializeInternal();
                    isPrepareUIRequired = true;
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }

        public TargetObjectModel SelectedRecipeObject
        {
            // With nothing selected, the getter falls back to the first root, which is the recipe
            // control model. The backing field stays null in that case.
            get
            {
                if (selectedRecipeObject != null)
                {
                    return selectedRecipeObject;
                }

                return RecipeObjects.FirstOrDefault();
            }
            set
            {
                // Assigning a new object refills RecipeProperties. Callers that select a property
                // by name rely on this, so they must set the object first.
                if (SetProperty(ref selectedRecipeObject, value))
                {
                    selectedRecipeObject = value;
                    PopulateRecipeProperties();
                    OnPropertyChanged(nameof(SelectedRecipeObject));
                }
            }
        }
        public GraphicObjectBindingSelectorViewModel.TargetPropertyViewModel SelectedRecipeProperty
        {
            get
            {
                return selectedRecipeProperty;
            }
            set
            {
                if (SetProperty(ref selectedRecipeProperty, value))
                {
                    selectedRecipeProperty = value;
                    // Notifies listeners with the current object and the chosen property, or a
                    // null property when the selection is cleared.
                    OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(SelectedRecipeObject, selectedRecipeProperty?.Property, null));
                }
            }
        }
        protected override IntellisenseFilterType IntellisenseType => IntellisenseFilterType.RecipePlacement;
        /// <summary>
        /// The setter raises the change notification even when the value is the same.
        /// </summary>
        public bool IsNoResultsMessageVisible
        {
            get
            {
                return _isNoResultsMessageVisible;
            }
            set
            {
                _isNoResultsMessageVisible = value;
                OnPropertyChanged(nameof(IsNoResultsMessageVisible));
            }
        }

        #endregion
        #region Methods

        public override IDictionary<string, object> CreateBindingSource(string propertyString, string mode, IPropertyValue fallbackValue)
        {
            if (SelectedRecipeObject != null && !(SelectedRecipeObject.PropertyObjectRoot is IIngredient) && !string.IsNullOrEmpty(propertyString))
            {
                string[] recipeParts = propertyString.Split('.');
                if (recipeParts.Length >= recipePartsCount && RecipeObjects.Any())
                {
                    var recipeObj = RecipeObjects.Select(x => x.ChildObjects.FirstOrDefault(c => c.Name.Equals(recipeParts[0]))).Select(x => x?.ChildObjects.FirstOrDefault(y => y.Name.Equals(recipeParts[1]))).Select(x => x?.ChildObjects.FirstOrDefault(y => y.Name.Equals(recipeParts[2])))
                        .ToObservableCollection();
                    // Takes the result found under the first root. A failed lookup yields null,
                    // and the getter then falls back to the root.
                    SelectedRecipeObject = recipeObj.First();
                }
            }

            // The ingredient argument is non-null only when the selected object is an ingredient.
            return TargetService.RecipeService.GetBindingDictionary(propertyString, mode, fallbackValue, SelectedRecipeObject?.Type, SelectedRecipeObject?.PropertyObjectRoot as IIngredient);
        }

        protected override void InitializeInternal()
        {
            DialogTitle = localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.RecipeSelectorTitle);
            InitializeRecipeTreeView();
        }


        protected override void SelectRespectiveProperty()
        {
            // An "Expression" target skips path restoration and just selects the first root.
            if (BindablePropertyObject?.Name == "Expression")
            {
                isPrepareUIRequired = false;
            }
            else
            {
                isPrepareUIRequired = true;
            }
            if (isPrepareUIRequired)
            {
                PrepareUI();
                OnPropertyChanged(() => SelectedRecipeObject);
            }
            else
            {
                SelectedRecipeObject = RecipeObjects?.FirstOrDefault();
            }

            // Raised at the end so the view rereads the tree and both selections after either
            // branch.
            OnPropertiesChanged();
        }

        /// <summary>
        /// Walks the tree by path names, one level per call. The list is shortened in place, and
        /// the walk stops when only one name is left, so that name stays as the property. For
        /// ["F","G","Prop"], it finds F under the root, recurses with ["G","Prop"], finds G and
        /// returns it. Only the first candidate is checked. Any missing name yields null. An empty
        /// list throws on First, so callers pass at least one name.
        /// </summary>
        private TargetObjectModel GetRecipeObject(ObservableCollection<TargetObjectModel> recipeObjects, List<string> items)
        {
            TargetObjectModel foreignRecipeObject = null;
            var _items = items;
            var alo = recipeObjects.Select(x => x.ChildObjects.FirstOrDefault(c => c.Name.Equals(_items.First()))).ToObservableCollection();
            if (alo != null && alo.Count > 0 && alo[0] != null)
            {
                _items.RemoveAt(0); // get rid of the object we have walked
                if (_items.Count > 1)
                {
                    foreignRecipeObject = GetRecipeObject(alo, _items);
                }
                else
                {
                    return alo.First();
                }
            }
            return foreignRecipeObject;
        }

        private void InitializeRecipeTreeView()
        {
            // Starts visible and is cleared by SetMessageVisibility as soon as any group, family
            // or the root ends up visible.
            IsNoResultsMessageVisible = true;
            RecipeObjects.Clear();
            var freckleObjects = new TargetObjectModel(TargetService.RecipeService.RecipeControl, TargetService.RecipeService.RecipeControl.Name, filter) { BaseType = "Recipe", Type = "RecipeControl" };
            RecipeObjects.Add(freckleObjects);
            foreach (var recipeFamily in TargetService?.RecipeService?.RecipeFamilies)
            {
                var targetObject = new TargetObjectModel(recipeFamily, recipeFamily.Name, filter);
                // Children are added before their parent's visibility is set, because
                // SetFilterVisibility derives it from them.
                foreach (var recipeGroup in recipeFamily.Groups)
                {
                    var target = new TargetObjectModel(recipeGroup, recipeGroup.Name, filter);
                    foreach (var ingredient in recipeGroup.Ingredients)
                    {
                        // Ingredient models keep whatever VisibleOnTree they were constructed
                        // with. Visibility reaches the message only through their group.
                        TargetObjectModel targetProduct = new TargetObjectModel(ingredient, ingredient.Name, filter);
                        target.ChildObjects.Add(targetProduct);
                    }
                    SetFilterVisibility(target);
                    targetObject.ChildObjects.Add(target);
                    SetMessageVisibility(target);
                }
                SetFilterVisibility(targetObject);
                freckleObjects.ChildObjects.Add(targetObject);
                SetMessageVisibility(targetObject);
            }
            SetFilterVisibility(freckleObjects);
            SetMessageVisibility(freckleObjects);
        }

        private void SetMessageVisibility(TargetObjectModel model)
        {
            if (IsNoResultsMessageVisible && model.VisibleOnTree)
            {
                IsNoResultsMessageVisible = false;
            }
        }

        private void OnPropertiesChanged()
        {
            OnPropertyChanged(nameof(Filter));
            OnPropertyChanged(nameof(RecipeObjects));
            OnPropertyChanged(nameof(SelectedRecipeObject));
            OnPropertyChanged(nameof(RecipeProperties));
            OnPropertyChanged(nameof(SelectedRecipeProperty));
        }
        private void PopulateRecipeProperties()
        {
            RecipeProperties.Clear();

            // Reads the field rather than the property, so the root fallback in the getter yields
            // an empty list.
            if (selectedRecipeObject != null && selectedRecipeObject.Properties is { })
            {
                // Only leaf properties that pass CanShowProperty are offered.
                PropertiesOf(selectedRecipeObject).Where(CanShowProperty).ForEach(p => { RecipeProperties.Add(new GraphicObjectBindingSelectorViewModel.TargetPropertyViewModel(p)); });

                if (IsDefaultSelectionEnabled)
                {
                    SelectedRecipeProperty = RecipeProperties.FirstOrDefault();
                }
            }
        }

        private void PrepareUI()
        {
            bindingTarget = BindablePropertyObject;
            string recipeTreePath = bindingTarget?.Binding?.ElementName;
            // Without a binding target, the cross-reference search text serves as the path.
            if (bindingTarget == null && !string.IsNullOrEmpty(CrossReferenceSearchText))
            {
                recipeTreePath = CrossReferenceSearchText;
            }
            var pathParts = recipeTreePath?.Split('.')?.ToList();
            TargetObjectModel foreignRecipeObject = null;
            if (pathParts != null && pathParts.Count > 0)
            {
                // GetRecipeObject shortens a copy of this list, so the property name stays its
                // last element.
                foreignRecipeObject = GetRecipeObject(RecipeObjects, pathParts.ToList());
            }
            if (foreignRecipeObject != null)
            {
                // The object is set first so that RecipeProperties is filled before the property
                // is looked up by name.
                SelectedRecipeObject = foreignRecipeObject;//selecting the object
                SelecteProperty(pathParts.Last()); // selecting the property
            }
            else
            {
                // An unresolved path still tries to select its last segment as a property of the
                // root.
                SelectedRecipeObject = RecipeObjects.FirstOrDefault();// default object is the recipe control
                if (pathParts != null && pathParts.Count > 0)
                {
                    SelecteProperty(pathParts.Last()); // selecting the property
                }

            }
        }
        private IEnumerable<IProperty> PropertiesOf(IPropertyObject propObj)
        {
            if (propObj == null)
            {
                return new List<IProperty>();
            }

            // Keeps only properties with no children, so the user can pick only values that can be
            // bound directly.
            var properties = PropertyExtensions.EnumerateProperties(propObj).Where(p => !p.Children.Any());
            return properties;
        }


        private void SelecteProperty(string propertyName)
        {
            // An unmatched name falls back to the first property. That is null when the list is
            // empty, which clears the selection.
            var pro = RecipeProperties?.Where(x => x.Name == propertyName).FirstOrDefault();
            if (pro != null)
            {
                SelectedRecipeProperty = pro;
            }
            else
            {
                SelectedRecipeProperty = RecipeProperties.FirstOrDefault();
            }
        }
        private void SetFilterVisibility(TargetObjectModel model)
        {
            // Only raises visibility. A model already visible stays visible whatever its children
            // are.
            if (!model.VisibleOnTree)
            {
                model.VisibleOnTree = model.ChildObjects.Any(x => x.VisibleOnTree);
            }
        }
            #endregion
    }
}
