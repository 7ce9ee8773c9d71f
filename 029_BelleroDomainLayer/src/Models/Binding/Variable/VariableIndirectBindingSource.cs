/*
 * Represents a binding whose source is an indirect, array-indexed variable expression. The stored
 * "Expression" text is parsed into an ArrayIndirectWrapperNode tree. The binding of every
 * BindSourceWrapperNode inside that tree is collected, and the class subscribes to each collected
 * source's update event. Synchronize builds the tree on first use, points the resolved root
 * binding and every inner binding at TargetProperty, and then validates types. Whenever an inner
 * source reports an update, all inner sources resynchronize and validation runs again. Validation
 * maps the source type to the target type through BindingMapper and also walks the index
 * expressions. The saved form writes back the tree's text with any "[undefined]" markers stripped.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.Variable;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Versioning;

namespace Bellero.DomainLayer.Models.Binding.Variable
{
    [CoverageExclude]
    internal class VariableIndirectBindingSource : BindingSource, IBindingSource, IVariableIndirectBindingSource, IVariableBindingSource
    {
        #region Fields

        /// <summary>
        /// Optional converter binding. Its SourceValue is passed to expression parsing under
        /// "Source", and its "ToType" overrides the source type during validation. It must be set
        /// before the tree is first built, because CreateArrayIndirectWrapperNode does nothing once
        /// _expressionNode exists.
        /// </summary>
        private IBindingSource _converterSource;

        /// <summary>
        /// Parsed expression tree. It stays null until Synchronize builds it, and it is reset to
        /// null when Synchronize fails. While it is null, ElementName and ResolvedExpressionString
        /// fall back to the raw SourceValue["Expression"] text.
        /// </summary>
        [NonSerialized]
        private ArrayIndirectWrapperNode _expressionNode;

        /// <summary>
        /// Binding of the variable the whole expression resolves to, taken from the tree root. Its
        /// Mode chooses between the one-way and two-way BindingMapper tables during validation.
        /// </summary>
        private IBinding _variableBinding;

        /// <summary>
        /// Bindings of all BindSourceWrapperNode entries in the tree, in flattened order. Every
        /// entry with a non-null source has Source_BindingSourceValueUpdated subscribed. The list
        /// is emptied whenever the tree is rebuilt or Synchronize fails.
        /// </summary>
        private readonly IList<IBinding> _bindings = new List<IBinding>();

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the data. The tree is not parsed until Synchronize runs, so TargetService,
        /// TargetProperty and any converter can be set first.
        /// </summary>
        public VariableIndirectBindingSource(IDictionary<string, object> data)
        {
            SetSourceValue(data, false);
        }

        #endregion

        #region Properties

        public object Data => ElementName;

        /// <summary>
        /// While the tree is unbuilt, the name is "[undefined]" followed by the raw expression; for
        /// example, a raw "Arr[Idx]" yields "[undefined]Arr[Idx]".
        /// ValidateVariableIndirectBindingSource looks for this marker.
        /// </summary>
        public string ElementName => _expressionNode != null ? _expressionNode.ToExpressionString() : "[undefined]" + SourceValue["Expression"].ToString();

        public IPropertyObject SourceObject { get; set; }

        public IProperty SourceProperty { get; set; }

        public string SourcePropertyType { get;}

        public ArrayIndirectWrapperNode ExpressionNode => _expressionNode;

        /// <summary>
        /// Exposes the source of each inner binding, in the same order as _bindings.
        /// </summary>
        public IEnumerable<IBindingSource> VariableBindingSources => _bindings.Select(b => b.Source);

        #endregion

        #region Methods

        /// <summary>
        /// The copy is built from GetSaveDictionary, so it gets the resolved expression without
        /// "[undefined]" markers. It starts with no tree, no inner bindings, no converter and no
        /// SourceObject or SourceProperty.
        /// </summary>
        public new IBindingSource Clone()
        {
            return new VariableIndirectBindingSource(GetSaveDictionary());
        }

        /// <summary>
        /// Only stores the reference. A tree that already exists is not rebuilt with the new
        /// converter.
        /// </summary>
        public void SetConverterSource(IBindingSource converterSource)
        {
            _converterSource = converterSource;
        }        

        /// <summary>
        /// Order matters here. The tree is built, the root binding is taken from it, and every
        /// binding is given TargetProperty before validation runs, because validation reads the
        /// target's type. Undefined validation is reported in three cases: no usable expression, a
        /// tree with no root binding, or any exception.
        /// </summary>
        public void Synchronize()
        {
            try
            {
                if (_expressionNode == null)
                {
                    CreateArrayIndirectWrapperNode();
                }

                // Still null when SourceValue has no non-empty "Expression", or when
                // ExpressionHelper returned nothing.
                if (_expressionNode == null)
                {
                    UndefinedValidation(SourceObject, SourceProperty);
                    return;
                }

                _variableBinding = _expressionNode.Binding;

                if (_variableBinding == null)
                {
                    UndefinedValidation(SourceObject, SourceProperty);
                    return;
                }

                _variableBinding.SetTargetProperty(TargetProperty, true);

                // Iterates over a copy, so the loop is unaffected if _bindings changes while
                // SetTargetProperty runs.
                foreach (var b in _bindings.ToList())
                {
                    b.SetTargetProperty(TargetProperty, true);
                }

                ValidateVariableIndirectBindingSource();
            }
            catch (Exception)
            {
                // Unsubscribes from every inner source so that a failed tree stops triggering
                // revalidation. Null bindings and null sources are skipped.
                _bindings.ForEach(binding =>
                {
                    if (binding?.Source != null)
                    {
                        binding.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated;
                    }
                });

                _bindings.Clear();

                // Clearing the tree makes the next Synchronize parse SourceValue again from
                // scratch.
                _expressionNode = null;

                UndefinedValidation(SourceObject, SourceProperty);
            }
        }

        /// <summary>
        /// No-op once a tree exists. Otherwise the handlers on the previous inner bindings are
        /// detached and the list is emptied before parsing. If SourceValue, its "Expression" key,
        /// or a non-empty expression string is missing, the method returns early and the tree stays
        /// null.
        /// </summary>
        private void CreateArrayIndirectWrapperNode()
        {
            if (_expressionNode != null)
            {
                return;
            }

            _bindings.ForEach(binding =>
            {
                binding.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated;
            });

            _bindings.Clear();

            var sourceValue = SourceValue.ToDictionary();

            if (sourceValue == null)
            {
                return;
            }

            if (!sourceValue.ContainsKey("Expression"))
            {
                return;
            }

            var expression = sourceValue["Expression"] as string;

            if (string.IsNullOrEmpty(expression))
            {
                return;
            }

            // Stays null when no converter is set. Otherwise it wraps the converter's SourceValue
            // under the "Source" key.
            Dictionary<string, object> converterDictionary = null;

            if (_converterSource != null)
            {
                converterDictionary = new Dictionary<string, object>
                {
                    ["Source"] = _converterSource.SourceValue
                };
            }

            var isLanguageTable = false;

            // Defaults to false when the key is absent. When present, the stored value must be a
            // boolean for the cast to succeed.
            if (sourceValue.ContainsKey("IsLanguageTable"))
            {
                isLanguageTable  = (bool)sourceValue["IsLanguageTable"];
            }

            _expressionNode = ExpressionHelper.GetVariableIndirectExpression(TargetService, expression, converterDictionary, isLanguageTable);

            if (_expressionNode != null)
            {
                // Every BindSourceWrapperNode adds its binding, even a null one. Removing the
                // handler before adding it leaves exactly one subscription per source, even when
                // the same source appears twice in the expression.
                foreach (var item in _expressionNode.Flatten().OfType<BindSourceWrapperNode>())
                {
                    _bindings.Add(item.Binding);

                    if (item.Binding?.Source != null)
                    {
                        item.Binding.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated;
                        item.Binding.Source.BindingSourceValueUpdated += Source_BindingSourceValueUpdated;
                    }
                }
            }

        }

        /// <summary>
        /// Asks the script access service whether the target's object type and property name
        /// satisfy "IsTextBoxTextProperty". If they do, an Error-level type-mismatch entry is added
        /// and true is returned, so the caller skips its own mismatch entry. Returns false when the
        /// service cannot be resolved.
        /// </summary>
        private bool OnValidateTextBoxTextProperty()
        {
            var scriptAccessService = DomainServiceLocator.Default.Resolve<IScriptAccessService>();

            if (scriptAccessService != null)
            {
                if (scriptAccessService.OnValidateControlProperty("IsTextBoxTextProperty",
                    (TargetProperty as IBindableProperty)?.GetPropertyObject()?.Type,
                    TargetProperty?.Name))
                {
                    (TargetProperty as IBindableProperty)?.AddError(
                        new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A change in any index or inner variable resynchronizes every inner source and then
        /// revalidates the whole expression against the target.
        /// </summary>
        private void Source_BindingSourceValueUpdated(object sender, EventArgs e)
        {
            var bindings = _bindings;

            bindings?.ForEach(b =>
            {
                b?.Source?.Synchronize();
            });

            ValidateVariableIndirectBindingSource();
        }

        /// <summary>
        /// Checks each child of every bracketed index group, returning Undefined as soon as one
        /// child is Undefined. For a non-root node, the last child identifier is looked up by name.
        /// Its type, or the type of its leaf for arrays and parents, is tested against
        /// IndirectUnavailableTypes. Otherwise the method returns Error.
        /// </summary>
        private ErrorLevels ValidateArrayIndirectTypeMismatch(
            TreeNodeBase<ExpressionWrapperNode> wrapper, bool isRoot)
        {
            foreach (var bracketedExpressionWrapperNode in wrapper.Children.OfType<BracketedExpressionWrapperNode>())
            {
                foreach (var item in bracketedExpressionWrapperNode.Children)
                {
                    var errorLevel = ValidateIndirectTypeMismatch(item);

                    if (errorLevel.Equals(ErrorLevels.Undefined))
                    {
                        return ErrorLevels.Undefined;
                    }
                }
            }

            if (!isRoot)
            {
                var identifierWrapperNode = wrapper.Children.Last() as IdentifierWrapperNode;

                if (identifierWrapperNode != null)
                {
                    var variable = TargetService.VariableService.FindByName(identifierWrapperNode.Node.Expression);

                    if (variable != null)
                    {
                        var variableType = variable.VariableType;

                        if (variable.ArrayEnabled || variable.IsParent)
                        {
                            // Descends through first children until a leaf is reached. For
                            // example, for an array whose elements are structures, it ends at the
                            // first member of the first element and uses that member's type.
                            while (true)
                            {
                                if (variable.Children == null || variable.Children.Count <= 0)
                                {
                                    break;
                                }

                                variable = variable.Children.First();
                            }

                            variableType = variable.VariableType;
                        }

                        if (VariableValidators.IndirectUnavailableTypes.Contains(variableType))
                        {
                            return ErrorLevels.Undefined;
                        }
                    }
                }
            }

            return ErrorLevels.Error;
        }

        /// <summary>
        /// Dispatches on node kind. Nested indirect nodes go to ValidateArrayIndirectTypeMismatch
        /// as non-root. Variable bindings are checked against the unavailable types. Literals must
        /// parse as a number. Any other node recurses into its children. The first Undefined found
        /// wins; otherwise the result is Error.
        /// </summary>
        private ErrorLevels ValidateIndirectTypeMismatch(TreeNodeBase<ExpressionWrapperNode> wrapper, bool isRoot = false)
        {
            if (wrapper is ArrayIndirectWrapperNode)
            {
                return ValidateArrayIndirectTypeMismatch(wrapper, isRoot);
            }

            var variableWrapper = wrapper as BindSourceWrapperNode;

            if (variableWrapper != null)
            {
                var variableBinding = variableWrapper.Binding;

                // The source stores a variable id as its expression. NumberStyles.None accepts
                // "12" but rejects "-1" or " 12", and a rejected id skips the type check.
                if (variableBinding?.Source != null && int.TryParse(variableBinding.Source.SourceValue["Expression"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out var id))
                {
                    var variable = TargetService.VariableService.FindById(id);

                    if (variable != null)
                    {
                        var variableType = variable.VariableType;

                        var newVariableType = variableType.ToString();

                        var variableBindingSource = variableBinding.Source as IVariableBindingSource;

                        // For Value, InitialValue, Min and Max the variable's own type is used.
                        // For any other property, that property's declared type, upper-cased, is
                        // compared against the ToString of each unavailable type.
                        if (variableBindingSource != null && variableBindingSource.SourceProperty != null && variableBindingSource.SourceProperty.Name != "Value" && variableBindingSource.SourceProperty.Name != "InitialValue" && variableBindingSource.SourceProperty.Name != "Min" && variableBindingSource.SourceProperty.Name != "Max")
                        {
                            newVariableType = variableBindingSource.SourceProperty.Type.ToUpperInvariant();
                        }

                        if (VariableValidators.IndirectUnavailableTypes.Any(lst => lst.ToString() == newVariableType))
                        {
                            return ErrorLevels.Undefined;
                        }
                    }
                }
            }
            else
            {
                var literalWrapper = wrapper as TerminalWrapperNode;

                if (literalWrapper != null)
                {
                    double dblResult;
                    // A literal index such as "3" passes, while "abc" makes the result Undefined.
                    if (!double.TryParse(literalWrapper.Node.Expression, out dblResult))
                    {
                        return ErrorLevels.Undefined;
                    }
                }
                else
                {
                    if (wrapper.Children != null)
                    {
                        foreach (var item in wrapper.Children)
                        {
                            var errorLevel = ValidateIndirectTypeMismatch(item);

                            if (errorLevel.Equals(ErrorLevels.Undefined))
                            {
                                return ErrorLevels.Undefined;
                            }
                        }
                    }
                }
            }
            return ErrorLevels.Error;
        }

        /// <summary>
        /// Runs only when the root binding's source is an IVariableBindingSource and the target is
        /// an IBindableProperty. It reports Undefined when the source has no IVariable object or no
        /// property. Otherwise it resolves the variable by id and takes the source type from the
        /// variable or the converter's "ToType". That type is mapped against the target type, then
        /// combined with the index-expression result.
        /// </summary>
        private void ValidateVariableIndirectBindingSource()
        {
            var variableBindingSource = _variableBinding?.Source as IVariableBindingSource;
            var targetBindableProperty = TargetProperty as IBindableProperty;

            if (variableBindingSource != null && targetBindableProperty != null)
            {

                var converterValidationSource = _converterSource as IConverterBindingSource;

                converterValidationSource?.ConverterUndefinedValidation();

                if (!(variableBindingSource?.SourceObject is IVariable) || variableBindingSource?.SourceProperty == null)
                {
                    targetBindableProperty.AddError(new ErrorIdentifier(ErrorLevels.Undefined, "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
                }
                else
                {
                    var targetPropertyTypeString = BindingMapper.GetPropertyType(TargetProperty, TargetService);

                    var id = 0;

                    var success = int.TryParse(variableBindingSource.SourceValue["Expression"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out id);

                    if (success)
                    {
                        var bindVariable = TargetService.VariableService.FindById(id);

                        if (bindVariable != null)
                        {
                            // A target named "Variable" skips all type checks, including the
                            // "[undefined]" check below.
                            if (TargetProperty.Name == "Variable")
                            {
                                return;
                            }
                            var sourceTypeString = bindVariable.VariableType.ToString();

                            var converterType = converterValidationSource?.GetConverterType("ToType");

                            if (converterType != null)
                            {
                                sourceTypeString = converterType;
                            }

                            var errorLevel = ErrorLevels.Error;

                            // The variable-specific tables are used when the target belongs to a
                            // variable. Other targets use the generic tables, where a variable
                            // property other than Value, InitialValue, Min or Max contributes its
                            // own declared type instead.
                            if (targetBindableProperty.GetPropertyObject() is IVariable)
                            {
                                errorLevel = _variableBinding.Mode == BindingMode.OneWay ? BindingMapper.GetOneWayBindingMapValue(sourceTypeString, targetPropertyTypeString) : BindingMapper.GetTwoWayBindingMapValue(sourceTypeString, targetPropertyTypeString);
                            }
                            else
                            {
                                var tempSourceString = sourceTypeString;

                                if (variableBindingSource.SourceProperty.Name != "Value" && variableBindingSource.SourceProperty.Name != "InitialValue" && variableBindingSource.SourceProperty.Name != "Min" && variableBindingSource.SourceProperty.Name != "Max")
                                {
                                    tempSourceString = variableBindingSource.SourceProperty.Type;
                                }

                                errorLevel = _variableBinding.Mode == BindingMode.OneWay ? BindingMapper.GetGenericOneWayBindingMapValue(tempSourceString, targetPropertyTypeString) : BindingMapper.GetGenericTwoWayBindingMapValue(tempSourceString, targetPropertyTypeString);
                            }

                            var isLanguageTable = false;

                            if (variableBindingSource.SourceValue.ContainsKey("IsLanguageTable"))
                            {
                                isLanguageTable = (bool)variableBindingSource.SourceValue["IsLanguageTable"];
                            }

                            // Language-table sources add a mismatch entry only when the target
                            // type is not "STRING" (case-insensitive). Every other source always
                            // goes on to the mismatch entry below.
                            var isTypeMismatch = true;

                            if (isLanguageTable)
                            {
                                isTypeMismatch = !string.Equals(targetPropertyTypeString, "STRING", StringComparison.CurrentCultureIgnoreCase);
                            }

                            if ( isTypeMismatch && !OnValidateTextBoxTextProperty())
                            {
                                var error = new ErrorIdentifier(errorLevel, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name);

                                var indexErrorLevel = ValidateIndirectTypeMismatch(ExpressionNode, true);

                                // Reports whichever of the mapped level and the index-expression
                                // level compares lower. When the two are equal, the index level is
                                // used.
                                if (error.Level < indexErrorLevel)
                                {
                                    targetBindableProperty.AddError(error);
                                }
                                else
                                {
                                    targetBindableProperty.AddError(new ErrorIdentifier(indexErrorLevel, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                                }
                            }

                            // The marker is present when ElementName falls back to raw text, or
                            // when the tree's own text contains it.
                            if (ElementName.Contains("[undefined]") && targetBindableProperty != null)
                            {
                                targetBindableProperty.AddError(new ErrorIdentifier(ErrorLevels.Undefined, "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns SourceValue's entries with "Expression", only if present, replaced by the
        /// resolved text. Other keys, such as "IsLanguageTable", are kept.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var dict = SourceValue.ToDictionary();

            if (dict.ContainsKey("Expression"))
            {
                dict["Expression"] = ResolvedExpressionString();
            }

            return dict;
        }

        /// <summary>
        /// Prefers the tree's text, then the raw stored expression, then an empty string, and
        /// removes every "[undefined]" marker. For example, "[undefined]Arr[Idx]" becomes
        /// "Arr[Idx]".
        /// </summary>
        public string ResolvedExpressionString()
        {
            string expressionValue = string.Empty;

            if (_expressionNode != null)
            {
                expressionValue = _expressionNode.ToExpressionString();
            }
            else if (SourceValue != null && SourceValue.ContainsKey("Expression"))
            {
                expressionValue = SourceValue["Expression"].ToString();
            }

            expressionValue = expressionValue.Replace("[undefined]", string.Empty);

            return expressionValue;
        }


        #endregion

        #region protected methods

        /// <summary>
        /// Detaches the handler from every inner binding that has a source and disposes that
        /// binding. Bindings with a null source are skipped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var bindingItem in _bindings)
                {
                    if (bindingItem?.Source != null)
                    {
                        bindingItem.Source.BindingSourceValueUpdated -= Source_BindingSourceValueUpdated;
                        bindingItem.Dispose();
                    }
                }
            }
           
            base.Dispose(disposing);
        }

        #endregion
    }
}
