/*
 * Binds to a property of a recipe ingredient, which it finds by the family ID, group ID and
 * ingredient name stored in its value dictionary. Synchronize clears the old result, finds the
 * ingredient through the recipe service, picks the property named by "Property" and runs the
 * undefined check. The stored family and group names serve as a fallback. ElementName shows them
 * after an "[undefined]" prefix while the ingredient is unresolved. GetSaveDictionary refreshes
 * them from the live family and group whenever both IDs are valid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.Utilities;
using FormattableString = System.FormattableString;
using Bellero.DomainLayer.Models.Project;
using System.Linq;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.Binding.Recipe
{
    [Serializable]
    internal sealed class RecipeIngredientBindingSource : RecipeBindingSource, IRecipeIngredientBindingSource
    {
        public RecipeIngredientBindingSource(IDictionary<string, object> data, RecipeBindingType recipeType)
            : base(recipeType)
        {
            // A null dictionary is replaced by an empty one before it is handed to SetSourceValue.
            this.SetSourceValue(data ?? new Dictionary<string, object>(), false);
        }

        public override string ElementName
        {
            get
            {
                if (SourceObject != null && SourceProperty != null)
                {
                    // The family and group names come from lookups by the stored IDs, not from the
                    // stored names, so renames show up here.
                    IRecipeFamily recipeFamly = BindingSource.TargetService.RecipeService.FindRecipeFamilyByID(Convert.ToInt32(SourceValue["FamilyId"], System.Globalization.CultureInfo.InvariantCulture));
                    IRecipeGroup recipeGroup = BindingSource.TargetService.RecipeService.FindRecipeGroupByID(Convert.ToInt32(SourceValue["GroupId"], System.Globalization.CultureInfo.InvariantCulture), recipeFamly.ID);
                    return FormattableString.Invariant($"{recipeFamly.Name}.{recipeGroup.Name}.{SourceObject.Name}.{SourceProperty}");
                }
                // Reads the four keys "FamilyName", "GroupName", "IngredientName" and "Property"
                // directly, and joins them with dots after "[undefined]".
                return "[undefined]" + FormattableString.Invariant($"{SourceValue["FamilyName"]}.{SourceValue["GroupName"]}.{SourceValue["IngredientName"]}.{SourceValue["Property"]}");
            }
        }

        public string IngredientLuaName { get; set; }

        public string SourcePropertyType
        {
            get
            {
                string returnString = string.Empty;
                if (SourceProperty != null)
                {
                    returnString = BindingMapper.GetPropertyType(this.SourceProperty, BindingSource.TargetService);
                }
                return returnString;
            }
        }

        public override IBindingSource Clone()
        {
            return new RecipeIngredientBindingSource(this.GetSaveDictionary(), RecipeBindType);
        }

        /// <summary>
        /// Example: FamilyId 3 and GroupId 7 make the stored names those of family 3 and group 7
        /// before a copy is returned. With either ID -1 or unparseable, the stored names, such as
        /// those written when a group was deleted, are saved as they are. A family or group that is
        /// not found stores a null name. This call updates SourceValue itself, so Clone also
        /// refreshes the source it copies from.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            int recipeFamlyID;
            int recipeGroupID;

            if (this.SourceValue.ContainsKey("FamilyId") && this.SourceValue.ContainsKey("GroupId")
                && int.TryParse(this.SourceValue["FamilyId"].ToString(), out recipeFamlyID) && recipeFamlyID != -1
                && int.TryParse(this.SourceValue["GroupId"].ToString(), out recipeGroupID) && recipeGroupID != -1)
            {
                var fc = BindingSource.TargetService.RecipeService.FindRecipeFamilyByID(recipeFamlyID);
                var gp = BindingSource.TargetService.RecipeService.FindRecipeGroupByID(recipeGroupID, recipeFamlyID);
                Dictionary<string, object> data = this.SourceValue.ToDictionary();
                data["FamilyName"] = fc?.Name;
                data["GroupName"] = gp?.Name;
                this.SetSourceValue(data);
            }

            return this.SourceValue.ToDictionary();
        }

        public override void Synchronize()
        {
            this.SynchronizeSourceObject();
            this.SynchronizeSourceProperty();
            UndefinedValidation(SourceObject, SourceProperty);
        }

        public IPropertyObject SynchronizeSourceObject()
        {
            // Clearing first means that a failed lookup or an empty SourceValue leaves both the
            // ingredient and the property null.
            SourceObject = null;
            SourceProperty = null;

            int recipeFamlyID = 0;
            int recipeGroupID = 0;
            IIngredient sourceObj = null;
            if (SourceValue != null && SourceValue.Count > 0)
            {
                // If any of the three keys is missing, both IDs stay 0 for the lookup.
                if (SourceValue.ContainsKey("FamilyId") && SourceValue.ContainsKey("GroupId") && SourceValue.ContainsKey("IngredientName"))
                {
                    int.TryParse(SourceValue["FamilyId"].ToString(), out recipeFamlyID);
                    int.TryParse(SourceValue["GroupId"].ToString(), out recipeGroupID);
                }

                sourceObj = BindingSource.TargetService.RecipeService?.FindIngredientByName(SourceValue["IngredientName"].ToString(), recipeFamlyID, recipeGroupID);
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

        /// <summary>
        /// Must follow SynchronizeSourceObject. The property name must match exactly, case
        /// included, and no match leaves SourceProperty null, as SynchronizeSourceObject set it.
        /// </summary>
        public void SynchronizeSourceProperty()
        {
            string property = string.Empty;
            if (SourceValue.ContainsKey("Property"))
            {
                property = SourceValue["Property"].ToString();
            }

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
