/*
 * Builds trigger tokens from a parsed dictionary: its "Type" entry picks a concrete token class,
 * and for several trigger kinds the factory also turns nested dictionaries into child TokenNodes
 * on the parent. Create dispatches on the type, and the three gesture kinds go through
 * CreateGestureTrigger. UpdateChildToken hands nested data to ToaParser.Parse, so child nodes are
 * appended to the parent in the order these calls run. A type with no matching case gets an inert
 * NullTrigger.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories
{
    public static class TriggerFactory
    {
        #region Member Methods

        public static ITrigger Create(TokenNode parent, IDictionary<string, object> data, IPropertyObject rootObject, ITargetService service)
        {
            // A null dictionary throws at once; parent, rootObject and service are passed on
            // without checks.
            if (data == null)
            {
                throw new ArgumentNullException();
            }

            object value;
            // If data has no "Type" entry, type stays Trigger, which no case below matches, so a
            // NullTrigger is returned.
            TokenTypes type = TokenTypes.Trigger; // filler token

            if (data.TryGetValue("Type", out value))
            {
                // Enum.Parse here is case-sensitive and throws ArgumentException when the text
                // names no TokenTypes member; a null value throws on ToString first.
                type = (TokenTypes)Enum.Parse(typeof(TokenTypes), value.ToString());
            }

            switch (type)
            {
                case TokenTypes.PeriodicTrigger:
                    return new PeriodicTriggerToken(parent, data);
                case TokenTypes.ObjectVariableChangeTrigger:
                    return new ObjectVariableChangeTriggerToken(parent, data);
                // The token is built before its "Target" child is added, so the child lands on
                // parent rather than on the new token.
                case TokenTypes.ValueChangeTrigger:   
                    var valuechanetrigger = new ValueChangeTriggerToken(parent, data);
                    UpdateChildToken(parent, service, rootObject, data);
                    return valuechanetrigger;
                // Adds three children in a fixed order: "Target", then "LeftValue", then
                // "RightValue". A missing key still yields an empty node, so parent always gains
                // exactly three children at the same positions.
                case TokenTypes.ConditionTrigger:
                    var condition = new ConditionTriggerToken(parent, data);
                    UpdateChildToken(parent, service, rootObject, data);
                    UpdateChildToken(parent, service, rootObject, data, "LeftValue");
                    UpdateChildToken(parent, service, rootObject, data, "RightValue");
                    return condition;
                case TokenTypes.ResultOperationTrigger:
                    var resultOperationTrigger = new ResultOperationTriggerToken(parent, data);
                    UpdateChildToken(parent, service, rootObject, data);
                    return resultOperationTrigger;
                case TokenTypes.RuntimeApplicationTrigger:
                    return new RuntimeApplicationTriggerToken(parent, data);
                case TokenTypes.ScreenStatusTrigger:
                    return new ScreenStatusTriggerToken(parent, data);
                case TokenTypes.ContentStatusTrigger:
                    return new ContentStatusTriggerToken(parent, data);
                case TokenTypes.AlarmOccurrenceTrigger:
                    // Unlike the other kinds, this token receives service and rootObject through
                    // its own constructor instead of through UpdateChildToken.
                    return new AlarmOccurrenceTriggerToken(service, parent, data, rootObject);
                case TokenTypes.InactivityTrigger:
                    return new InactivityTriggerToken(parent, data);
                case TokenTypes.AlarmStatusChangeTrigger:
                    var alarmstatustrigger = new AlarmStatusChangeTriggerToken(parent, data);
                    UpdateChildToken(parent, service, rootObject, data);
                    return alarmstatustrigger;
                case TokenTypes.ScheduleYearlyTrigger:
                    return new ScheduleYearlyTriggerToken(parent, data);
                case TokenTypes.ScheduleMonthlyTrigger:
                    return new ScheduleMonthlyTriggerToken(parent, data);
                case TokenTypes.ScheduleWeeklyTrigger:
                    return new ScheduleWeeklyTriggerToken(parent, data);
                case TokenTypes.ScheduleDailyTrigger:
                    return new ScheduleDailyTriggerToken(parent, data);
                case TokenTypes.ScheduleHourlyTrigger:
                    return new ScheduleHourlyTriggerToken(parent, data);
                case TokenTypes.VariableUserInputChangeTrigger:
                    var token = new VariableUserInputChangeTriggerToken(parent, data);
                    UpdateChildToken(parent, service, rootObject, data);
                    return token;
                case TokenTypes.UserInputTrigger:
                    return new UserInputTriggerToken(parent, data);
                case TokenTypes.KeypadTrigger:
                    return new KeypadTriggerToken(parent, data);
                case TokenTypes.GestureTrigger:
                case TokenTypes.RightGestureTrigger:
                case TokenTypes.HoverGestureTrigger:
                    // All three gesture kinds share one path that builds the token and then adds a
                    // single "Target" child.
                    return CreateGestureTrigger(type, parent, rootObject, data, service);
                case TokenTypes.ExternalDeviceLowSpaceTrigger:
                    return new ExternalDeviceLowSpaceTriggerToken(parent, data);
                case TokenTypes.PhysicalKeyTrigger:
                    return new PhysicalKeyTriggerToken(parent, data);
                case TokenTypes.LowSpaceInternalTrigger:
                    return new LowSpaceInternalTriggerToken(parent, data, service);
                default:
                    return new NullTrigger();
            }
        }
        /// <summary>
        /// Called only from Create, and only with GestureTrigger, RightGestureTrigger or
        /// HoverGestureTrigger.
        /// </summary>
        private static ITrigger CreateGestureTrigger(TokenTypes type, TokenNode parent, IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service)
        {
            GestureTriggerTokenBase result = null;
            switch (type)
            {
                case TokenTypes.GestureTrigger:
                    result = new GestureTriggerToken(parent, data);
                    break;
                case TokenTypes.RightGestureTrigger:
                    result = new RightGestureTriggerToken(parent, data);
                    break;
                case TokenTypes.HoverGestureTrigger:
                // Because Create passes only the three gesture kinds, this default branch is
                // reached only through HoverGestureTrigger.
                default:
                    result = new HoverGestureTriggerToken(parent, data);
                    break;
            }

            UpdateChildToken(parent, service, rootObject, data);
            return result;
        }
        /// <summary>
        /// Each call adds exactly one child to parent, found under key, which defaults to "Target".
        /// A present value is cast with as, so a value that is not a dictionary reaches
        /// ToaParser.Parse as null.
        /// </summary>
        private static void UpdateChildToken(TokenNode parent, ITargetService service, IPropertyObject root, IDictionary<string, object> data, string key = "Target")
        {
            if (data.ContainsKey(key))
            {
                var value = data[key];


                TokenNode dataToken = new TokenNode();
                ToaParser.Parse(dataToken, service, root, value as IDictionary<string, object>);
                parent.AddChild(dataToken);
            }
            else
            {
                // A missing key still adds an empty node, so callers that add several children
                // keep the same count and order whether or not each key exists.
                TokenNode dataTokenEmpty = new TokenNode();
                parent.AddChild(dataTokenEmpty);
            }
        }

        #endregion

        /// <summary>
        /// Fallback returned for types Create does not handle. It carries only a settable
        /// ScriptName, and Dispose does nothing.
        /// </summary>
        class NullTrigger : ITrigger
        {
            public string ScriptName { get; set; }

            public void Dispose()
            {
            }
        }
    }
}
