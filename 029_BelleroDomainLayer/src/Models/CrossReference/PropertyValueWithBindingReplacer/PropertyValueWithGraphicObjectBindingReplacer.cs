/*
 * Repoints graphic-object bindings, both on properties and on ScreenObjectVariableToken entries in
 * scripts. Property replacement takes the new binding dictionary from the inherited
 * GetBindingSourceValue, keeps the converter through RetainConverterSource, and applies the result
 * with the GraphicObject binding type. Token replacement and property undo look names up through
 * ScreenService.GetBindingDictionary and read the result along the nested Source.Source path. Undo
 * on tokens instead parses the inherited BindingExpression, which holds the object path and the
 * property separated by '&'.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    internal class PropertyValueWithGraphicObjectBindingReplacer : PropertyValueWithBindingReplacer
    {
        private readonly ITargetService _targetService;

        public PropertyValueWithGraphicObjectBindingReplacer(ITargetService targetService) : base(targetService)
        {
            _targetService = targetService;
        }

        public override void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            var bindingSourceValue = GetBindingSourceValue(toBeReplacedWith);
            if (bindingSourceValue == null)
            {
                return;
            }

            bindingSourceValue = RetainConverterSource(property, bindingSourceValue);
            SetBindingSourceBinding(property, "GraphicObject", bindingSourceValue, false);
        }

        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            var replaceExpression = GetReplaceExpression(toBeReplacedWith);
            if (replaceExpression == null)
            {
                return;
            }

            // The token's root screen name prefixes the expression, so replacing Button1.Text on
            // screen Main looks up Main.Button1.Text. Tokens without a root screen name are
            // skipped.
            foreach (var screenObjectVariableToken in tokens.OfType<ScreenObjectVariableToken>())
            {
                if (screenObjectVariableToken.RootScreenModel?.Name == null)
                {
                    continue;
                }

                var itemFullName = screenObjectVariableToken.RootScreenModel.Name + "." + replaceExpression;
                var bindingSourceValue = _targetService.ScreenService.GetBindingDictionary(itemFullName);
                // If any level of the Source.Source Name and Property chain is missing, this token
                // is left unchanged.
                if (bindingSourceValue == null || !bindingSourceValue.TryGetValue("Source", out IDictionary<string, object> source) || !source.TryGetValue("Source", out IDictionary<string, object> source2) || !source2.TryGetValue("Name", out string name) || !source2.TryGetValue("Property", out IDictionary<string, object> property))
                {
                    continue;
                }

                source2["IsExpression"] = false;
                var selectedObjectName = name;
                var properties = new List<string>();
                // The segments collected by SearchHelper.GetProperties are joined with dots, so
                // collected Text and Length make the token's Property Text.Length. When nothing is
                // collected, the token's Property stays as it was.
                SearchHelper.GetProperties(property, properties);
                screenObjectVariableToken.SelectedObjectName = selectedObjectName;
                if (properties.Any())
                {
                    screenObjectVariableToken.Property = string.Join(".", properties);
                }

                RaiseItemReplacedEvent();
            }
        }

        public override void UndoReplace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            IDictionary<string, object> bindingSourceValue = null;
            // Only an indirect-binding item whose source type is GraphicObject gets the
            // panel-aware lookup. Any other item falls through to the plain lookup below.
            if (toBeReplacedWith is ReplaceIndirectBindingParameterItem { SourceType: Interface.SourceType.GraphicObject } replaceIndirectBindingParameterItem)
            {
                replaceIndirectBindingParameterItem.BindingSource.TryGetValue("BindingSourceValue", out IDictionary<string, object> objectValue);
                objectValue.TryGetValue("Source", out IDictionary<string, object> source);
                source.TryGetValue("Source", out IDictionary<string, object> source2);
                // When the item's nested source records a PanelName, the expression is qualified
                // with it before the lookup: Panel1 and Button1.Text give Panel1.Button1.Text.
                bindingSourceValue = source2.TryGetValue("PanelName", out string panelName)
                    ? _targetService.ScreenService.GetBindingDictionary(panelName + "." + BindingExpression)
                    : _targetService.ScreenService.GetBindingDictionary(BindingExpression);

                if (bindingSourceValue != null)
                {
                    bindingSourceValue.TryGetValue("Source", out IDictionary<string, object> bindingSource);
                    bindingSource.TryGetValue("Source", out IDictionary<string, object> bindingSource2);
                    bindingSource2["IsExpression"] = false;
                    if (!bindingSource2.ContainsKey("Property"))
                    {
                        source2["Property"] = new Dictionary<string, object> { { "Name", string.Empty } };
                    }
                }
            }

            // This plain lookup applies when no indirect item matched, or when the panel-qualified
            // lookup found nothing.
            bindingSourceValue ??= _targetService.ScreenService.GetBindingDictionary(BindingExpression);
            bindingSourceValue = RetainConverterSource(property, bindingSourceValue);
            SetBindingSourceBinding(property, "GraphicObject", bindingSourceValue, false);
        }

        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            var stringValues = BindingExpression.Split('&');
            // A null result means the expression had fewer than two '&' parts, and all tokens are
            // left as they are.
            var propertyAndGraphicalObjectName = GetPropertyAndGraphicalObjectName(stringValues, out var variableName);
            if (propertyAndGraphicalObjectName == null)
            {
                return;
            }

            foreach (var token in tokens)
            {
                switch (token)
                {
                    case ScreenObjectVariableToken screenObjectVariableToken when screenObjectVariableToken.RootScreenModel?.Name != null:
                    {
                        // variableName is shared across iterations, so a stripped screen prefix
                        // stays stripped for later tokens. With variableName Main_Screen.Button1
                        // and root screen Main_Screen, the token gets Button1.
                        var deleteString = screenObjectVariableToken.RootScreenModel.Name + ".";
                        if (variableName != null && variableName.Contains(deleteString))
                        {
                            variableName = variableName.Replace(deleteString, string.Empty);
                        }

                        screenObjectVariableToken.SelectedObjectName = variableName;
                        // No replaced event is raised on this undo path.
                        screenObjectVariableToken.Property = propertyAndGraphicalObjectName;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Separates the object path from the property in the split expression. For
        /// Main-Screen.Button1.Text and Text, variableName becomes Main_Screen.Button1 (last
        /// segment dropped, hyphens turned into underscores) and Text is returned.
        /// </summary>
        private string GetPropertyAndGraphicalObjectName(string[] stringValues, out string variableName)
        {
            var propertyAndGraphicalObjectName = variableName = string.Empty;
            if (stringValues.Length < 2)
            {
                return null;
            }

            variableName = stringValues[0];
            // An empty property part returns an empty string rather than null, so the caller still
            // applies the untrimmed path with an empty property.
            if (string.IsNullOrEmpty(stringValues[1]))
            {
                return propertyAndGraphicalObjectName;
            }

            propertyAndGraphicalObjectName = stringValues[1];
            // A path without a dot is kept whole, hyphens included.
            var lastIndexOfDot = variableName.LastIndexOf('.');
            if (lastIndexOfDot == -1)
            {
                return propertyAndGraphicalObjectName;
            }

            variableName = variableName.Substring(0, lastIndexOfDot).Replace("-", "_");
            return propertyAndGraphicalObjectName;
        }
    }
}
