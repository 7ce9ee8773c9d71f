/*
 * Defines the messages published about recipe families, groups, ingredients and recipes, and about
 * variable refreshes. Most wrap a payload in EventSubscriber<T> through the base constructor, so
 * the payload type (a sequence, a tuple or a single object) is what a subscriber reads. The rest
 * implement IEventSubscribeBase directly and either carry their own properties or have no members,
 * in which case the type alone is the signal. Most values are fixed at construction.
 * RefreshVariablesEvent.IsFromFolder and the public fields of RecipeIngredientBindingChangedArgs
 * can be changed afterwards.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class RecipeFamiliesAddedEvent : EventSubscriber<IEnumerable<IRecipeFamily>>
    {
        /// <summary>
        /// The flag defaults to true when omitted. It is stored beside the payload rather than
        /// passed to the base, so subscribers read it from IsViewModelUpdateRequired.
        /// </summary>
        public RecipeFamiliesAddedEvent(IEnumerable<IRecipeFamily> family, bool isViewModelUpdateRequired = true) : base(family)
        {
            this.IsViewModelUpdateRequired = isViewModelUpdateRequired;
        }
        public bool IsViewModelUpdateRequired { get; }
    }

    /// <summary>
    /// Carries the family objects themselves. RecipeFamiliesRemovedEvent carries strings instead,
    /// and RecipeFamiliesRemovingEvent carries ints.
    /// </summary>
    public class RecipeFamiliesBindingRemovedEvent : EventSubscriber<IEnumerable<IRecipeFamily>>
    {
        public RecipeFamiliesBindingRemovedEvent(IEnumerable<IRecipeFamily> id)
            : base(id)
        { }
    }

    public class RecipeFamiliesRemovedEvent : EventSubscriber<IEnumerable<string>>
    {
        public RecipeFamiliesRemovedEvent(IEnumerable<string> id) : base(id)
        { }
    }

    public class RecipeFamiliesRemovingEvent : EventSubscriber<IEnumerable<int>>
    {
        public RecipeFamiliesRemovingEvent(IEnumerable<int> id)
            : base(id)
        { }
    }

    public class RecipeGroupsAddedEvent : EventSubscriber<IEnumerable<IRecipeGroup>>
    {
        /// <summary>
        /// As with RecipeFamiliesAddedEvent, the flag defaults to true and is kept outside the base
        /// payload.
        /// </summary>
        public RecipeGroupsAddedEvent(IEnumerable<IRecipeGroup> group, bool isViewModelUpdateRequired = true) : base(group)
        {
            this.IsViewModelUpdateRequired = isViewModelUpdateRequired;
        }
        public bool IsViewModelUpdateRequired { get; }
    }

    /// <summary>
    /// Implements IEventSubscribeBase directly instead of EventSubscriber&lt;T&gt;, so it can
    /// expose the family id, the family name and the group list as three separate properties.
    /// </summary>
    public class RecipeGroupsBindingRemovedEvent : IEventSubscribeBase
    {
        public RecipeGroupsBindingRemovedEvent(int familyId, string familyName, List<IRecipeGroup> recipeGroup)
        {
            this.FamilyId = familyId;
            this.FamilyName = familyName;
            // Stores the caller's list reference, so later changes to that list are visible
            // through Groups.
            this.Groups = recipeGroup;
        }
        public int FamilyId { get; }
        public string FamilyName { get; }

        public List<IRecipeGroup> Groups { get; }
    }

    /// <summary>
    /// The tuple pairs an int with a sequence of strings and is passed whole as the payload.
    /// RecipeGroupsRemovingEvent uses the same shape with ints.
    /// </summary>
    public class RecipeGroupsRemovedEvent : EventSubscriber<Tuple<int, IEnumerable<string>>>
    {
        public RecipeGroupsRemovedEvent(Tuple<int, IEnumerable<string>> familyGroup) : base(familyGroup)
        { }
    }

    public class RecipeGroupsRemovingEvent : EventSubscriber<Tuple<int, IEnumerable<int>>>
    {
        public RecipeGroupsRemovingEvent(Tuple<int, IEnumerable<int>> familyGroup) : base(familyGroup)
        { }
    }

    /// <summary>
    /// The payload is a RecipeIngredientBindingChangedArgs, which keeps the source object and the
    /// name it had before.
    /// </summary>
    public class RecipeIngredientBindingAddEvent : EventSubscriber<RecipeIngredientBindingChangedArgs>
    {
        public RecipeIngredientBindingAddEvent(RecipeIngredientBindingChangedArgs e) : base(e)
        {
        }
    }

    /// <summary>
    /// Derives from EventArgs rather than IEventSubscribeBase and serves here as the payload of
    /// RecipeIngredientBindingAddEvent.
    /// </summary>
    public class RecipeIngredientBindingChangedArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// These are public, non-readonly fields, so whoever holds the args can overwrite them
        /// after construction.
        /// </summary>
        public string OldName;
        public IPropertyObject Source;

        #endregion // Fields

        #region Constructors

        public RecipeIngredientBindingChangedArgs(IPropertyObject source, string oldName)
        {
            this.Source = source;
            this.OldName = oldName;
        }

        #endregion // Constructors

    }

    public class RecipeIngredientsCountChangeEvent : EventSubscriber<IRecipeGroup>
    {
        public RecipeIngredientsCountChangeEvent(IRecipeGroup group) : base(group)
        {
        }
    }

    /// <summary>
    /// The payload is a four-item tuple: the group, an IngredientUpdateType, the list of
    /// ingredients and an int, read by subscribers as Item1 to Item4.
    /// </summary>
    public class RecipeIngredientsUpdateEvent : EventSubscriber<Tuple<IRecipeGroup, RecipeEnums.IngredientUpdateType, IList<IIngredient>, int>>
    {
        public RecipeIngredientsUpdateEvent(Tuple<IRecipeGroup, RecipeEnums.IngredientUpdateType, IList<IIngredient>, int> group) : base(group)
        {
        }
    }

    public class RecipesAddedEvent : EventSubscriber<IEnumerable<IRecipe>>
    {
        public RecipesAddedEvent(IEnumerable<IRecipe> recipes) : base(recipes)
        { }
    }

    /// <summary>
    /// Has no members, so subscribing to the type itself is the signal.
    /// </summary>
    public class RecipeServiceDataChangedArgs : IEventSubscribeBase
    {
    }

    /// <summary>
    /// The payload is a tuple of two ints and a sequence of ints, read as Item1 to Item3.
    /// </summary>
    public class RecipesRemovedEvent : EventSubscriber<Tuple<int, int, IEnumerable<int>>>
    {
        public RecipesRemovedEvent(Tuple<int, int, IEnumerable<int>> recipes) : base(recipes)
        { }
    }

    public class RecipesUpdateEvent : EventSubscriber<IRecipeGroup>
    {
        public RecipesUpdateEvent(IRecipeGroup group) : base(group)
        {
        }
    }

    /// <summary>
    /// The payload is a tuple of three ints and a string.
    /// </summary>
    public class RecipeValueUpdateEvent : EventSubscriber<Tuple<int, int, int, string>>
    {
        public RecipeValueUpdateEvent(Tuple<int, int, int, string> recipe) : base(recipe)
        { }
    }

    public class RefreshVariableDependViewEvent : IEventSubscribeBase
    {
    }

    public class RefreshVariablesEvent : EventSubscriber<IEnumerable<IVariable>>
    {
        /// <summary>
        /// addedVariableType defaults to AddedVariableType.NewVariables. It is stored outside the
        /// base payload and exposed through VariableType, whose setter is private.
        /// </summary>
        public RefreshVariablesEvent(IEnumerable<IVariable> variable, AddedVariableType addedVariableType = AddedVariableType.NewVariables) : base(variable)
        {
            VariableType = addedVariableType;
        }

        /// <summary>
        /// The constructor does not set this, so it is false until a publisher assigns it after
        /// creating the event.
        /// </summary>
        public bool IsFromFolder { get; set; }

        public AddedVariableType VariableType { get; private set; }
    }

    public class ReplaceCompletedEvent : IEventSubscribeBase
    {
    }

    /// <summary>
    /// The payload pairs an int with a bool.
    /// </summary>
    public class RecipeUpdateMoveUpDownEvent : EventSubscriber<Tuple<int, bool>>
    {
        public RecipeUpdateMoveUpDownEvent(Tuple<int, bool> args) : base(args)
        { }
    }

    /// <summary>
    /// Extends UpdateProgressValueEvent, so the int id goes up as that class's payload and this
    /// class adds only a string Key.
    /// </summary>
    public class ReplaceFreeBlockStatementsProgressValueEvent : UpdateProgressValueEvent
    {
        public ReplaceFreeBlockStatementsProgressValueEvent(int id, string key) : base(id)
        {
            this.Key = key;
        }
        public string Key { get; }
    }

    public class ReplacingRecipeValuesEvent : EventSubscriber<IRecipeGroup>
    {
        public ReplacingRecipeValuesEvent(IRecipeGroup recipeGroup) : base(recipeGroup)
        {
        }
    }
}
