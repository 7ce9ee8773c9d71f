/*
 * Retargets bindings that point at target configurations when a cross-reference replacement is
 * applied or undone. For a property, it writes a binding-source dictionary under the "Target" key,
 * or it builds a converter source prefixed with "@target." for Expression properties that hold an
 * ExpressionBinding. For script tokens, it reads the target name and a nested Property chain of up
 * to three levels from Source→Source, joins them into a dotted path, and assigns them to every
 * TargetConfigurationsVariableToken. The undo paths rebuild names from the inherited
 * BindingExpression and Expression strings.
 */
using Bellero.DomainLayer.Interface;
namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    using System.Collections.Generic;
    using System.Linq;

    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interfaces.Models.CrossReference;
    using Bellero.DomainLayer.Models.Binding.Expression;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Replaces property value with target binding
    /// </summary>
    public class PropertyValueWithTargetBindingReplacer : PropertyValueWithBindingReplacer
    {
        #region Fields

        /// <summary>
        /// Kept as its own field so this class can reach GetBindingDictionary and ConverterService
        /// directly, as well as passing the service to the base constructor.
        /// </summary>
        private readonly ITargetService _targetService;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueWithTargetBindingReplacer"/> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        public PropertyValueWithTargetBindingReplacer(ITargetService targetService)
            : base(targetService)
        {
            this._targetService = targetService;
        }

        #endregion

        #region Public Methods and Operators

        public override void Replace(IProperty property, SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
            // A null binding source stops the replacement before either branch runs, including the
            // Expression branch.
            var bindingSourceValue = this.GetBindingSourceValue(toBeReplacedWith);
            if (bindingSourceValue == null)
            {
                return;
            }

            bindingSourceValue = this.RetainConverterSource(property, bindingSourceValue);

            if (property.Name.Equals("Expression") && property.Value is ExpressionBinding)
            {
                this.SetExpressionConverterBindingSource(property, toBeReplacedWith);
                return;
            }
            
            // The converter-preserving dictionary is written under the "Target" key, which is used
            // only for properties that are not Expression bindings.
            this.SetBindingSourceBinding(property, "Target", bindingSourceValue, false);
        }

        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            // Only target-configuration tokens are affected. If there are none, the binding data
            // is never read.
            var targetTokens = tokens.OfType<TargetConfigurationsVariableToken>().ToList();
            if (!targetTokens.Any())
            {
                return;
            }

            var bindingData = this.GetBindingSourceValue(toBeReplacedWith);
            if (bindingData == null)
            {
                return;
            }

            // Stops unless bindingData["Source"]["Source"] exists and has a "Name". startValue
            // gets that name, and targetSource gets the inner dictionary.
            if (HasNoTargetNameProperty(bindingData, out var startValue, out var targetSource))
            {
                return;
            }

            targetSource.TryGetValue("Property", out IDictionary<string, object> sourcePropertyFirstLevel);

            string secondSourceValue = string.Empty;

            if (sourcePropertyFirstLevel != null)
            {
                var sourceName = sourcePropertyFirstLevel["Name"];

                sourcePropertyFirstLevel.TryGetValue("Property", out IDictionary<string, object> sourcePropertySecondLevel);

                var sourceValue = sourcePropertySecondLevel != null ? sourcePropertySecondLevel["Name"] : string.Empty;

                if (sourcePropertySecondLevel != null && sourcePropertySecondLevel.ContainsKey("Property"))
                {
                    sourcePropertySecondLevel.TryGetValue("Property", out IDictionary<string, object> sourcePropertyThirdLevel);
                    secondSourceValue = sourcePropertyThirdLevel["Name"] as string;
                }

                // Joins up to three nested Property names. For example, "A", "B" and "C" give
                // "A.B.C", and without a third level the result is "A.B".
                var xpath = string.IsNullOrEmpty(secondSourceValue) ? string.Join(".", sourceName, sourceValue) : string.Join(".", sourceName, sourceValue, secondSourceValue);

                this.SetScriptBinding(targetTokens, startValue, xpath);
            }
        }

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

            // Rebuilds the target binding dictionary from the stored BindingExpression. If the
            // service is null, the dictionary is null.
            IDictionary<string, object> bindingSource = this._targetService?.GetBindingDictionary(this.BindingExpression);

            bindingSource = this.RetainConverterSource(property, bindingSource);

            this.SetBindingSourceBinding(property, "Target", bindingSource, false);
        }

        public override void UndoReplace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            // For example, "Plc1.Tag&Prop" gives the object name "Plc1" and the property "Prop".
            // Without an '&' section, the method returns.
            var nameAndProperty = this.BindingExpression.Split('&');
            var firstPropertyAndName = nameAndProperty[0]?.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

            if (nameAndProperty.Length < 2)
            {
                return;
            }

            var targetTokens = tokens.OfType<TargetConfigurationsVariableToken>().ToList();
            if (firstPropertyAndName != null)
            {
                foreach (var token in targetTokens)
                {
                    token.SelectedObjectName = firstPropertyAndName[0];
                    token.Property = string.IsNullOrEmpty(nameAndProperty[1]) ? string.Empty : nameAndProperty[1];
                }
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Returns true when any level needed for the target name is missing. sources is set as
        /// soon as the inner Source dictionary is found, even if "Name" is absent.
        /// </summary>
        private static bool HasNoTargetNameProperty(IDictionary<string, object> bindingSource, out string targetName, out IDictionary<string, object> sources)
        {
            targetName = null;
            sources = null;

            if (!bindingSource.TryGetValue("Source", out IDictionary<string, object> parentSource))
            {
                return true;
            }

            if (!parentSource.TryGetValue("Source", out IDictionary<string, object> parentSourceSource))
            {
                return true;
            }

            sources = parentSourceSource;
            return !parentSourceSource.TryGetValue("Name", out targetName);
        }

        private void SetExpressionConverterBindingSource(IProperty property, SourceParameterItem toBeReplacedWith)
        {
            if (toBeReplacedWith is ReplaceIndirectBindingParameterItem replaceIndirectBindingParameterItem
                && replaceIndirectBindingParameterItem.BindingSource.TryGetValue("Source", out string path))
            {
                // For example, the path "Plc1.Tag" becomes "@target.Plc1.Tag" before it is passed
                // to the converter service.
                var bindingSource = "@target." + path;

                var converterBindingSource = this._targetService.ConverterService.CreateBindingSource(bindingSource);

                this.SetBindingSourceBinding(property, "Expression", converterBindingSource, false);
            }
        }

        /// <summary>
        /// Here name is the target name and property is the dotted path built in Replace. Each
        /// changed token raises RaiseItemReplacedEvent.
        /// </summary>
        private void SetScriptBinding(List<TargetConfigurationsVariableToken> targetTokens, string name, string property)
        {
            foreach (var target in targetTokens)
            {
                if (target.SelectedObjectName.Equals(name) && target.Property.Equals(property))
                {
                    return;
                }

                target.SelectedObjectName = name;
                // A null or empty path is stored as an empty string.
                target.Property = string.IsNullOrEmpty(property) ? string.Empty : property;

                this.RaiseItemReplacedEvent();
            }
        }

        #endregion
    }
}
