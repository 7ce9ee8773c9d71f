/*
 * Defines the Prism pub/sub event types that recipe module parts publish and subscribe to through
 * the event aggregator, along with the payload classes those events carry. Some events carry bare
 * tuples, whose element order is the only contract between publisher and subscriber. Others carry
 * argument classes made of public fields or properties. These payloads hold data only and do no
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Microsoft.Practices.Prism.PubSubEvents;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;

namespace Bellero.Modules.Recipe
{
    public class RecipeItemPropertyChanged : PubSubEvent<string>
    {
    }

    /// <summary>
    /// The tuple order is fixed by its generic arguments: a string, two integers, then a string;
    /// publishers and subscribers must agree on what each position means.
    /// </summary>
    public class RecipeIngredientPropertyChanged : PubSubEvent<Tuple<string, int, int, string>>
    {
    }

    public class RecipeFamilyPropertyChanged : PubSubEvent<Tuple<int, int, string>>
    {
    }

    public class RecipeViewPropertyChanged : PubSubEvent<Tuple<int, int, int, string>>
    {
    }

    /// <summary>
    /// The payload pairs a sequence of integers with a RecipeUpdateType value, so one publish can
    /// cover many grid entries at once.
    /// </summary>
    public class RecipeGridUpdate : PubSubEvent<Tuple<IEnumerable<int>, RecipeUpdateType>>
    {
    }

    public class RecipeNameChangedEvent : PubSubEvent<RecipeNameChangedArgs>
    {
    }
    /// <summary>
    /// There is no constructor, so publishers set these public fields one by one, and any field
    /// left unset keeps its default (0 or null).
    /// </summary>
    public class RecipeNameChangedArgs:EventArgs
    {
        public int familyId;
        public int GroupId;
        public string OldName;
        public string NewName;
    }

    #region Recipe Events

    public class RecipeFeedbackSelectedEvent : PubSubEvent<RecipeFeedbackSelectedEventArgs>
    {
    }

    /// <summary>
    /// Unlike the other argument classes here, this one does not derive from EventArgs. Its three
    /// properties are plain wrappers over private fields, with no checks or change notification.
    /// </summary>
    public class RecipeFeedbackSelectedEventArgs
    {
        private string ingredientName;
        private string propertyName;
        private int recipeID;

        public string IngredientName
        {
            get
            {
                return ingredientName;
            }
            set
            {
                ingredientName = value;
            }
        }

        public string PropertyName
        {
            get
            {
                return propertyName;
            }
            set
            {
                propertyName = value;
            }
        }

        public int RecipeID
        {
            get
            {
                return recipeID;
            }
            set
            {
                recipeID = value;
            }
        }
    }

    public class RecipeValueChanged : PubSubEvent<RecipeValueChangedChangeEventArgs>
    {
    }

    public class RecipeValueChangedChangeEventArgs : EventArgs
    {
        public int FamilyID;
        public int GroupID;
        public int RecipeID;
        public string IngredientName;
        public string RecipeValue;

        /// <summary>
        /// RecipeValueViewModel fills this constructor with its stored family, group and recipe
        /// ids, the ingredient's name and the new value.
        /// </summary>
        public RecipeValueChangedChangeEventArgs(int familyID, int groupID, int recipeID, string ingredientName, string recipeValue)
        {
            FamilyID = familyID;
            GroupID = groupID;
            RecipeID = recipeID;
            IngredientName = ingredientName;
            RecipeValue = recipeValue;
        }
    }
    #endregion Recipe Events
}
