/*
 * Binds to the recipe service's recipe control and to one of its properties, using a stored
 * dictionary of settings. Synchronize first resolves the control from the "Expression" value. The
 * control is matched by numeric ID, or by the "Name" value when that ID is -1. It then looks up
 * the property named in "Property" on that control and runs the undefined check. ElementName gives
 * "control.property" once both are resolved, and an "[undefined]" form built from the stored
 * property name otherwise. Clone rebuilds an instance from the save dictionary, so the copy
 * carries the same stored values but must be synchronized again.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using FormattableString = System.FormattableString;
using Bellero.Utilities;
using System.Linq;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.Binding.Recipe
{
    [Serializable]
    internal sealed class RecipeControlBindingSource : RecipeBindingSource, IRecipeControlBindingSource
    {
        public RecipeControlBindingSource(IDictionary<string, object> data, RecipeBindingType recipeType)
            : base(recipeType)
        {
            // A null dictionary is replaced by an empty one before it is handed to SetSourceValue.
            this.SetSourceValue(data ?? new Dictionary<string, object>(), false);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822", Justification = "Should be instance not static")]
        public override object Data => this.ElementName;

        public override string ElementName
        {
            get
            {
                if (SourceObject != null && SourceProperty != null)
                {
                    return FormattableString.Invariant($"{SourceObject.Name}.{SourceProperty}");
                }
                // With no resolved control, the text is "[undefined]RecipeControl1." followed by
                // the stored "Property" value, or by nothing when that key is absent.
                return "[undefined]" + "RecipeControl1." + (SourceValue.ContainsKey("Property") ? SourceValue["Property"].ToString() : string.Empty);
            }
        }

        public string SourcePropertyType
        {
            get
            {
                string returnString = string.Empty;
                if (SourceProperty != null)
                {
                    // Stays empty until SynchronizeSourceProperty has set a property; otherwise
                    // BindingMapper gives the type text for the current target service.
                    returnString = BindingMapper.GetPropertyType(this.SourceProperty, BindingSource.TargetService);
                }
                return returnString;
            }
        }

        public override IBindingSource Clone()
        {
            // The copy is built from GetSaveDictionary and the same binding type; its control and
            // property are not copied and stay unresolved until it is synchronized.
            return new RecipeControlBindingSource(this.GetSaveDictionary(), RecipeBindType);
        }

        public override void Synchronize()
        {
            this.SynchronizeSourceObject();
            this.SynchronizeSourceProperty();
            UndefinedValidation(SourceObject, SourceProperty);
        }

        public IPropertyObject SynchronizeSourceObject()
        {
            // controlid stays 0 when "Expression" is missing or does not parse, so the ID path
            // then matches only a control whose ID is 0.
            int controlid = 0;
            IRecipeControl sourceObj = null;
            if (SourceValue != null && SourceValue.Count > 0)
            {
                if (SourceValue.ContainsKey("Expression"))
                {
                    int.TryParse(SourceValue["Expression"].ToString(), out controlid);
                }

                // -1 means the binding refers to the control by name, compared case-insensitively;
                // this path reads "Name" only when it exists.
                if (controlid == -1)
                {
                    if (BindingSource.TargetService.RecipeService.RecipeControl != null && SourceValue.ContainsKey("Name") && BindingSource.TargetService.RecipeService.RecipeControl.Name.Equals((SourceValue["Name"].ToString()), StringComparison.CurrentCultureIgnoreCase))
                    {
                        sourceObj = BindingSource.TargetService.RecipeService?.RecipeControl;
                    }
                }
                else
                {
                    if (BindingSource.TargetService.RecipeService.RecipeControl != null)
                    {
                        if (BindingSource.TargetService.RecipeService.RecipeControl.ID.Equals(controlid))
                        {
                            sourceObj = BindingSource.TargetService.RecipeService.RecipeControl;
                        }
                    }
                }

                // A failed match clears both the control and the property, so no property is left
                // pointing at a control that is no longer bound. A null or empty SourceValue skips
                // all of this and keeps the previous SourceObject.
                if (sourceObj == null)
                {
                    SourceObject = null;
                    SourceProperty = null;
                }
                else
                {
                    SourceObject = sourceObj;
                }
            }

            return SourceObject;
        }

        public void SynchronizeSourceProperty()
        {
            string property = string.Empty;
            if (SourceValue.ContainsKey("Property"))
            {
                property = SourceValue["Property"].ToString();
            }

            // Must run after SynchronizeSourceObject, as Synchronize does. A property is set only
            // when one with exactly that name, case included, exists; otherwise SourceProperty
            // keeps the value it had.
            if (SourceObject != null && !string.IsNullOrWhiteSpace(property))
            {
                var p = SourceObject.Properties.FirstOrDefault(x => x.Name == property.ToString());
                if (p != null)
                {
                    SourceProperty = p;
                }
            }
        }
    }
}
