/*
 * View model for a trigger block that fires on a variable's change; it keeps the typed text in
 * Value and the parsed expression node on the token model. The text starts as the model node's
 * string form. Setting Value raises candidate and filter notices. Only when ObjectTypeHelper
 * classifies the text as a variable and it parses without error is the node stored on the model
 * and Value set to that node's string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class VariableVariableChangeTriggerBlockViewModel : AbstractTriggerBlockViewModel
    {
        private IScreenModel currentScreen;
        private string strValue;

        public VariableVariableChangeTriggerBlockViewModel(AbstractToken token)
            : base(token)
        {
            // A null node gives empty text.
            strValue = Model.Node == null ? string.Empty : Model.Node.ToString();
        }

        public IScreenModel CurrentScreen
        {
            get => currentScreen;

            set
            {
                SetProperty(ref currentScreen, value);
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get
            {
                return (text, items) => AutoCompleteCandidateHelper.FilteringVariableFunc(text, items,
                    Model.Service, CurrentScreen.DescendantsAndSelf().FirstOrDefault());
            }
        }

        public IEnumerable<object> SourceCandidates =>
            AutoCompleteCandidateHelper.GetVariableSourceCandidate(Value, Model.Service,
                CurrentScreen.DescendantsAndSelf().First());

        public string Value
        {
            get => strValue;
            set
            {
                // 當屬性變性時, 需通知 Combobox reload object
                if (SetProperty(ref strValue, value))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => FilterFunc);
                    // Text that is not a variable stays in Value but is not written to the model.
                    if (ObjectTypeHelper.GetObjectType(strValue, CurrentScreen.DescendantsAndSelf().First(), Model.Service) !=
                        ObjectTypeHelper.ObjectType.Variable)
                        return;
                    var parser = ExpressionParser.CreateParser();
                    var node = parser.Parse(Model.Service, CurrentScreen.DescendantsAndSelf().First(), strValue);
                    if (parser.HasParseError(node)) return;

                    Model.Node = node;
                    // This nested set normalizes the text to the node's string form. It stops at
                    // SetProperty once the text already equals that string.
                    Value = Model.Node.ToString();
                }
            }
        }

        /// <summary>
        /// Fetched through GetModel on every read.
        /// </summary>
        private VariableVariableChangeTriggerToken Model => GetModel<VariableVariableChangeTriggerToken>();
    }
}
