/*
 * Connects the recipe entries of the universe tree to application-wide events, and the constructor
 * subscribes to all of them at once. A project-creating event resolves the universe view model,
 * adds a named RecipeUniverseItemViewModel to it and fills its data, and the closing event clears
 * and removes that view model. Navigation events search its ModuleData for a family, group or end
 * item, select it and call OnSingleClicked. They can also publish a RecipeFeedbackSelectedEvent
 * carrying ingredient, recipe and property details. Both view-model fields stay null until a
 * project is created, so the navigation and close handlers depend on that order.
 */
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.RelayCommands;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.Recipe.ViewModels;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Models.Recipe;

namespace Bellero.Modules.Recipe
{
    public class RecipeScreenController : ScreenControllerBase
    {
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Set by the project-creating handler and read by the navigation and close handlers.
        /// </summary>
        private RecipeUniverseItemViewModel recipeUniverseViewModel;
        private IUniverseViewModel universeViewModel;
        public RecipeScreenController(IRegionManager regionManager, IEventAggregator eventAggregator, IUnityContainer presentationConductor, IMainViewModel mainViewModel)
            : base(regionManager, eventAggregator, presentationConductor, mainViewModel)
        {
            this.eventAggregator = eventAggregator;
            SubscribeToEvents();
            
        }

        /// <summary>
        /// Returns the first item whose family Model has the given ID. Items that are not
        /// RecipeUniverseItem or have no Model are skipped, and null is returned when nothing
        /// matches.
        /// </summary>
        private IUniverseItem GetRecipeFamilyUniverseItem(ObservableCollection<IUniverseItem> universeItems, int familyID)
        {
            return universeItems.FirstOrDefault(alarmUniverseItem => (alarmUniverseItem as RecipeUniverseItem)?.Model != null && ((RecipeUniverseItem)alarmUniverseItem).Model.ID == familyID) as RecipeUniverseItem;

        }

        /// <summary>
        /// Same search as the family lookup, but it matches GroupModel.ID and is applied to a
        /// family's Children.
        /// </summary>
        private IUniverseItem GetRecipeGroupUniverseItem(ObservableCollection<IUniverseItem> universeItems, int groupID)
        {
            return universeItems.FirstOrDefault(recipeUniverseItem => (recipeUniverseItem as RecipeUniverseItem)?.GroupModel != null && ((RecipeUniverseItem)recipeUniverseItem).GroupModel.ID == groupID) as RecipeUniverseItem;
        }

        private void HandleNavigateToRecipeControlView(FeedbackNavigationEventArgs obj)
        {
            // Only an item of type RecipeUniverseItem with the end item type counts; if none
            // exists, the event is ignored.
            IUniverseItem endUniverseitem = recipeUniverseViewModel.ModuleData.FirstRefOrDefault(x => x is RecipeUniverseItem && ((x as RecipeUniverseItem)).ItemType == RecipeUniverseItems.EndUniverseItem);
            if (endUniverseitem != null)
            {
                // The recipe view model is made the selected universe entry before the item is
                // added, marked and clicked inside it.
                universeViewModel.SetSelectedItem(recipeUniverseViewModel);

                recipeUniverseViewModel.SelectedItems.Add(endUniverseitem);

                endUniverseitem.IsSelected = true;

                recipeUniverseViewModel.OnSingleClicked(endUniverseitem);
            }
        }

