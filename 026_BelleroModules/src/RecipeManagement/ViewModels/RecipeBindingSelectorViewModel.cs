/*
 * Lets the user pick a binding source and property, either the single recipe control or an
 * ingredient reached through a family → group → paged ingredient grid drill-down.
 * InitializeAsyncOverride loads the families and the recipe control, then tries to restore the
 * initial binding; if that fails it falls back to family mode. After that, selecting a family
 * loads its groups, selecting a group filters the ingredient page source, and a grid selection
 * sets the selected item. GetBindingText builds the dotted binding path. The _initializing flag is
 * shared by all the selection setters and suppresses their follow-on loading while initialization
 * restores state by hand.
 */
namespace Bellero.Modules.RecipeManagement.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Controls;
    using Bellero.Core.DataVirtualization;
    using Bellero.Core.Localization;
    using Bellero.Core.TabManagement;
    using Bellero.ThemesShared.Controls;
    using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
    using Domain.Core.BindingSystem;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.RecipeManagement;
    using Shared.Extensions;
    using UI.Shared.Common;

    #endregion

    /// <summary>
    /// Two mutually exclusive modes, IsControlSelected and IsFamilySelected, decide whether
    /// searches filter the recipe control's properties or the ingredient grid.
    /// </summary>
    public sealed class RecipeBindingSelectorViewModel : BindingSourceAndPropertySelectorViewModelBase, IDataGridViewModelBase
    {
        /// <summary>
        /// Assigned in InitializeAsyncOverride, so every method that queries recipes depends on
        /// initialization having run first.
        /// </summary>
        private IRecipeService _recipeService;
        private bool _isFamilySelected;
        private bool _isControlSelected;
        private SelectionInfo _dataGridSelectionInfo;

        private ItemsSourceProvider<Ingredient, IRecipeService> _pageSource;
        private RecipeControl _recipeControl;
        private IList<NameIdPair> _recipeFamilies;
        private IList<NameIdPair> _recipeGroups;
        private NameIdPair _selectedRecipeFamily;
        private NameIdPair _selectedRecipeGroup;
        /// <summary>
        /// True only while InitializeAsyncOverride runs; it makes the selection setters store their
        /// value without triggering loads, searches or the other flag.
        /// </summary>
        private bool _initializing;
        private bool _showNoIngredientFoundMessage;
        private bool _showNoRecipeControlFoundMessage;

        public RecipeBindingSelectorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider,
                                                                                                                                        serviceClientFactory)
        {
            // Computed once here because the property is get-only.
            this.SearchWatermark = GetWatermarkText();
        }

        public override bool IsSearchSupported => true;

        protected override bool UsePropertyStore => true;

        public IBaseGrid BaseGrid { get; set; }

        public RangeCollection SelectedRanges { get; set; }

        public override string SearchWatermark { get; }

        public SelectionInfo DataGridSelectionInfo
        {
            get => this._dataGridSelectionInfo;
            set => this.SetProperty(ref this._dataGridSelectionInfo, value);
        }

        /// <summary>
        /// Page source.
        /// </summary>
        public ItemsSourceProvider<Ingredient, IRecipeService> PageSource { get => this._pageSource; private set => this.SetProperty(ref this._pageSource, value); }

        /// <summary>
        /// Gets or sets a value indicating whether is control selected.
        /// </summary>
        /// <value><c>true</c> if is control selected; otherwise, <c>false</c>.</value>
        public bool IsControlSelected
        {
            get => this._isControlSelected;
            set
            {
                // Only a real change to true does anything further; clearing the flag or setting
                // it during initialization just stores it. So when the line below sets
                // IsFamilySelected to false, that setter returns early and the two setters never
                // recurse into each other.
                if (!this.SetProperty(ref this._isControlSelected, value) || !value || this._initializing)
                {
                    return;
                }

                this.IsFamilySelected = !value;
                // The returned task is not awaited, so the message reset and search below run
                // before the recipe control becomes the selected item.
                this.SetSelectedRecipeControlAsync();
                this.ShowNoIngredientFoundMessage = false;
                
                // Re-runs the current search text so that it now filters the recipe control's
                // properties instead of ingredients.
                if (!string.IsNullOrEmpty(this.PageSource.SearchText))
                {
                    this.Search(this.PageSource.SearchText);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is family selected.
        /// </summary>
        /// <value><c>true</c> if is family selected; otherwise, <c>false</c>.</value>
        public bool IsFamilySelected
        {
            get => this._isFamilySelected;
            set
            {
                if (!this.SetProperty(ref this._isFamilySelected, value) || !value || this._initializing)
                {
                    return;
                }

                this.IsControlSelected = !value;
                // Choosing the first family starts a chain: its setter loads groups, the first
                // group is picked, and that group filters the ingredient list. With no families
                // this yields null, and the groups are cleared.
                this.SelectedRecipeFamily = this.RecipeFamilies.FirstOrDefault();
                this.ShowNoRecipeControlFoundMessage = false;

                if (!string.IsNullOrEmpty(this.PageSource.SearchText))
                {
                    this.Search(this.PageSource.SearchText);
                }
            }
        }

        public RecipeControl RecipeControl
        {
            get => this._recipeControl;
            private set => this.SetProperty(ref this._recipeControl, value);
        }

        public IList<NameIdPair> RecipeFamilies
        {
            get => this._recipeFamilies;
            private set => this.SetProperty(ref this._recipeFamilies, value);
        }

        public IList<NameIdPair> RecipeGroups
        {
            get => this._recipeGroups;
            private set => this.SetProperty(ref this._recipeGroups, value);
        }

        public NameIdPair SelectedRecipeFamily
        {
            get => this._selectedRecipeFamily;
            set
            {
                // The follow-up below runs even when SetProperty reports no change, so assigning
                // the same family again reloads its groups.
                this.SetProperty(ref this._selectedRecipeFamily, value);
                
                if (!this._initializing)
                {
                    this.SetSelectedRecipeFamilyAsync();
                }
            }
        }

        public NameIdPair SelectedRecipeGroup
        {
            get => this._selectedRecipeGroup;
            set
            {
                this.SetProperty(ref this._selectedRecipeGroup, value);
                
                if (!this._initializing)
                {
                    // Outside initialization, every assignment, including null, rebuilds the
                    // ingredient filter and refreshes the grid.
                    this.UpdateIngredientsList();
                }
            }
        }

        public bool ShowNoIngredientFoundMessage
        {
            get => this._showNoIngredientFoundMessage;
            private set => this.SetProperty(ref this._showNoIngredientFoundMessage, value);
        }

        public bool ShowNoRecipeControlFoundMessage
        {
            get => this._showNoRecipeControlFoundMessage;
            private set => this.SetProperty(ref this._showNoRecipeControlFoundMessage, value);
        }
        
        /// <summary>
        /// Order matters: the service and page source must exist before the initial binding is
        /// restored, because the restore code filters and refreshes PageSource. The finally block
        /// runs even if a query throws, so the view always ends in a usable mode.
        /// </summary>
        public override async Task InitializeAsyncOverride()
        {
            var isSourceSelected = false;

            try
            {
                this._initializing = true;
                this._recipeService = this.ServiceClientFactory.GetInstance<IRecipeService>(this.Options.StoreInfo);
                var appEnvService = this.UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

                // CreateIngredientItem wraps each fetched Ingredient in an IngredientItem, which
                // SelectedItemsChanged later expects to find in the grid.
                this.PageSource = new ItemsSourceProvider<Ingredient, IRecipeService>(this.Options.StoreInfo,
                                                                                      this.ServiceClientFactory,
                                                                                      appEnvService,
                                                                                      CreateIngredientItem)
                {
                    IsParentFilterRequired = true
                };
                
                //Find all available recipe families
                var recipeFamilyPairs = await this._recipeService.GetNamesAndIdsAsync<RecipeFamily>().ToListAsync().ConfigureAwait(true);
                this.RecipeFamilies = recipeFamilyPairs;

                // Only the first recipe control returned is kept; if there is none, RecipeControl
                // stays null.
                this.RecipeControl = await this._recipeService.GetByFilterAsync<RecipeControl>().FirstOrDefaultAsync().ConfigureAwait(true);
                
                // For a property binding whose initial value is also a property binding, the
                // primary source is restored; in every other case the initial binding source is
                // used.
                var source = this.Options.BindingType == BindingType.PropertyBinding && this.Options.InitialBindingValue?.BindingType == BindingType.PropertyBinding
                                 ? this.Options.PrimaryBindingSource
                                 : this.Options.InitialBindingSource;

                if (source != null && source.ObjectId != null)
                {
                    isSourceSelected = await this.IsSourceSelectedAsync(source).ConfigureAwait(true);
                }
                else
                {
                    // With no source object, an initial value whose binding text is empty still
                    // counts as restored, so the default family mode below is not forced.
                    if (this.Options.InitialBindingValue != null &&
                        string.IsNullOrEmpty(this.Options.InitialBindingValue.BindingText))
                    {
                        isSourceSelected = true;
                    }
                }
            }
            finally
            {
                // The flag is cleared before the fallback so these assignments run their full
                // cascade. IsControlSelected is set to false first, and then setting
                // IsFamilySelected to true selects the first family.
                this._initializing = false;

                if (!isSourceSelected)
                {
                    this.IsControlSelected = false;
                    this.IsFamilySelected = true;
                }
            }
        }

        private async Task<bool> IsSourceSelectedAsync(BindingSource source)
        {
            // Only recipe-control and ingredient sources can be restored; any other object type
            // yields false, which sends initialization to the family-mode fallback.
            return source.ObjectId.HasValue && source.ObjectType switch
            {
                ObjectType.RecipeControl => await this.SetInitialRecipeControlAsync(source.PropertyFullName).ConfigureAwait(true),
                ObjectType.Ingredient => await this.SetInitialIngredientAsync(source.ObjectId.Value, source.PropertyFullName).ConfigureAwait(true),
                _ => false
            };
        }

        private async Task<bool> SetInitialIngredientAsync(Guid ingredientId, string property)
        {
            // Gets just the group id of the ingredient; an unknown ingredient yields null, and the
            // restore gives up.
            var groupId = await this._recipeService.GetByFilterAsync<Ingredient, Guid?>(i => i.UniqueId == ingredientId,
                                                                                        i => i.GroupId)
                                                   .FirstOrDefaultAsync()
                                                   .ConfigureAwait(true);
            if (!groupId.HasValue)
            {
                return false;
            }

            var familyId = await this._recipeService.GetByFilterAsync<RecipeGroup, Guid?>(i => i.UniqueId == groupId, i => i.FamilyId)
                                                    .FirstOrDefaultAsync()
                                                    .ConfigureAwait(true);
            if (!familyId.HasValue)
            {
                return false;
            }

            // This runs while _initializing is true, so these setters only store values; the
            // groups and filter are therefore loaded explicitly below, not through the setter
            // chain.
            this.IsControlSelected = false;
            this.IsFamilySelected = true;

            this.SelectedRecipeFamily = this.RecipeFamilies.FirstOrDefault(f => f.UniqueId == familyId);
            // Loads the groups for the ingredient's own family directly, because the
            // SelectedRecipeFamily setter skipped that during initialization.
            this.RecipeGroups = await this._recipeService.GetNamesAndIdsAsync<RecipeGroup>(g => g.FamilyId == familyId).ToListAsync().ConfigureAwait(true);
            this.SelectedRecipeGroup = this.RecipeGroups.FirstOrDefault(g => g.UniqueId == groupId);

            // Restricts the grid to the ingredient's group so the ingredient can be found by index
            // after the refresh.
            this.PageSource.ClearAdditionalFilters();
            this.PageSource.AddAdditionalFilter(new PageFilterItem(nameof(Ingredient.GroupId),
                                                                   new[]
                                                                   {
                                                                       groupId
                                                                   }));

            this.SelectedProperty = property;

            // Wraps the async method as a plain callback for RequestRefresh, and its task is
            // discarded.
            void RefreshCallback()
            {
                _ = this.RefreshCallback(ingredientId, property);
            }

            this.PageSource.RequestRefresh(RefreshCallback, false);

            return true;
        }

        private async Task RefreshCallback(Guid ingredientId, string property)
        {
            // Finds where the ingredient sits in the refreshed paged source.
            var index = await this.PageSource.GetIndexByIdAsync(ingredientId).ConfigureAwait(true);

            // Written as a negated comparison so that a null index also returns early: null >= 0
            // is false, so the negation is true.
            if (!(index >= 0))
            {
                return;
            }

            this.SelectedRanges?.Clear();
            // Selecting the row by index lets the grid show the restored ingredient;
            // SelectedProperty is set again after that.
            this.DataGridSelectionInfo = new SelectionInfo((int) index);
            this.SelectedProperty = property;
            // Keeps the current binding text when there is no initial binding value or its text is
            // null.
            this.BindingText = this.Options.InitialBindingValue?.BindingText ?? this.BindingText;
        }

        private async Task<bool> SetInitialRecipeControlAsync(string property)
        {
            // During initialization these flag setters only store values, so the recipe control is
            // selected explicitly and awaited before the saved property is applied.
            this.IsControlSelected = true;
            this.IsFamilySelected = false;
            await this.SetSelectedRecipeControlAsync().ConfigureAwait(true);
            this.SelectedProperty = property;

            return true;
        }

        private Task SetSelectedRecipeControlAsync()
        {
            // The property is cleared before switching items; SetInitialRecipeControlAsync puts
            // the saved property back after this completes.
            this.SelectedProperty = null;

            return this.SetSelectedItemAsync(this._recipeControl);
        }

        private async Task SetSelectedRecipeFamilyAsync()
        {
            // With no family, the groups are cleared; setting the group to null (outside
            // initialization) rebuilds the grid without a group filter.
            if (this.SelectedRecipeFamily == null)
            {
                this.RecipeGroups = null;
                this.SelectedRecipeGroup = null;

                return;
            }

            // Loads the groups of the selected family, then selects the first one, which triggers
            // UpdateIngredientsList. An empty list gives a null group.
            this.RecipeGroups = await this._recipeService.GetNamesAndIdsAsync<RecipeGroup>(g => g.FamilyId == this.SelectedRecipeFamily.UniqueId)
                                         .ToListAsync()
                                         .ConfigureAwait(true);
            this.SelectedRecipeGroup = this.RecipeGroups.FirstOrDefault();
        }

        /// <summary>
        /// Clears the grid selection and selected item so that no ingredient from the previous
        /// group stays selected. It then reapplies the group filter, if any, and refreshes.
        /// </summary>
        private void UpdateIngredientsList()
        {
            this.SelectedRanges?.Clear();
            this.PageSource.ClearAdditionalFilters();
            this.SelectedItem = null;

            if (this.SelectedRecipeGroup != null)
            {
                this.PageSource.AddAdditionalFilter(new PageFilterItem(nameof(Ingredient.GroupId),
                                                                       new[]
                                                                       {
                                                                           this.SelectedRecipeGroup.UniqueId
                                                                       }));
            }

            this.PageSource.RequestRefresh();
        }

        /// <summary>
        /// In control mode the search text filters the property list. In family mode it deselects
        /// the item, clears the property filter and searches ingredients. PageSource.SearchText is
        /// set in both modes.
        /// </summary>
        public override void Search(string searchText)
        {
            if (this.PageSource == null)
            {
                return;
            }

            this.SelectedRanges.Clear();
            
            if (this.IsControlSelected)
            {
                this.PropertyFilter = searchText;
            }

            if (this.IsFamilySelected)
            {
                this.SelectedItem = null;
                this.PropertyFilter = null;
            }
            
            this.PageSource.SearchText = searchText;

            // Runs after the refresh completes. For example, a non-blank search in family mode
            // whose filtered count is 0 shows the no-ingredient message, and a non-blank search in
            // control mode with no matching properties shows the no-recipe-control message.
            async void OperationCompletedCallback()
            {
                var showNoIngredientMessage = !string.IsNullOrWhiteSpace(searchText) &&
                                              this.IsFamilySelected &&
                                              await this.PageSource.GetCountAsync(this.PageSource.PageFilters).ConfigureAwait(true) < 1;
                this.ShowNoIngredientFoundMessage = showNoIngredientMessage;

                this.ShowNoRecipeControlFoundMessage = !string.IsNullOrWhiteSpace(searchText) && this.IsControlSelected && this.Properties.Count < 1;
            }

            this.PageSource.RequestRefresh(OperationCompletedCallback);
        }

        private static string GetWatermarkText()
        {
            var ingredientsText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TXT_RECIPE_INGREDIENTS");
            var recipeText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TBL_TOOLBAR_LABEL_RECIPE");
            var controlText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TXT_RECIPE_CONTROL");

            // Joins three localized texts as first + " / " + second + " " + third.
            return ingredientsText + " / " + recipeText + " " + controlText;
        }

        protected override string GetBindingText(PropertyObject source, string property)
        {
            // A recipe control named "RC" with property "Speed" gives "$RecipeControl.RC.Speed".
            // An ingredient gives "$Ingredient.Family.Group.Name.Property", built from the current
            // family and group names. A null source or other type gives null.
            return source?.Type switch
            {
                ObjectType.RecipeControl => JoinBindingTexts("$RecipeControl", source.Name, property),
                ObjectType.Ingredient => JoinBindingTexts("$Ingredient", this.SelectedRecipeFamily.Name, this.SelectedRecipeGroup.Name, source.Name, property),
                _ => null
            };
        }

        private static string JoinBindingTexts(params string[] bindingTextParts)
        {
            // Null or empty parts are dropped before joining, so ("$RecipeControl", "", "Speed")
            // becomes "$RecipeControl.Speed" rather than containing "..".
            return string.Join(char.ToString('.'), bindingTextParts.Where(t => !string.IsNullOrEmpty(t)));
        }

        /// <summary>
        /// Ignored in control mode, because there the selected item is the recipe control. Only the
        /// first selected row counts; a null collection or no selection yields -1 and returns.
        /// </summary>
        public async void SelectedItemsChanged(RangeCollection selectedItems)
        {
            if (this.IsControlSelected)
            {
                return;
            }

            var selectionIndex = selectedItems?.GetFirstSelectionIndexOrDefault(-1) ?? -1;

            // Rows that are not IngredientItem instances leave the selection unchanged.
            if (selectionIndex < 0 || this.BaseGrid.GetItemByIndex(selectionIndex) is not IngredientItem selectedItem)
            {
                return;
            }

            await this.SetSelectedItemAsync(selectedItem.PropertyObject).ConfigureAwait(true);
        }

        public void RefreshView()
        {
            // Does nothing before initialization has created PageSource.
            this.PageSource?.RequestRefresh();
        }

        /// <summary>
        /// Passed to ItemsSourceProvider as the factory that turns each Ingredient into a grid row.
        /// </summary>
        private static GridViewItem CreateIngredientItem(Ingredient ingredient)
        {
            return new IngredientItem(ingredient);
        }
    }
}
