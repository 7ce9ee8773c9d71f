/*
 * Replaces or restores variable bindings, either on a bound property or on VariableVariableToken
 * script tokens. The new variable arrives in a ReplaceIndirectBindingParameterItem whose binding
 * source value nests it under Source.Source.VariableName; each replace path extracts it first and
 * silently does nothing when it is missing. For array-indirect bindings, the WhatToReplace part of
 * BindingExpression is swapped for the new variable name before the variable or converter service
 * rebuilds the source. Undo rebuilds from the BindingExpression and Expression strings set
 * beforehand, and the base class applies the binding and raises the replaced event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    
    public class PropertyValueWithVariableBindingReplacer : PropertyValueWithBindingReplacer
    {
        private readonly ITargetService _targetService;

        public PropertyValueWithVariableBindingReplacer(ITargetService targetService)
            : base(targetService)
        {
            _targetService = targetService;
        }

        public override void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            // Nothing changes unless the parameter item is a ReplaceIndirectBindingParameterItem
            // with a BindingSourceValue entry.
            IDictionary<string, object> bindingSourceValue = GetBindingSourceValue(toBeReplacedWith);
            if (bindingSourceValue == null)
            {
                return;
            }

            string indirectExpression;
            // For an array-indirect binding this may compute an indirect expression; it aborts the
            // replace only when WhatToReplace is usable but no variable name is present.
            if (HasInvalidIndirectExpression(property, toBeReplacedWith, bindingSourceValue, out indirectExpression))
            {
                return;
            }

            string scriptVariableName;
            IDictionary<string, object> sources;

            // Requires the nested Source.Source.VariableName entry to be present.
            if (HasNoVariableNameProperty(bindingSourceValue, out scriptVariableName, out sources))
            {
                return;
            }

            // With an indirect expression the source is rebuilt from it, e.g. BindingExpression
            // A.B with WhatToReplace A and new variable C gives C.B, which the variable service
            // turns into a fresh binding dictionary.
            bindingSourceValue = string.IsNullOrEmpty(indirectExpression) ? bindingSourceValue : _targetService.VariableService.GetBindingDictionary(indirectExpression, false, false);

            // Carries over mode, fallback value and converter, then the language-table flag, from
            // the property's current binding.
            bindingSourceValue = RetainConverterSource(property, bindingSourceValue);
            bindingSourceValue = CheckBindingSourceForLanguageId(property, bindingSourceValue);

            // Expression bindings are rebuilt by the converter service from the Expression text
            // instead of being bound to the variable directly.
            if (property.Name.Equals("Expression") && property.Value is ExpressionBinding)
            {
                SetExpressionConverterBindingSource(property, toBeReplacedWith);
                return;
            }

            SetBindingSourceBinding(property, "Variable", bindingSourceValue, false);
        }

        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            // Only variable tokens are rewritten; other token types in the list are left alone.
            var variableTokens = tokens.OfType<VariableVariableToken>().ToList();

            if (!variableTokens.Any())
            {
                return;
            }

            IDictionary<string, object> bindingSourceValue = GetBindingSourceValue(toBeReplacedWith);
            if (bindingSourceValue == null)
            {
                return;
            }

            string scriptVariableName;
            IDictionary<string, object> sources;

            if (HasNoVariableNameProperty(bindingSourceValue, out scriptVariableName, out sources))
            {
                return;
            }
            
            // An integer Expression entry is required and becomes each changed token's Id;
            // Property is optional.
            int expressionId;
            if (!sources.TryGetValue("Expression", out expressionId))
            {
                return;
            }

            string property;
            sources.TryGetValue("Property", out property);

            SetScriptBinding(variableTokens, property, toBeReplacedWith, scriptVariableName, expressionId);
        }

        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            // BindingExpression holds the variable and the property separated by '&', e.g.
            // Var1.Value&Text restores object Var1 with property Text.
            string[] stringValues = BindingExpression.Split(new[] { '&' });

            string variableName;
            string objectAndPropertyString = GetPropertyAndVariableName(stringValues, out variableName);
            // Fewer than two '&' parts gives null, and the tokens keep their current values.
            if (objectAndPropertyString == null)
            {
                return;
            }

            foreach (var variableToken in tokens.OfType<VariableVariableToken>().ToList())
            {
                variableToken.SelectedObjectName = variableName;
                variableToken.Property = objectAndPropertyString;
            }
        }

        public override void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            // An expression binding with an empty Expression is left as it is.
            if (property.Name.Equals("Expression") && property.Value is ExpressionBinding)
            {
                if (!string.IsNullOrEmpty(Expression))
                {
                    IDictionary<string, object> bindingSource = _targetService.ConverterService.CreateBindingSource(Expression);
                    SetBindingSourceBinding(property, "Expression", bindingSource);
                    return;
                }
            }
            else
            {
                // A missing variable service, or a null result from it, stops the undo.
                IDictionary<string, object> bindingSourceValue = _targetService.VariableService?.GetBindingDictionary(BindingExpression, false, false);
                if (bindingSourceValue == null)
                {
                    return;
                }

                // Language-table sources get the IsLanguageTable flag in the nested Source.Source
                // dictionary, which must be a Dictionary for the flag to be added.
                if (toBeReplacedWith.SourceType == SourceType.LanguageTable)
                {
                    Dictionary<string, object> source;
                    if (bindingSourceValue.TryGetValue("Source", out source))
                    {
                        (source["Source"] as Dictionary<string, object>)?.Add("IsLanguageTable", true);
                    }
                }
               
                bindingSourceValue = RetainConverterSource(property, bindingSourceValue);
                bindingSourceValue = CheckBindingSourceForLanguageId(property, bindingSourceValue);
                SetBindingSourceBinding(property, "Variable", bindingSourceValue);
            }
        }

        /// <summary>
        /// Returns true when the Source entry, its nested Source entry, or the VariableName inside
        /// it is missing; sources is set as soon as the nested entry is found, so it may be
        /// non-null even when true is returned.
        /// </summary>
        private static bool HasNoVariableNameProperty(
            IDictionary<string, object> bindingSource, out string variableName, out IDictionary<string, object> sources)
        {
            variableName = null;
            sources = null;

            IDictionary<string, object> source;
            if (!bindingSource.TryGetValue("Source", out source))
            {
                return true;
            }

            IDictionary<string, object> realSource;
            if (!source.TryGetValue("Source", out realSource))
            {
                return true;
            }

            sources = realSource;
            return !realSource.TryGetValue("VariableName", out variableName);
        }

        private IDictionary<string, object> CheckBindingSourceForLanguageId(IProperty property, IDictionary<string, object> bindingSourceValue)
        {
            // Unlike RetainConverterSource, both the outer and the nested Source dictionaries are
            // copied before the flag is set, so the dictionaries passed in stay unchanged.
            IDictionary<string, object> bindingSourceValueCopy = new Dictionary<string, object>(bindingSourceValue);
            IBinding binding;
            if ((binding = property.Value as IBinding) != null)
            {
                Dictionary<string, object> source;
                // Applies only when the current binding's source value carries IsLanguageTable, so
                // that flag survives the replacement.
                if (binding.Source?.SourceValue != null && binding.Source.SourceValue.ContainsKey("IsLanguageTable") && bindingSourceValueCopy.TryGetValue("Source", out source))
                {
                    bindingSourceValueCopy["Source"] = source = new Dictionary<string, object>(source);

                    Dictionary<string, object> realSource;
                    if ((realSource = source["Source"] as Dictionary<string, object>) != null)
                    {
                        source["Source"] = new Dictionary<string, object>(realSource) { ["IsLanguageTable"] = true };
                    }
                }
            }

            return bindingSourceValueCopy;
        }

        /// <summary>
        /// Performs the same substitution as HasInvalidIndirectExpression, but without the
        /// array-indirect check; returns null when the item has no usable WhatToReplace or
        /// BindingExpression does not contain it.
        /// </summary>
        private string GetIndirectExpression(SourceParameterItem toBeReplacedWith, string variableName)
        {
            string indirectExpression = null;
            ReplaceIndirectBindingParameterItem item;
            if ((item = toBeReplacedWith as ReplaceIndirectBindingParameterItem) != null)
            {
                string startelementName = item.WhatToReplace;

                if (IsValidReplaceExpression(startelementName) && BindingExpression.Contains(startelementName))
                {
                    // string.Replace swaps every occurrence, not just the first.
                    indirectExpression = BindingExpression.Replace(startelementName, variableName);
                }
            }

            return indirectExpression;
        }

        private string GetPropertyAndVariableName(string[] stringValues, out string variableName)
        {
            // Trace: Var1.Value and Text give Var1 and Text; Var1 and an empty part give Var1
            // unchanged with an empty property; a first part without a dot is kept whole.
            string objectAndPropertyString = variableName = string.Empty;
            if (stringValues.Length < 2)
            {
                return null;
            }

            variableName = stringValues[0];
            if (string.IsNullOrEmpty(stringValues[1]))
            {
                return objectAndPropertyString;
            }

            objectAndPropertyString = stringValues[1];
            int dotPoint = variableName.LastIndexOf('.');
            if (dotPoint == -1)
            {
                return objectAndPropertyString;
            }

            variableName = variableName.Substring(0, dotPoint);
            return objectAndPropertyString;
        }

        private bool HasInvalidIndirectExpression(
            IProperty property, SourceParameterItem toBeReplacedWith, IDictionary<string, object> bindingSource, out string indirectExpression)
        {
            indirectExpression = null;
            // A binding that is not array-indirect, including a property with no binding at all,
            // never blocks the replace and gets no indirect expression.
            if (!IsArrayIndirect((property.Value as IBinding)?.Source))
            {
                return false;
            }

            ReplaceIndirectBindingParameterItem item;

            if ((item = toBeReplacedWith as ReplaceIndirectBindingParameterItem) != null)
            {
                var whatToReplace = item.WhatToReplace;
                if (IsValidReplaceExpression(whatToReplace))
                {
                    string variableName;
                    IDictionary<string, object> sources;

                    if (HasNoVariableNameProperty(bindingSource, out variableName, out sources))
                    {
                        return true;
                    }

                    if (BindingExpression.Contains(whatToReplace))
                    {
                        indirectExpression = BindingExpression.Replace(whatToReplace, variableName);
                    }
                }
            }

            return false;
        }

        private bool IsArrayIndirect(IBindingSource bindingSource)
        {
            // A null source fails both type tests and counts as not indirect.
            if (bindingSource is IVariableIndirectBindingSource)
            {
                return true;
            }

            ExpressionBindingSource expressionBindingSource;
            if ((expressionBindingSource = bindingSource as ExpressionBindingSource) != null &&
                expressionBindingSource.ExpressionNode.Flatten().ToList().OfType<ArrayIndirectWrapperNode>().Any())
            {
                return true;
            }

            return false;
        }

        private bool IsValidReplaceExpression(string whatToReplace)
        {
            if (string.IsNullOrEmpty(whatToReplace))
            {
                return false;
            }

            // An empty name or the FullReplace marker means there is no substring to substitute,
            // so callers fall back to the plain variable name or to a whole replacement.
            return !whatToReplace.Equals("FullReplace");
        }

        private void SetExpressionConverterBindingSource(IProperty property, SourceParameterItem toBeReplacedWith)
        {
            ReplaceIndirectBindingParameterItem item;
            if ((item = toBeReplacedWith as ReplaceIndirectBindingParameterItem) != null)
            {
                IDictionary<string, object> bindingSourceValue = GetBindingSourceValue(toBeReplacedWith);
                string whatToReplace = item.WhatToReplace;

                if (IsValidReplaceExpression(whatToReplace))
                {
                    string variableName;
                    IDictionary<string, object> sources;

                    // The Expression text changes only when it contains WhatToReplace; otherwise
                    // the property keeps its current binding.
                    if (!HasNoVariableNameProperty(bindingSourceValue, out variableName, out sources) && !string.IsNullOrEmpty(Expression) && Expression.Contains(whatToReplace))
                    {
                        string replaceExpression = Expression.Replace(whatToReplace, variableName);
                        bindingSourceValue = _targetService.ConverterService.CreateBindingSource(replaceExpression);
                        SetBindingSourceBinding(property, "Expression", bindingSourceValue);
                    }
                }
                else
                {
                    IDictionary<string, object> source;
                    IDictionary<string, object> realSource;

                    if (bindingSourceValue.TryGetValue("Source", out source) &&
                       source.TryGetValue("Source", out realSource))
                    {
                        string scriptVariableName = realSource.TryGetValue("VariableName", out scriptVariableName) ? scriptVariableName : string.Empty;
                        string variableProperty;
                        // Builds VariableName.Property, defaulting the property to Value, e.g.
                        // Var1 with no Property gives Var1.Value.
                        string variableName = scriptVariableName + "." + (realSource.TryGetValue("Property", out variableProperty) && !string.IsNullOrEmpty(variableProperty) ? variableProperty : "Value");

                        bindingSourceValue = _targetService.ConverterService.CreateBindingSource(variableName);
                        SetBindingSourceBinding(property, "Expression", bindingSourceValue);
                    }
                }
            }
        }

        private void SetScriptBinding(List<VariableVariableToken> variableTokens, string property,
                                            SourceParameterItem toBeReplacedWith, string scriptVariableName, int id)
        {
            if (string.IsNullOrEmpty(scriptVariableName))
            {
                return;
            }

            string indirectExpression = GetIndirectExpression(toBeReplacedWith, scriptVariableName);

            // A null indirect expression fails IsValidReplaceExpression, so the plain script
            // variable name is used.
            string replaceExpression = IsValidReplaceExpression(indirectExpression) ? indirectExpression : scriptVariableName;

            // The token stores the object name without a trailing .Value, e.g. X.Value gives X.
            string objectName = replaceExpression.EndsWith(".Value", StringComparison.Ordinal) ? replaceExpression.Substring(0, replaceExpression.Length - ".Value".Length) : replaceExpression;
            foreach (var variableToken in variableTokens)
            {
                // Non-indirect tokens take the plain variable name.
                string tokenObjectName = objectName;
                if (!variableToken.IsIndirect)
                {
                    tokenObjectName = scriptVariableName;
                }

                // An empty property on either side counts as Value, so an empty token property
                // matches a replacement that has no Property.
                string variableTokenProperty = string.IsNullOrEmpty(variableToken.Property) ? "Value" : variableToken.Property;
                string  replaceProperty = string.IsNullOrEmpty(property) ? "Value" : property;
                if (variableToken.SelectedObjectName.Equals(tokenObjectName) && variableTokenProperty.Equals(replaceProperty))
                {
                    // A token that already matches is skipped.
                    continue;
                }

                variableToken.SelectedObjectName = tokenObjectName;
                // Stored as empty rather than as Value when no property was given; one
                // ItemReplacedEvent is raised for each changed token.
                variableToken.Property = string.IsNullOrEmpty(property) ? string.Empty : property;
                variableToken.Id = id;
                RaiseItemReplacedEvent();
            }
        }
    }
}
