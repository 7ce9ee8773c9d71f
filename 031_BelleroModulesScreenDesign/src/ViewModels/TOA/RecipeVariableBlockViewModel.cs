/*
 * Backs a "Recipe" variable block whose text box offers auto-complete candidates and turns the
 * typed text into the token's Target and Property. Each real change of Value re-raises the
 * candidate list and the filter. Empty text then clears both token fields; any other text is
 * resolved against the token's service, and whatever parts validation returns are written.
 * CurrentScreen and UpdateBinding only prompt the view to re-read the candidates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public sealed class RecipeVariableBlockViewModel:AbstractVariableBlockViewModel
        <
            PropertyObjectNameChanged,
            IngredientRemovedBindingEvent
        >
    {
        public RecipeVariableBlockViewModel(AbstractToken token) : base(token)
        {
        }

        private IScreenModel currentScreen;


        public IScreenModel CurrentScreen
        {
            get { return currentScreen; }
            set
            {
                // The notifications below fire even when the screen is unchanged, because
                // SetProperty's result is ignored.
                SetProperty(ref currentScreen, value);
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(()=>FilterFunc);
            }
        }


        public string DisplayName => "Recipe";

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
            => AutoCompleteCandidateHelper.FilterFunc;

        public IEnumerable<object> SourceCandidates =>
            AutoCompleteCandidateHelper.GetRecipeSourceCandidate(Value,
                Model.Service);

        public override string Value
        {
            get { return stringValue; }
            set
            {
                // Everything below runs only when the text actually changes, so assigning the same
                // string again leaves Target and Property untouched.
                if (SetProperty(ref stringValue, value))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => FilterFunc);
                    // For example, clearing the box to "" empties both Target and Property. Text
                    // that fails validation keeps the typed string but leaves both fields at their
                    // previous values.
                    if (string.IsNullOrEmpty( Value))
                    {
                        Model.Target = string.Empty;
                        Model.Property = string.Empty;
                        return;
                    }

                    string bindingType;

                    var targetObject = ObjectTypeHelper.GetRecipeTargetObject(
                        Value, Model?.Service, out bindingType);

                    string newTargetValue, newPropertyValue;

                    bool isValid = AutoCompleteCandidateHelper.IsValidateSelectedValue(Value, targetObject, bindingType,out newTargetValue,out newPropertyValue);

                    if (isValid)
                    {
                        if (Model == null)
                            return;

                        // Each output is applied only when it is non-null, so a valid selection
                        // can update just the target or just the property.
                        if (newTargetValue != null)
                        {
                            Model.Target = newTargetValue;

                        }

                        if (newPropertyValue != null)
                        {
                            Model.Property = newPropertyValue;

                        }

                    }
                }
            }
        }

        /// <summary>
        /// The sender is ignored; this only makes the view re-read SourceCandidates.
        /// </summary>
        protected override void UpdateBinding(object sender)
        {
            OnPropertyChanged(() => SourceCandidates);
        }
    }
}
