/*
 * Finds the validation rule for a property on demand. A validator the manager already holds is
 * used first; otherwise the rule is looked up in script definition tables. The lookup builds the
 * chain from the root ancestor down to the property, then walks the nested tables level by level,
 * matching each child's Name. The Validation entry found for the property itself is turned into a
 * validator; when no source has one, an empty validator is created instead.
 */
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Bellero.DomainLayer.Models
{
    class OnDemandValidation : IOnDemandValidation
    {
        public OnDemandValidation(IPropertyValidationManager validator)
        {
            Validator = validator;
        }

        public IPropertyValidationManager Validator { get; }

        /// <summary>
        /// Recursively inserts each ancestor at index 0, so a list that already holds the property
        /// ends ordered root first and property last; a property without a parent leaves the list
        /// unchanged.
        /// </summary>
        private IProperty GetHierarchy(IProperty property, List<IProperty> hierarchy)
        {
            if (property.Parent != null)
            {
                hierarchy.Insert(0, property.Parent);
                return GetHierarchy(property.Parent, hierarchy);
            }

            return property;
        }

        private IDictionary<string, object> GetValidation(IProperty property, IScriptTable definitionsTable)
        {
#pragma warning disable S3358 // Ternary operators should not be nested
            var PropertyList = new List<IProperty> { property };
            // Example: Width inside struct Size, which has no parent, gives [Size, Width].
            GetHierarchy(property, PropertyList);

            var hierarchyEnumerator = PropertyList.GetEnumerator();
            var table = definitionsTable;
            while (hierarchyEnumerator.MoveNext())
            {
                if (table != null && hierarchyEnumerator.Current != null)
                {
                    foreach (var child in table.Children)
                    {
                        if (child != null)
                        {
                            // Only the last entry is the property itself, so Validation is
                            // returned only at the leaf; a name match on an ancestor falls to the
                            // descent branch.
                            if (Object.Equals(property, hierarchyEnumerator.Current) == true && child["Name"].ToValue<string>() == hierarchyEnumerator.Current.Name && child.ContainsKey("Validation") == true)
                            {
                                return child["Validation"].Mapping();
                            }
                            else if (child["Name"].ToValue<string>() == hierarchyEnumerator.Current.Name)
                            {
                                table = child;

                                // Struct, StructList and ClickTrigger definitions keep their
                                // members under Default, and List definitions under
                                // ValidationDefinition, so the walk steps into that subtable
                                // before matching the next level.
                                if ((hierarchyEnumerator.Current.Type == "Struct" || hierarchyEnumerator.Current.Type == "StructList" || hierarchyEnumerator.Current.Type == "ClickTrigger") && table.ContainsKey("Default"))
                                {
                                    table = table["Default"];
                                }
                                if (hierarchyEnumerator.Current.Type == "List" && table.ContainsKey("ValidationDefinition"))
                                {
                                    table = table["ValidationDefinition"];
                                }
#pragma warning restore S3358 // Ternary operators should not be nested

                                if (hierarchyEnumerator.Current.Type != "StructList")
                                {
                                    break;
                                }

                                // the next value has the format of a "List" (with logical name "Default") instead of a struct as the struct has no name
                                table = table.Children?.FirstOrDefault();   // StructList should have only one struct as subtype
                                // Skips the hierarchy entry for the unnamed struct element, since
                                // table already points at it. Example: for Items, then the
                                // element, then Name, the walk matches Items and then looks up
                                // Name inside the element.
                                hierarchyEnumerator.MoveNext();
                                break;
                            }
                        }
                    }
                }
            }

            // Reached when the hierarchy runs out without the leaf's definition having a
            // Validation key.
            return null;
        }

        /// <summary>
        /// Returns null unless the script has the key and invoking it yields a script table, so the
        /// caller moves on to the next source.
        /// </summary>
        private IDictionary<string, object> GetValidationFromDefinition(string key, dynamic script, IProperty validateProperty)
        {
            IDictionary<string, object> Result = null;
            if (script.ContainsKey(key) == true)
            {
                if (script.Invoke(key) is IScriptTable definitionsTable)
                {
                    Result = GetValidation(validateProperty, definitionsTable);
                }
            }

            return Result;
        }

        private IValidator GetValidator(dynamic script, IProperty validateProperty, string scriptName)
        {
            IDictionary<string, object> Validation = null;
            if(string.IsNullOrWhiteSpace(scriptName))
            {
                // The sources are tried in fixed order, and the first non-null rule wins. The
                // order is Bellero, plain, Bellero validation, then global definitions.
                Validation = GetValidationFromDefinition("BelleroPropertyDefinition", script, validateProperty);

                if (Validation == null)
                {
                    Validation = GetValidationFromDefinition("PropertyDefinition", script, validateProperty);
                }

                if (Validation == null)
                {
                    Validation = GetValidationFromDefinition("BelleroValidationDefinition", script, validateProperty);
                }

                // The global definitions are read by index as a table value rather than invoked.
                if (script.ContainsKey("GlobalPropertyDefinition") && Validation == null)
                {
                    if (script["GlobalPropertyDefinition"] is IScriptTable definitionsTable)
                    {
                        Validation = GetValidation(validateProperty, definitionsTable);
                    }
                }
            }
            else
            {
                // With a script name given, only that table is searched; the default sources are
                // not tried.
                if (script.ContainsKey(scriptName))
                {
                    if (script[scriptName] is IScriptTable definitionsTable)
                    {
                        Validation = GetValidation(validateProperty, definitionsTable);
                    }
                }
            }
            
            if(Validation != null)
            {
                return Validator.CreateValidator(new System.Collections.ObjectModel.ReadOnlyDictionary<string,object>(Validation));
            }

            return Validator.CreateEmptyValidator();
        }

        /// <summary>
        /// An empty script name selects the ordered default sources.
        /// </summary>
        public IValidator GetPropertyValidator(dynamic script, IPropertyObject propertyObject, IProperty validateProperty)
        {
            return GetPropertyValidator(script, propertyObject, validateProperty, string.Empty);
        }

        public IValidator GetPropertyValidator(dynamic script, IPropertyObject propertyObject, IProperty validateProperty, string scriptName)
        {
#pragma warning restore S3358 // Ternary operators should not be nested
            // A validator the manager already holds for this object and property takes precedence;
            // the script is read only when the manager returns null.
            IValidator Result = Validator.GetValidator(propertyObject, validateProperty);
            if (Result == null)
            {
                Result = GetValidator(script, validateProperty, scriptName);
            }

            return Result;
        }
    }
}
