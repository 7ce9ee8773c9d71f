/*
 * Wraps one ingredient's recipe value for data binding and reports edits through the Prism event
 * aggregator. Values set through the RecipeValue setter publish a RecipeValueChanged event.
 * UpdateRecipeValue stores an incoming value and only raises PropertyChanged, so values pushed in
 * from elsewhere are not published again.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.Recipe.ViewModels
{
    public sealed class RecipeValueViewModel : BindableBase
    {
        #region fields

        private string _recipeValue;
        private readonly IIngredient ingredient;
        private readonly IEventAggregator mEventAggregator;
        public int FamilyID;
        public int GroupID;
        public int RecipeID;

        #endregion Fields

        #region Constructor
        public RecipeValueViewModel(IIngredient ingredient, int familyId, int groupId, int recipeId, string recipeValue, IEventAggregator eventAggregator)
        {
            mEventAggregator = eventAggregator;
            FamilyID = familyId;
            GroupID = groupId;
            RecipeID = recipeId;
            this.ingredient = ingredient;
            _recipeValue = recipeValue;
        }

        /// <summary>
        /// This skips SetProperty and publishes nothing. It raises PropertyChanged even when the
        /// value is unchanged, which refreshes bound views without echoing the update to
        /// subscribers.
        /// </summary>
        public void UpdateRecipeValue(string recipeValue)
        {
            _recipeValue = recipeValue;
            OnPropertyChanged(() => RecipeValue);
        }

        #endregion Constructor

        #region Properties

        public string RecipeValue
        {
            get { return _recipeValue; }
            set
            {
                // SetProperty returns false when the new string equals the stored one, so
                // assigning the same value publishes no event.
                if (SetProperty(ref _recipeValue, value))
                {
                    // ingredient.Name is read at the moment of the change, so the event carries
                    // the ingredient's current name rather than one captured by the constructor.
                    RecipeValueChangedChangeEventArgs recipeValueChangedEventArgs = new RecipeValueChangedChangeEventArgs(FamilyID,
                                                                                                            GroupID,
                                                                                                            RecipeID,
                                                                                                            ingredient.Name,
                                                                                                            _recipeValue);
                    mEventAggregator.GetEvent<RecipeValueChanged>()?.Publish(recipeValueChangedEventArgs);
                }
            }
        }

        #endregion
    }
}
