/*
 * Variable block where the user picks an operation-log target and property by typing dotted text
 * with autocomplete. Setting Value refreshes the candidates and filter, then resolves the text
 * through ObjectTypeHelper and AutoCompleteCandidateHelper into the token's Target and Property.
 * The getter shows a FolderName suffix as OutputFolderName, and validation turns it back, so the
 * user sees one name while the helpers see the other.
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
    public sealed class OperationLogVariableBlockViewModel : AbstractVariableBlockViewModel<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
    {
        private IScreenModel currentScreen;

        public OperationLogVariableBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IScreenModel CurrentScreen
        {
            get { return currentScreen; }
            set
            {
                // Candidates and filter are announced again whether or not SetProperty found a
                // change.
                SetProperty(ref currentScreen, value, nameof(CurrentScreen));
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }

        public string DisplayName
        {
            get { return "OperationLog"; }
        }

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get { return AutoCompleteCandidateHelper.FilterFunc; }
        }

        public IEnumerable<object> SourceCandidates
        {
            get { return AutoCompleteCandidateHelper.GetOperationLogSourceCandidate(this.Value, Model.Service); }
        }

        public override string Value
        {
            // Example: a stored "Log.FolderName" reads back as "Log.OutputFolderName"; every
            // occurrence is replaced, and null stays null.
            get { return stringValue?.Replace(".FolderName", ".OutputFolderName"); }  //set FolderName -> OutputFolderName
            set
            {
                // The rest runs only when the text actually changes, so setting the same text
                // again neither refreshes candidates nor touches the token.
                if (SetProperty(ref stringValue, value, nameof(Value)))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => this.FilterFunc);

                    // Empty text clears both Target and Property and skips resolution entirely.
                    if (string.IsNullOrEmpty(this.Value))
                    {
                        this.Model.Target = string.Empty;
                        this.Model.Property = string.Empty;
                        return;
                    }

                    string selected;
                    var targetObject = ObjectTypeHelper.GetOperationLogTargetObject(this.Value, this.Model?.Service, out selected);
                    string target;
                    string property;

                    // The displayed suffix is turned back for validation, so
                    // "Log.OutputFolderName" is checked as "Log.FolderName".
                    if (AutoCompleteCandidateHelper.IsValidateSelectedValue(this.Value?.Replace(".OutputFolderName", ".FolderName"), targetObject, selected, out target, out property)) //set OutputFolderName -> FolderName
                    {
                        if (this.Model == null) return;

                        // Only non-null outputs overwrite the token, so a result that resolves
                        // just one part leaves the other part as it was.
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