        private void HandleRecipeNavigateView(FeedbackNavigationEventArgs obj)
        {
            // Resolved on each call, which returns the instance RecipeModule registered.
            IRecipeService recipeService = container.Resolve<IRecipeService>();
            RecipeFeedbackItem recipeFeedbackItem = obj.FeedbackItem as RecipeFeedbackItem;
            // Feedback of another type, or feedback the recipe service reports as an invalid
            // error, causes no navigation.
            if(recipeFeedbackItem!=null && !recipeService.IsInvalidError(recipeFeedbackItem))
            {
                IUniverseItem recipeUniverseItem = GetRecipeFamilyUniverseItem(recipeUniverseViewModel.ModuleData, recipeFeedbackItem.FamilyID);
                if(recipeUniverseItem !=null)
                {
                    universeViewModel.SetSelectedItem(recipeUniverseViewModel);
                    // A GroupID below 1, for example 0, targets only the family, so the family
                    // item is selected and handling stops.
                    if(recipeFeedbackItem.GroupID<1)
                    {
                        recipeUniverseViewModel.SelectedItems.Add(recipeUniverseItem);
                        recipeUniverseItem.IsSelected = true;
                        recipeUniverseViewModel.OnSingleClicked(recipeUniverseItem);
                        return;
                    }

                    if (recipeUniverseItem.Children.Any())
                    {
                        // Only the family's direct children are searched. If no child has the
                        // group ID, nothing is selected inside the recipe view model.
                        IUniverseItem subGroupUniverseItem = GetRecipeGroupUniverseItem(recipeUniverseItem.Children, recipeFeedbackItem.GroupID);
                        if (subGroupUniverseItem != null)
                        {
                            recipeUniverseViewModel.SelectedItems.Add(subGroupUniverseItem);
                            subGroupUniverseItem.IsSelected = true;
                            recipeUniverseViewModel.OnSingleClicked(subGroupUniverseItem);
                            // The payload is published only when there is an ingredient name or a
                            // positive recipe ID. For example, GroupID 3 with RecipeID 0 and an
                            // empty IngredientName selects group 3 and publishes nothing.
                            if (!string.IsNullOrEmpty(recipeFeedbackItem.IngredientName) || recipeFeedbackItem.RecipeID > 0)
                            {
                                var feedbackPayload = new RecipeFeedbackSelectedEventArgs()
                                {
                                    IngredientName = recipeFeedbackItem.IngredientName,
                                    RecipeID = recipeFeedbackItem.RecipeID,
                                    PropertyName = recipeFeedbackItem.PropertyName
                                };
                                eventAggregator.GetEvent<RecipeFeedbackSelectedEvent>()?.Publish(feedbackPayload);
                            } 
                        }

                    }
                    
                    
                }
            }
        }
        protected override void OnClosedProject(object sender)
        {
            // Recipe data is cleared and removed from the universe before the base class handles
            // the close.
            recipeUniverseViewModel.Clear();
            universeViewModel.Remove(recipeUniverseViewModel);
            base.OnClosedProject(sender);
        }

        /// <summary>
        /// Item1 chooses between region views followed by a preview and plain on-demand views;
        /// Item2 is passed to whichever is chosen.
        /// </summary>
        private void ShowRecipeEditor(Tuple<bool, string> item)
        {
            if (item.Item1)
            {
                AddOnDemandRegionViews(item.Item2);
                AddPreview();
            }
            else
            {
                AddOnDemandViews(item.Item2);
            }
        }

        private void SubscribeToEvents()
        {
            eventAggregator.GetEvent<ShowRecipeEditorViewEvent>()?.Subscribe(ShowRecipeEditor);
            eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(OnClosedProject);
            // Runs on every project creation, resolving the universe view model and the recipe
            // view model by its registered name. If the universe resolve yields null, the recipe
            // field keeps its earlier value.
            eventAggregator.GetEvent<ProjectCreatingEvent>()?.Subscribe((s) =>
            {
                universeViewModel = container.Resolve<IUniverseViewModel>();
                if (universeViewModel != null)
                {
                    recipeUniverseViewModel = container.Resolve<RecipeUniverseItemViewModel>("RecipeUniverseItemViewModel");
                    universeViewModel.Add(recipeUniverseViewModel);
                    recipeUniverseViewModel.PrepareUniverseData(string.Empty,null);
                }
            });  

            eventAggregator.GetEvent<NavigateToRecipeViewEvent>()?.Subscribe(HandleRecipeNavigateView);
            eventAggregator.GetEvent<NavigateToRecipeControlViewEvent>()?.Subscribe(HandleNavigateToRecipeControlView);
        }
    }
}
