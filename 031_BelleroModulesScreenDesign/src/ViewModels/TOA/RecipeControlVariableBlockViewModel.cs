/*
 * Variable block where the user picks a recipe-control target and property by typing text with
 * autocomplete. Setting Value refreshes the candidates and filter. It then resolves the text
 * through ObjectTypeHelper and AutoCompleteCandidateHelper and stores the parts as the token's
 * Target and Property. The text is stored and validated unchanged.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public sealed class RecipeControlVariableBlockViewModel : AbstractVariableBlockViewModel<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
    {
        private IScreenModel currentScreen;

        public RecipeControlVariableBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IScreenModel CurrentScreen
        {
            get { return currentScreen; }
            set
            {
                // Candidates and filter are announced again even when the screen did not change.
                SetProperty(ref currentScreen, value, nameof(CurrentScreen));
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }

        public string DisplayName
        {
            get { return "RecipeControl"; }
        }

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get { return AutoCompleteCandidateHelper.FilterFunc; }
        }

        public IEnumerable<object> SourceCandidates
        {
            // The candidates depend on the current text, so every change to Value raises this
            // property again.
            get { return AutoCompleteCandidateHelper.GetRecipeControlSourceCandidate(this.Value, Model.Service); }
        }

        public override string Value
        {
            get { return stringValue; }
            set
            {
                // The rest runs only when SetProperty reports a real change, so setting the same
                // text again leaves the token as it was.
                if (SetProperty(ref stringValue, value, nameof(Value)))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => this.FilterFunc);

                    // Empty or null text clears both Target and Property and skips resolution.
                    if (string.IsNullOrEmpty(this.Value))
                    {
                        this.Model.Target = string.Empty;
                        this.Model.Property = string.Empty;
                        return;
                    }

                    string selected;
                    var targetObject = ObjectTypeHelper.GetRecipeControlTargetObject(this.Value, this.Model?.Service, out selected);
                    string target;
                    string property;

                    // The token is updated only when the helper accepts the text together with the
                    // resolved object and selection.
                    if (AutoCompleteCandidateHelper.IsValidateSelectedValue(this.Value, targetObject, selected, out target, out property))
                    {
                        if (this.Model == null) return;

                        // Only non-null parts overwrite the token, so a result that resolves just
                        // the target keeps the previous Property.
                        if (target != null)
                        {
                            this.Model.Target = target;
                        }

                        if (property != null)
                        {
                            this.Model.Property = property;
                        }
                    }
                }
            }
        }
    }
}
