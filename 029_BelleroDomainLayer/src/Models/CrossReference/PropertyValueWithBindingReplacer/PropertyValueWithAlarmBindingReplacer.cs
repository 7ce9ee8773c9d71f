/*
 * Retargets alarm-related bindings when a cross-reference replacement is applied or undone,
 * working on either a single property or a collection of script tokens. For properties, it builds
 * a binding-source dictionary and writes it under the "Alarm" key, or it builds a converter source
 * prefixed with "@AllAlarm." when the property is an "Expression" holding an ExpressionBinding.
 * For tokens, it reads the nested Source→Source alarm data and asks the alarm service for a
 * binding-type string. ReplaceForAllTypes uses that string to choose a per-type helper, and each
 * helper ends in SetScriptBinding, which raises the replaced event only when the token actually
 * changes. The undo paths rebuild the earlier state from the inherited BindingExpression and
 * Expression strings, which are split on '&' and '.'.
 */
namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interfaces.Models.CrossReference;
    using Bellero.DomainLayer.Models.Binding.Expression;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    ///     Replaces property value with alarm binding
    /// </summary>
    public class PropertyValueWithAlarmBindingReplacer : PropertyValueWithBindingReplacer
    {
        #region Fields

        /// <summary>
        /// Kept as its own field so this class can reach AlarmService and ConverterService
        /// directly, as well as passing the service to the base constructor.
        /// </summary>
        private readonly ITargetService _targetService;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="PropertyValueWithAlarmBindingReplacer" /> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        public PropertyValueWithAlarmBindingReplacer(ITargetService targetService)
            : base(targetService)
        {
            this._targetService = targetService;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Expression properties bound through an ExpressionBinding are handled before anything
        /// else and return early, so they never get the "Alarm" binding-source dictionary.
        /// </summary>
        public override void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            if (property.Name.Equals("Expression") && property.Value is ExpressionBinding)
            {
                this.SetExpressionConverterBindingSource(property, toBeReplacedWith);
                return;
            }

            // A null result means the replacement item carries nothing usable, and the property is
            // left as it is.
            var bindingSourceValue = this.GetBindingSourceValue(toBeReplacedWith);

            if (bindingSourceValue == null)
            {
                return;
            }

            // The converter part of the existing binding is carried over into the new source
            // dictionary before it is written under the "Alarm" key.
            bindingSourceValue = this.RetainConverterSource(property, bindingSourceValue);
            this.SetBindingSourceBinding(property, "Alarm", bindingSourceValue, false);

        }

        /// <summary>
        /// Each guard below returns silently, so if any piece of alarm data is missing, every token
        /// stays as it was.
        /// </summary>
        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            var alarmType = this.GetReplaceExpression(toBeReplacedWith);

            if (alarmType == null)
            {
                return;
            }

            // The alarm type is mapped to a binding-type string, and ReplaceForAllTypes compares
            // that string with AlarmBindObjectType names. An empty result stops the replacement.
            var partialxPath = _targetService.AlarmService.GetBindingTypeByString(alarmType);

            if (string.IsNullOrEmpty(partialxPath))
            {
                return;
            }

            var bindingData = this.GetBindingSourceValue(toBeReplacedWith);
            if (bindingData == null)
            {
                return;
            }

            // The alarm's own description sits two levels down, at
            // bindingData["Source"]["Source"], and these typed lookups fail if either level is
            // absent or has another type.
            if (!bindingData.TryGetValue("Source", out IDictionary<string, object> mainSource))
            {
                return;
            }

            if (!mainSource.TryGetValue("Source", out IDictionary<string, object> alarmBindingData))
            {
                return;
            }

            // Only these three token kinds are rewritten, and all other tokens in the collection
            // are ignored.
            var groupVariableTokens = tokens
                .Where(t => t is AlarmGroupVariableToken || t is AlarmVariableToken || t is OperationLogVariableToken);

            foreach (var token in groupVariableTokens)
            {
                switch (token)
                {
                    case AlarmGroupVariableToken groupVariableToken:
                        // The explicit type arguments must match the VariableToken base of each
                        // token kind. Alarm and alarm-group tokens share one pair, and
                        // operation-log tokens use another.
                        this.ReplaceForAllTypes<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>(groupVariableToken, alarmBindingData, partialxPath);
                        break;
                    case AlarmVariableToken alarmVariableToken:
                        this.ReplaceForAllTypes<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>(alarmVariableToken, alarmBindingData, partialxPath);
                        break;
                    case OperationLogVariableToken operationLogVariableToken:
                        this.ReplaceForAllTypes<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>(operationLogVariableToken, alarmBindingData, partialxPath);
                        break;
                }
            }
        }

        /// <summary>
        /// Restores token names from the stored BindingExpression. The dictionary lookups only act
        /// as a guard that the replacement item really is an alarm binding.
        /// </summary>
        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            if (toBeReplacedWith is ReplaceIndirectBindingParameterItem parameterItem)
            {
                if (!parameterItem.BindingSource.TryGetValue("BindingSourceValue", out IDictionary<string, object> bindingSourceValue))
                {
                    return;
                }

                if (!bindingSourceValue.TryGetValue("Source", out IDictionary<string, object> mainSource))
                {
                    return;
                }

                if (!mainSource.TryGetValue("AlarmBindObjectType", out string alarmType))
                {
                    return;
                }

                // BindingExpression has the form "name&property". For example, "G1.A.B&State"
                // splits into ["G1.A.B", "State"].
                var stringValues = BindingExpression.Split('&');
                // With the example, name becomes "G1.A" and portName becomes "State". A null
                // result (fewer than two parts) aborts the undo.
                var portName = this.GetPropertyAndAlarmName(stringValues, out string name);
                if (portName == null)
                {
                    return;
                }

                foreach (var token in tokens)
                {
                    if (token is AlarmVariableToken alarmVariableToken)
                    {
                        // Alarm and operation-log tokens take the first dotted segment as the
                        // object name and the rest as the property. With the example, that gives
                        // "G1" and "A.B".
                        alarmVariableToken.SelectedObjectName = this.GetNameAndProperty(stringValues[0], out string property);
                        alarmVariableToken.Property = property;
                    }
                    else if (token is AlarmGroupVariableToken alarmGroupVariableToken)
                    {
                        // Names that already contain an underscore are left alone. Otherwise the
                        // last dot becomes an underscore, so "G1.A" turns into "G1_A".
                        if (!name.Contains("_"))
                        {
                            var lastIndexOfDot = name.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);

                            if (lastIndexOfDot != -1)
                            {
                                name = ReplaceAt(name, lastIndexOfDot, 1, "_");
                            }
                        }

                        alarmGroupVariableToken.SelectedObjectName = name;
                        alarmGroupVariableToken.Property = portName;
                    }
                    else if (token is OperationLogVariableToken operationLogVariableToken)
                    {
                        operationLogVariableToken.SelectedObjectName = this.GetNameAndProperty(stringValues[0], out string property);
                        operationLogVariableToken.Property = property;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors Replace. Expression properties get back a converter source built from the saved
        /// Expression, and they are skipped if that string is empty.
        /// </summary>
        public override void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            if (property.Name.Equals("Expression") && property.Value is ExpressionBinding)
            {
                if (!string.IsNullOrEmpty(this.Expression))
                {
                    var converterBindingSource = this._targetService.ConverterService.CreateBindingSource(this.Expression);

                    this.SetBindingSourceBinding(property, "Expression", converterBindingSource, false);
                }

                return;
            }

            // If AlarmService is null, a null dictionary goes on to RetainConverterSource and
            // SetBindingSourceBinding.
            var alarmObjectBinding = this._targetService.AlarmService?.GetBindingDictionary(this.BindingExpression);
            alarmObjectBinding = this.RetainConverterSource(property, alarmObjectBinding);

            this.SetBindingSourceBinding(property, "Alarm", alarmObjectBinding, false);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Swaps length characters at index for replace. The removal is clamped to the end of the
        /// string, so ReplaceAt("G1.A", 2, 1, "_") gives "G1_A".
        /// </summary>
        private static string ReplaceAt(string stringValue, int index, int length, string replace)
        {
            return stringValue.Remove(index, Math.Min(length, stringValue.Length - index)).Insert(index, replace);
        }

        /// <summary>
        ///     Get Name and Property
        /// </summary>
        /// <returns>The <see cref="string" />.</returns>
        private string GetNameAndProperty(string fullExpression, out string property)
        {
            // Splits a dotted path into the head and the remainder. For example,
            // "Tank.Level.Value" returns "Tank" with property "Level.Value", and "Tank" alone
            // returns "Tank" with an empty property.
            var nameAndOrProperty = fullExpression.Split('.').ToArray();

            var propertyValues = nameAndOrProperty.Skip(1).ToList();

            property = string.Join(".", propertyValues);

            return nameAndOrProperty[0];
        }

        /// <summary>
        /// Returns the property part of a split BindingExpression and gives back the object name
        /// through variableName.
        /// </summary>
        private string GetPropertyAndAlarmName(string[] stringValues, out string variableName)
        {
            var propertyName = variableName = string.Empty;

            // Fewer than two parts means there is no '&' section, and null tells the caller to
            // stop.
            if (stringValues.Length < 2)
            {
                return null;
            }

            variableName = stringValues[0];

            // An empty property part returns an empty string and leaves variableName as the whole
            // first part, with no trimming.
            if (string.IsNullOrEmpty(stringValues[1]))
            {
                return propertyName;
            }

            propertyName = stringValues[1];
            var nameLastIndexOf = variableName.LastIndexOf('.');

            if (nameLastIndexOf == -1)
            {
                return propertyName;
            }

            // Drops the last dotted segment and turns hyphens into underscores. For example,
            // "Grp-1.Alarm" becomes "Grp_1".
            variableName = variableName.Substring(0, nameLastIndexOf).Replace("-", "_");

            return propertyName;
        }

        /// <summary>
        ///     set script binding to alarmGroupVariableToken
        /// </summary>
        /// <param name="alarmGroupVariableToken"></param>
        /// <param name="alarmBindingData"></param>
        private void ReplaceAlarmGroup<T1, T2>(VariableToken<T1,T2> alarmGroupVariableToken, IDictionary<string, object> alarmBindingData) where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // Without a group name there is nothing to bind, and the token is left unchanged.
            if (!alarmBindingData.TryGetValue("Name", out string alarmGroupName))
            {
                return;
            }

            if (alarmBindingData.TryGetValue("Property", out IDictionary<string, object> property))
            {
                var propertyNames = new List<string>();
                SearchHelper.GetProperties(property, propertyNames);

                // Only the first collected property name is used. The token's object name becomes
                // the group name.
                this.SetScriptBinding(alarmGroupVariableToken, propertyNames.Any() ? propertyNames[0] : null, alarmGroupName);
            }
            else
            {
                this.SetScriptBinding(alarmGroupVariableToken, null, alarmGroupName);
            }
        }

        /// <summary>
        /// set script binding to alarmGroupVariableToken for operation log
        /// </summary>
        /// <param name="alarmGroupVariableToken"></param>
        /// <param name="alarmBindingData"></param>
        private void ReplaceAlarmGroupObjects<T1, T2>(VariableToken<T1, T2> alarmGroupVariableToken, IDictionary<string, object> alarmBindingData) where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // Operation-log group objects bind by name alone, so the property is always cleared.
            if (!alarmBindingData.TryGetValue("Name", out string operationLogName))
            {
                return;
            }

            this.SetScriptBinding(alarmGroupVariableToken, null, operationLogName);
        }

        /// <summary>
        ///     set script binding to alarmGroupVariableToken
        /// </summary>
        /// <param name="alarmGroupVariableToken"></param>
        /// <param name="alarmBindingData"></param>
        private void ReplaceAlarmRecord<T1, T2>(VariableToken<T1, T2> alarmGroupVariableToken, IDictionary<string, object> alarmBindingData) where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // Both the group name and the alarm name are required, and if either is missing the
            // token is left unchanged.
            if (!alarmBindingData.TryGetValue("AlarmGroupName", out string alarmGroupName))
            {
                return;
            }

            if (!alarmBindingData.TryGetValue("Name", out string alarmName))
            {
                return;
            }

            if (alarmBindingData.TryGetValue("Property", out IDictionary<string, object> property))
            {
                var propertyNames = new List<string>();
                SearchHelper.GetProperties(property, propertyNames);

                // The object name is "group.alarm", with hyphens in the alarm name turned into
                // underscores. For example, "G1" and "High-Temp" give "G1.High_Temp".
                this.SetScriptBinding(
                    alarmGroupVariableToken,
                    propertyNames.Any() ? propertyNames[0] : null,
                    alarmGroupName + "." + alarmName.Replace("-", "_"));
            }
            else
            {
                this.SetScriptBinding(alarmGroupVariableToken, null, alarmGroupName + "." + alarmName.Replace("-", "_"));
            }
        }

        /// <summary>
        ///     set script binding to alarmVariableToken
        /// </summary>
        /// <param name="alarmVariableToken"></param>
        /// <param name="alarmBindingData"></param>
        private void ReplaceAlarmVariableToken<T1, T2>(VariableToken<T1, T2> alarmVariableToken, IDictionary<string, object> alarmBindingData) where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // Unlike the group case, every collected property name is joined with '.' to form the
            // full property path. The object name is the literal Alarm enum name.
            if (alarmBindingData.TryGetValue("Property", out IDictionary<string, object> property))
            {
                var propertyNames = new List<string>();
                SearchHelper.GetProperties(property, propertyNames);

                string propertyFullName = null;
                if (propertyNames.Any())
                {
                    propertyFullName = string.Join(".", propertyNames);
                }

                this.SetScriptBinding(alarmVariableToken, propertyFullName, AlarmBindObjectType.Alarm.ToString());
            }
            else
            {
                this.SetScriptBinding(alarmVariableToken, null, AlarmBindObjectType.Alarm.ToString());
            }
        }

        /// <summary>
        ///     set script binding to alarmGroupVariableToken for all types(alarm variable, alarm group. alarm record)
        /// </summary>
        /// <param name="alarmVariableToken">The alarm token.</param>
        /// <param name="alarmBindingData">The alarm binding data.</param>
        /// <param name="alarmType"></param>
        private void ReplaceForAllTypes<T1, T2>(VariableToken<T1, T2> alarmVariableToken, IDictionary<string, object> alarmBindingData, string alarmType) where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // Chooses a handler by comparing the binding-type string with AlarmBindObjectType
            // names, checked in this order.
            if (alarmType == AlarmBindObjectType.AlarmRecord.ToString())
            {
                this.ReplaceAlarmRecord(alarmVariableToken, alarmBindingData);
            }
            else if (alarmType == AlarmBindObjectType.AlarmGroupObjects.ToString())
            {
                this.ReplaceAlarmGroupObjects(alarmVariableToken, alarmBindingData);
            }
            else if (alarmType == AlarmBindObjectType.AlarmGroup.ToString())
            {
                this.ReplaceAlarmGroup(alarmVariableToken, alarmBindingData);
            }
            else if (alarmType == AlarmBindObjectType.Alarm.ToString())
            {
                this.ReplaceAlarmVariableToken(alarmVariableToken, alarmBindingData);
            }
            else if (alarmType == AlarmBindObjectType.OperationLog.ToString())
            {
                this.ReplaceOperationLogToken(alarmVariableToken, alarmBindingData);
            }
            else
            {
                // Any other binding type copies the raw "Name" and "Property" strings. Missing
                // values become empty strings, and no event is raised if the token already
                // matches.
                alarmBindingData.TryGetValue("Name", out string alarmName);
                alarmBindingData.TryGetValue("Property", out string alarmProperty);

                if (alarmVariableToken.SelectedObjectName.Equals(alarmName) && alarmVariableToken.Property.Equals(alarmProperty))
                {
                    return;
                }

                alarmVariableToken.SelectedObjectName = alarmName ?? string.Empty;
                alarmVariableToken.Property = alarmProperty ?? string.Empty;

                this.RaiseItemReplacedEvent();
            }
        }

        
        /// <summary>
        /// set script binding to OperationLogToken
        /// </summary>
        /// <param name="operationLogVariableToken"></param>
        /// <param name="alarmBindingData"></param>
        private void ReplaceOperationLogToken<T1, T2>(VariableToken<T1, T2> operationLogVariableToken, IDictionary<string, object> alarmBindingData) where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // Works the same way as ReplaceAlarmVariableToken, but the object name is the
            // OperationLog enum name.
            if (alarmBindingData.TryGetValue("Property", out IDictionary<string, object> property))
            {
                var propertyNames = new List<string>();
                SearchHelper.GetProperties(property, propertyNames);

                string propertyFullName = null;
                if (propertyNames.Any())
                {
                    propertyFullName = string.Join(".", propertyNames);
                }

                this.SetScriptBinding(operationLogVariableToken, propertyFullName, AlarmBindObjectType.OperationLog.ToString());
            }
            else
            {
                this.SetScriptBinding(operationLogVariableToken, null, AlarmBindObjectType.OperationLog.ToString());
            }
        }

        private void SetExpressionConverterBindingSource(IProperty property, SourceParameterItem toBeReplacedWith)
        {
            // Uses the path only when the item is an indirect-binding item with a string "Source"
            // entry. For example, "Alarm1" becomes "@AllAlarm.Alarm1" before it is handed to the
            // converter service.
            if (toBeReplacedWith is ReplaceIndirectBindingParameterItem replaceIndirectBindingParameterItem
                && replaceIndirectBindingParameterItem.BindingSource.TryGetValue("Source", out string path))
            {
                var bindingSource = "@AllAlarm." + path;

                var converterBindingSource = this._targetService.ConverterService.CreateBindingSource(bindingSource);

                this.SetBindingSourceBinding(property, "Expression", converterBindingSource, false);
            }
        }

        private void SetScriptBinding<T1,T2>(VariableToken<T1, T2> alarmToken, string property, string name) where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // An unchanged token returns early, so RaiseItemReplacedEvent fires only for real
            // changes.
            if (alarmToken.SelectedObjectName.Equals(name) && alarmToken.Property.Equals(property))
            {
                return;
            }

            alarmToken.SelectedObjectName = name;
            // A null or empty property is stored as an empty string.
            alarmToken.Property = string.IsNullOrEmpty(property) ? string.Empty : property;

            this.RaiseItemReplacedEvent();
        }

        #endregion
    }
}
