/*
 * Backs the Alarm variable block. Each change to the typed text in Value refreshes the
 * auto-complete candidates. When the text resolves to an alarm target, the change also writes a
 * target and a property into the token model. ObjectTypeHelper.GetAlarmTargetObject finds the
 * object for the text, AutoCompleteCandidateHelper validates it and splits out the parts, and
 * empty text clears both parts. CurrentScreen only re-announces the candidate list and filter.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    ///     Represents Alarm variable.
    /// </summary>
    public sealed class AlarmVariableBlockViewModel :
        AbstractVariableBlockViewModel<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>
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
                // fire even when the same screen is assigned again.
                SetProperty(ref currentScreen, value);
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }
        #endregion

        public AlarmVariableBlockViewModel(AbstractToken token) : base(token)
        {
        }

        #region Properties

        /// <summary>
        ///     The name of variable to be displayed.
        /// </summary>
        public string DisplayName => "Alarm";

        /// <summary>
        ///     Gets the method to get filtered source candidates.
        /// </summary>
        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get { return AutoCompleteCandidateHelper.FilterFunc; }
        }

        private IAlarmService Manager => Model.Service.AlarmService;

        /// <summary>
        ///     Gets the source candidates from alarm service.
        /// </summary>
        public IEnumerable<object> SourceCandidates =>
            AutoCompleteCandidateHelper.GetAlarmSourceCandidate(Value, Model.Service);

        /// <summary>
        /// Gets or sets the value of text box
        /// </summary>
        public override string Value
        {
            get { return stringValue; }
            set
            {
                // When SetProperty reports the text unchanged, the body is skipped, so no lookup
                // or model write happens.
                if (SetProperty(ref stringValue, value, nameof(Value)))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => FilterFunc);

                    // Null or empty text clears Target and Property and returns before any lookup,
                    // which unbinds the block.
                    if (string.IsNullOrEmpty(Value))
                    {
                        Model.Target = string.Empty;
                        Model.Property = string.Empty;
                        return;
                    }
                    string objectName;
                    // The out object name is handed to the validator together with the target
                    // object it belongs to.
                    var targetObject = ObjectTypeHelper.GetAlarmTargetObject(Value, Model?.Service, out objectName);
                    string targetAlarm, propertyValue;
                    // Validation returns whether the text is an acceptable selection and hands
                    // back the target and property parts through out parameters.
                    var isValidated = AutoCompleteCandidateHelper.IsValidateSelectedValue(Value, targetObject, objectName, out targetAlarm, out propertyValue);
                    if (isValidated)
                    {
                        if (Model == null)
                        {
                            return;
                        }

                        if (targetAlarm != null)
                        {
                            Model.Target = targetAlarm;
                        }

                        // Each part is written only when it is non-null, so a missing part keeps
                        // the model's previous value.
                        if (propertyValue != null)
                        {
                            Model.Property = propertyValue;
                        }
                    }
                }
            }
        }

        private VariableVariableToken VariableModel => GetModel<VariableVariableToken>();

        #endregion
    }
}
