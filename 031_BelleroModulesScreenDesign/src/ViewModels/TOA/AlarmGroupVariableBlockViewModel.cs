/*
 * Backs the AlarmGroup variable block. Each change to the typed text in Value refreshes the
 * auto-complete candidates. When the text resolves to an alarm group target, the change also
 * writes a target and a property into the token model. ObjectTypeHelper finds the target object
 * for the text, and AutoCompleteCandidateHelper validates it and splits out the target and
 * property parts. Empty text clears both parts. CurrentScreen and UpdateBinding only raise change
 * notifications, so the bound candidate list and filter are read again.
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
    ///     Represents AlarmGroup variable.
    /// </summary>
    public sealed class AlarmGroupVariableBlockViewModel :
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
                // The result of SetProperty is ignored, so SourceCandidates and FilterFunc are
                // re-announced even when the same screen is assigned again.
                SetProperty(ref currentScreen, value);
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }
        #endregion

        public AlarmGroupVariableBlockViewModel(AbstractToken token) : base(token)
        {
        }

        #region Properties

        /// <summary>
        ///     The name of variable to be displayed.
        /// </summary>
        public string DisplayName => "AlarmGroup";

        /// <summary>
        ///     Gets the method to get filtered source candidates.
        /// </summary>
        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            // Every block of this kind returns the same shared filter from
            // AutoCompleteCandidateHelper.
            get { return AutoCompleteCandidateHelper.FilterFunc; }
        }

        private IAlarmService Manager => Model.Service.AlarmService;

        /// <summary>
        ///     Gets the source candidates from alarm service.
        /// </summary>
        public IEnumerable<object> SourceCandidates =>
            AutoCompleteCandidateHelper.GetAlarmGroupSourceCandidate(Value, Model.Service);

        /// <summary>
        /// Gets or sets the value of text box
        /// </summary>
        public override string Value
        {
            get { return stringValue; }
            set
            {
                // When SetProperty reports no change, the whole body is skipped: no candidate
                // refresh, no lookup and no model write.
                if (SetProperty(ref stringValue, value, nameof(Value)))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => FilterFunc);

                    // Null or empty text clears both Target and Property and skips the lookup, so
                    // deleting the text unbinds the block.
                    if (string.IsNullOrEmpty(Value))
                    {
                        Model.Target = string.Empty;
                        Model.Property = string.Empty;
                        return;
                    }
                    string objectName;
                    // The object name found for the text comes back through the out parameter and
                    // is passed on to the validator together with the target object.
                    var targetObject = ObjectTypeHelper.GetAlarmGroupTargetObject(Value, Model?.Service, out objectName, false);
                    string targetAlarm, propertyValue;
                    // The validator decides whether the text is an acceptable selection and
                    // returns its target and property parts through out parameters.
                    var isValidated = AutoCompleteCandidateHelper.IsValidateSelectedValue(Value, targetObject, objectName, out targetAlarm, out propertyValue);
                    if (isValidated)
                    {
                        if (Model == null)
                        {
                            return;
                        }

                        // Each part is written only when it is non-null. A validated value that
                        // lacks one part keeps the model's earlier value for that part.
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

        private VariableVariableToken VariableModel => GetModel<VariableVariableToken>();

        #endregion

        #region Methods

        /// <summary>
        /// Re-announces only SourceCandidates, so the auto-complete list is rebuilt while Value,
        /// Target and Property stay as they are.
        /// </summary>
        protected override void UpdateBinding(object sender)
        {
            OnPropertyChanged(() => SourceCandidates);
        }

        #endregion
    }
}
