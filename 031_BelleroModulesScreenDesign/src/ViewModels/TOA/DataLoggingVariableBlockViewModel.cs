/*
 * Backs the DataLogging variable block. Each change to the typed text in Value refreshes the
 * auto-complete candidates. When the text resolves to a data logging target, the change also
 * writes a target and a property into the token model. ObjectTypeHelper.GetDataLoggingTargetObject
 * finds the object, AutoCompleteCandidateHelper validates it and splits out the parts, and empty
 * text clears both. CurrentScreen and UpdateBinding only raise notifications so the candidate list
 * is read again.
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
    public sealed class DataLoggingVariableBlockViewModel :
        AbstractVariableBlockViewModel<LoggingGroupChangedArgs, LoggingGroupsRemovedEvent>
    {
        #region Properties
        /// <summary>
        /// Gets and set this screen's information to be bind.
        /// </summary>
        private IScreenModel currentScreen;
        public IScreenModel CurrentScreen
        {
            get
            {
                return currentScreen;
            }
            set
            {
                // The result of SetProperty is ignored, so the candidate and filter notifications
                // fire even for the same screen.
                SetProperty(ref currentScreen, value);
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }
        #endregion

        #region Constructors
        public DataLoggingVariableBlockViewModel(AbstractToken token) : base(token)
        {
        }
        #endregion

        #region Public Properties

        public string DisplayName => "DataLogging";

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get { return AutoCompleteCandidateHelper.FilterFunc; }
        }

        public IEnumerable<object> SourceCandidates
            => AutoCompleteCandidateHelper.GetDataLoggingSourceCandidate(Value, Model.Service);

        /// <summary>
        /// Gets or sets the value of text box
        /// </summary>
        public override string Value
        {
            get { return stringValue; }
            set
            {
                // An unchanged text makes SetProperty return false and skips the refresh, the
                // lookup and any model write.
                if (SetProperty(ref stringValue, value, nameof(Value)))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => FilterFunc);

                    // Null or empty text clears Target and Property before any lookup, unbinding
                    // the block.
                    if (string.IsNullOrEmpty(Value))
                    {
                        Model.Target = string.Empty;
                        Model.Property = string.Empty;
                        return;
                    }
                    string objectName;
                    // The out object name is passed on to the validator together with the target
                    // object.
                    var targetObject = ObjectTypeHelper.GetDataLoggingTargetObject(Value, Model?.Service, out objectName);
                    string targetAlarm, propertyValue;
                    // Validation reports whether the text is an acceptable selection and returns
                    // its target and property parts through out parameters.
                    var isValidated = AutoCompleteCandidateHelper.IsValidateSelectedValue(Value, targetObject, objectName, out targetAlarm, out propertyValue);
                    if (isValidated)
                    {
                        if (Model == null)
                        {
                            return;
                        }

                        // Each part is written only when it is non-null, so a missing part keeps
                        // the model's previous value.
                        if (targetAlarm != null)
                        {
                            Model.Target = targetAlarm;
                        }

                        if (propertyValue != null)
                        {
                            Model.Property = propertyValue;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Re-announces only SourceCandidates, rebuilding the list without touching Value, Target
        /// or Property.
        /// </summary>
        protected override void UpdateBinding(object sender)
        {
            OnPropertyChanged(() => SourceCandidates);
        }

    }
}
