using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    /// <summary>
    /// This class is Recipe's value details
    /// </summary>
    [Serializable]
    public class RecipeValue : IRecipeValue, INotifyPropertyChanged
    {
        /// <summary>
        /// The constructor writes this field directly, so building a value never raises
        /// PropertyChanged.
        /// </summary>
        private string recipeValueText;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="recipe">The recipe that value attach with</param>
        /// <param name="recipeValueText">RecipeValue</param>
        public RecipeValue ( IRecipe recipe, string recipeValueText )
        {
            this.Recipe        = recipe;
            this.recipeValueText = recipeValueText;
        }

        /// <summary>
        /// Recipe that binding
        /// </summary>
        public IRecipe Recipe { get; }


        /// <summary>
        /// Get/Set value
        /// </summary>
        public string RecipeValueText
        {
            get => recipeValueText;

            set
            {
                // Assigning the same text again raises no event. The comparison is ordinal, so a
                // change in case alone still counts as a change.
                if ( recipeValueText != value )
                {
                    recipeValueText = value;
                    PropertyChanged?.Invoke ( this, new PropertyChangedEventArgs ( nameof (RecipeValueText) ) );
                }
            }
        }

        /// <summary>
        /// Gets the save dictionary
        /// </summary>
        /// <returns>IDictionary object</returns>
        public IDictionary<string, object> GetSaveDictionary ( )
        {
            // Recipe is read without a null check, so a value built with a null recipe throws
            // here. The key names are the ones the saved record uses.
            return new Dictionary<string, object> ( )
            {
                [ "FamilyID" ] = Recipe.FamilyID ,
                [ "GroupID" ] = Recipe.GroupID ,
                [ "ID" ] = Recipe.ID ,
                [ "Value" ] = RecipeValueText
            };
        }

        
        /// <summary>
        /// Property changed event
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
