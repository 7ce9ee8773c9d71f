/*
 * Backs a "Target" variable block that offers target-configuration auto-complete candidates and
 * maps the typed text onto the token's Target and Property. A changed Value first re-raises the
 * candidates and the filter. Empty text then blanks both token fields; other text is looked up
 * through the token's service and checked, and only a valid result is written back. Setting
 * CurrentScreen just asks the view to refresh the candidate list and the filter.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public sealed class TargetConfigurationsVariableBlockViewModel : AbstractVariableBlockViewModel
        <
            TargetRenamedEvent,
            TargetRemoveBindingEvent
        >
    {
        public TargetConfigurationsVariableBlockViewModel(AbstractToken token) : base(token)
        {
        }

        private IScreenModel currentScreen;


        public IScreenModel CurrentScreen
        {
            get { return currentScreen; }
            set
            {
                // SetProperty's result is not checked, so both notifications are raised even when
                // the same screen is assigned again.
                SetProperty(ref currentScreen, value);
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }

        public string DisplayName => "Target";

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
            => AutoCompleteCandidateHelper.FilterFunc;

        public IEnumerable<object> SourceCandidates =>
            AutoCompleteCandidateHelper.GetTargetConfigurationsSourceCandidate(
                Value,
                Model.Service);

        public override string Value
        {
            get { return stringValue; }
            set
            {
                // The follow-up work happens only when the stored text really changes. Re-entering
                // identical text leaves the token as it was.
                if (SetProperty(ref stringValue, value))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => FilterFunc);
                    // For example, deleting all text sets Target and Property to string.Empty and
                    // skips validation entirely.
                    if (string.IsNullOrEmpty(Value))
                    {
                        Model.Target = string.Empty;
                        Model.Property = string.Empty;
                        return;
                    }

                    string bindingType;

                    // The binding type found here feeds the validation step, which splits the text
                    // into separate target and property outputs.
                    var targetObject = ObjectTypeHelper.GetTargetConfigurationsTargetObject(
                        Value, Model?.Service, out bindingType);

                    string newTargetValue, newPropertyValue;

                    bool isValid = AutoCompleteCandidateHelper.IsValidateSelectedValue(Value, targetObject, bindingType,out newTargetValue,out newPropertyValue);

                    if (isValid)
                    {
                        if(Model==null)
                            return;

                        // A null output means "leave as is", so a valid entry may update only one
                        // of the two token fields. Invalid text changes neither field.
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
    }
}
