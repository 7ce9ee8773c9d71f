/*
 * Builds, for each kind of recipe object, a dictionary from property name to
 * PropertyInspectorMetadata. Each entry gives the property inspector a property's category,
 * resource keys, presentation type, binding role and conditional wiring. The three-argument
 * CreateCategorizationMetadata is the working entry point: it stores the recipe service in a field
 * and dispatches on the object type to one builder. Only the ingredient builder reads the object
 * itself and, through CanInputEnable, that stored service. Conditions are expressed as pairs: a
 * determiner entry carries a condition executor and a comma-separated list of participant property
 * names, and each listed participant is flagged IsConditionImpacted.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.Infrastructure.Defines;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.PropertyInspector.ViewModels;

    /// <summary>
    /// Both interface members shown here return null, so recipe callers get their tables through
    /// the overload that takes an object type.
    /// </summary>
    public class RecipePropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
    {
        /// <summary>
        /// Set by each three-argument CreateCategorizationMetadata call and read only by
        /// CanInputEnable. It stays null until that overload has run once.
        /// </summary>
        private IRecipeService _recipeService;

        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject)
        {
            // This overload has no object type to dispatch on, so it yields no metadata.
            return null;
        }

        /// <summary>
        /// propertyObject is forwarded only for ingredients. recipeService must be non-null for an
        /// ingredient whose OverwriteInputRange is false, because only that path queries the
        /// service.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject, RecipeObjectTypes objectType, IRecipeService recipeService)
        {
            // Stored in a field so CanInputEnable can reach the service without passing it through
            // the builders. Each call replaces the service kept by the previous one.
            _recipeService = recipeService;
            switch (objectType)
            {
                case RecipeObjectTypes.RecipeControl:
                    return GetCategorizationForRecipeControl();
                case RecipeObjectTypes.RecipeFamily:
                    return GetCategorizationForRecipeFamily();
                case RecipeObjectTypes.RecipeGroup:
                    return GetCategorizationForRecipeGroup();
                case RecipeObjectTypes.Ingredient:
                    return GetCategorizationForRecipeIngredient(propertyObject);
                case RecipeObjectTypes.Recipe:
                    return GetCategorizationForRecipe();
                default:
                    // Any object type without its own case falls back to the recipe control table.
                    return GetCategorizationForRecipeControl();
            }
        }

        /// <summary>
        /// Categorizations for recipe control.
        /// </summary>
        /// <returns>
        /// Returns the categorization for control properties.
        /// </returns>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForRecipeControl()
        {
            // Every entry uses category 1. The control's own ID is display-only, with input
            // disabled by default. FamilyID, GroupID and RecipeID are the only entries here that
            // act as both binding source and target, and they are limited to integer binding.
            // DataLocation and EncryptDatabase form a condition pair: DataLocation names
            // EncryptDatabase in its participant path and carries the All-type executor, while
            // EncryptDatabase is flagged as impacted. Renaming either property changes the nameof
            // strings on both sides, so the pair stays consistent.
            Dictionary<string, PropertyInspectorMetadata> recipeProperties =
                new Dictionary<string, PropertyInspectorMetadata>
                {
                    {
                        nameof(IRecipeControl.ID),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            PresentationType = "NumericTextBlock",
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            IsPropertyInputEnabledDefaultValue = false,
                            PropertyResourceKey = "PI_ID"
                        }
                    },
                    {
                        nameof(IRecipeControl.FamilyID),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = true,
                            IsBindingTarget = true,
                            PropertyResourceKey = "PI_RECIPE_FAMILYID",
                            PropertyDescriptionKey = "PI_DES_RECIPECONTROL_FAMILYID",
                            SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBinding
                        }
                    },
                    {
                        nameof(IRecipeControl.GroupID),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = true,
                            IsBindingTarget = true,
                            PropertyResourceKey = "PI_RECIPE_GROUPID",
                            PropertyDescriptionKey = "PI_DES_RECIPECONTROL_GROUPID",
                            SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBinding
                        }
                    },
                    {
                        nameof(IRecipeControl.RecipeID),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = true,
                            IsBindingTarget = true,
                            PropertyResourceKey = "PI_RECIPEID",
                            PropertyDescriptionKey = "PI_DES_RECIPECONTROL_RECIPEID",
                            SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBinding
                        }
                    },
                    {
                        nameof(IRecipeControl.ExportImportDataLocation),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            PresentationType = "ExportImportDataLocation",
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            PropertyResourceKey = "PI_EXPORTIMPORTDATALOCAION",
                            PropertyDescriptionKey = "PI_DES_RECIPECONTROL_EXPORTIMPORTLOCATION"
                        }
                    },
                    {
                        nameof(IRecipeControl.ExportImportFolderName),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            PropertyResourceKey = "PI_FOLDERNAME",
                            PropertyDescriptionKey = "PI_DES_RECIPECONTROL_FOLDERNAME"
                        }
                    },
                    {
                        nameof(IRecipeControl.RecipeDataDirection),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            PropertyResourceKey = "PI_RECIPEDATADIRECTION",
                            PropertyDescriptionKey = "PI_DES_RECIPECONTROL_DATADIRECTION"
                        }
                    },
                    {
                        nameof(IRecipeControl.DataLocation),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            PresentationType = "InternalDataLocation",
                            IsBindingSource = false,
                            IsBindingTarget = true,
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                            PropertyResourceKey = "PI_SAVEIN",
                            ConditionChangeParticipantPath = nameof(IRecipeControl.EncryptDatabase),
                            IsConditionalDeterminer = true,
                            ConditionExecutor = new RecipeConditionExecutor(RecipeConditionExecutor.RecipeConditionTypes.All),
                            PropertyUniqueIdentifier = nameof(IRecipeControl.DataLocation)
                        }
                    },
                    {
                        nameof(IRecipeControl.EncryptDatabase),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = false,
                            IsBindingTarget = true,
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                            PropertyResourceKey = "PI_RECIPE_ENCRYPTDATABASE",
                            IsConditionImpacted = true,
                            PropertyUniqueIdentifier = nameof(IRecipeControl.EncryptDatabase)
                        }
                    }
                };
            // A new dictionary is built on every call, so a caller can modify the result without
            // affecting later calls.
            return recipeProperties;
        }

        /// <summary>
        /// Categorizations for recipe family.
        /// </summary>
        /// <returns>
        /// Returns the categorization for recipe family properties.
        /// </returns>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForRecipeFamily()
        {
            // The family, group and recipe tables share one shape. Each has an ID shown as
            // "RecipeID" with input disabled by default and no binding. Each has a Label limited
            // to reset and constant binding types, and the tables differ only in the label's
            // description key.
            Dictionary<string, PropertyInspectorMetadata> recipeProperties =
                new Dictionary<string, PropertyInspectorMetadata>
                {
                    {
                        nameof(IRecipeFamily.ID),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            PresentationType = "RecipeID",
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            IsPropertyInputEnabledDefaultValue = false,
                            PropertyResourceKey = "PI_ID"
                        }
                    },
                    {
                        nameof(IRecipeFamily.Label),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                            PropertyResourceKey = "PI_LABEL",
                            PropertyDescriptionKey = "PI_DES_RECIPEFAMILY_LEBEL"
                        }
                    }
                };
            // Returns a freshly built two-entry table.
            return recipeProperties;
        }

        /// <summary>
        /// Categorizations for recipe group.
        /// </summary>
        /// <returns>
        /// Returns the categorization for recipe group properties.
        /// </returns>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForRecipeGroup()
        {
            // Same two entries as the family table. Only PropertyDescriptionKey on Label differs.
            Dictionary<string, PropertyInspectorMetadata> recipeProperties =
                new Dictionary<string, PropertyInspectorMetadata>
                {
                    {
                        nameof(IRecipeGroup.ID),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            PresentationType = "RecipeID",
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            IsPropertyInputEnabledDefaultValue = false,
                            PropertyResourceKey = "PI_ID"
                        }
                    },
                    {
                        nameof(IRecipeGroup.Label),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                            PropertyResourceKey = "PI_LABEL",
                            PropertyDescriptionKey = "PI_DES_RECIPEGROUP_LEBEL"
                        }
                    }
                };
            // Returns a freshly built two-entry table.
            return recipeProperties;
        }

        public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject)
        {
            // No presentation properties are defined for any recipe object.
            return null;
        }

        /// <summary>
        /// Adds the Label, Value and InputMode entries that all three ingredient branches share.
        /// Dictionary.Add throws on a key that is already present, so each branch calls this first
        /// on a new, empty dictionary.
        /// </summary>
        private void AddSameMetadataIngredientProperties(Dictionary<string, PropertyInspectorMetadata> recipeProperties)
        {
            // Label can be used as a binding source but not as a target, and only with reset and
            // constant binding types.
            recipeProperties.Add(
                nameof(IIngredient.Label),
                new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = true,
                    IsBindingTarget = false,
                    SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                    PropertyUniqueIdentifier = nameof(IIngredient.Label),
                    PropertyResourceKey = "PI_LABEL",
                    PropertyDescriptionKey = "PI_DES_INGREDIENT_LEBEL"
                });
            // Value is a determiner using the VariableType executor. Its participant path is
            // formatted to "InputMin,InputMax,OverwriteInputRange", and all three of those entries
            // are flagged IsConditionImpacted. Its binding types combine the recipe and common
            // markers into one comma-separated string.
            recipeProperties.Add(
                nameof(IIngredient.Value),
                new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = true,
                    IsBindingTarget = true,
                    SupportedBindingTypes = BindingMarkerType.Recipe + "," + BindingMarkerType.Common,
                    PropertyUniqueIdentifier = nameof(IIngredient.Value),
                    IsConditionalDeterminer = true,
                    ConditionExecutor = new RecipeConditionExecutor(RecipeConditionExecutor.RecipeConditionTypes.VariableType),
                    ConditionChangeParticipantPath = string.Format(
                        "{0},{1},{2}",
                        nameof(IIngredient.InputMin),
                        nameof(IIngredient.InputMax),
                        nameof(IIngredient.OverwriteInputRange)),
                    PropertyResourceKey = "PI_VALUE",
                    PresentationType = "IngredientVariablePropertyString",
                    PropertyDescriptionKey = "PI_DES_INGREDIENT_VALUE"
                });
            // InputMode is neither a binding source nor a target and plays no part in any
            // condition.
            recipeProperties.Add(
                nameof(IIngredient.InputMode),
                new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyUniqueIdentifier = nameof(IIngredient.InputMode),
                    PropertyResourceKey = "PI_INPUTMODE",
                    PropertyDescriptionKey = "PI_DES_INGREDIENT_INPUTMODE"
                });
        }

        /// <summary>
        /// Returns whether the service classes the variable type as numeric. The caller uses this
        /// to choose the branch in which the range fields keep their default enabled state.
        /// </summary>
        private bool CanInputEnable(VariableTypes variableType)
        {
            // Dereferences the stored service, so it needs a prior three-argument
            // CreateCategorizationMetadata call with a non-null service.
            return _recipeService.IsNumericVariableType(variableType);
        }

        /// <summary>
        /// Categorizations for recipe.
        /// </summary>
        /// <returns>
        /// Returns the categorization for recipe properties.
        /// </returns>
        private Dictionary<string, PropertyInspectorMetadata> GetCategorizationForRecipe()
        {
            // A third copy of the ID-and-Label shape, differing only in the label description key.
            // It is reached only through the Recipe case of the dispatch.
            Dictionary<string, PropertyInspectorMetadata> recipeProperties =
                new Dictionary<string, PropertyInspectorMetadata>
                {
                    {
                        nameof(IRecipe.ID),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            PresentationType = "RecipeID",
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            IsPropertyInputEnabledDefaultValue = false,
                            PropertyResourceKey = "PI_ID"
                        }
                    },
                    {
                        nameof(IRecipe.Label),
                        new PropertyInspectorMetadata
                        {
                            CategoryID = 1,
                            IsBindingSource = false,
                            IsBindingTarget = false,
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                            PropertyResourceKey = "PI_LABEL",
                            PropertyDescriptionKey = "PI_DES_RECIPE_LEBEL"
                        }
                    }
                };
            // Returns a freshly built two-entry table.
            return recipeProperties;
        }

        /// <summary>
        /// Categorizations for recipe ingredient.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <returns>
        /// Returns the categorization for recipe ingredient properties.
        /// </returns>
        private Dictionary<string, PropertyInspectorMetadata> GetCategorizationForRecipeIngredient(IPropertyObject propertyObject)
        {
            IIngredient iIngredient = propertyObject as IIngredient;
            if (iIngredient == null)
            {
                // A non-ingredient object, including null, yields null rather than an empty table,
                // so callers must handle a null result.
                return null;
            }
            // Every branch produces the same six keys: the three shared ones, then
            // OverwriteInputRange, InputMin and InputMax. The branches differ only in which of
            // these start with input disabled.
            Dictionary<string, PropertyInspectorMetadata> recipeProperties = new Dictionary<string, PropertyInspectorMetadata>();
            // The branch follows the ingredient's state. With OverwriteInputRange true, InputMin
            // and InputMax get IsPropertyInputEnabledDefaultValue = false. With it false and a
            // numeric variable type, none of the three range entries sets that flag. With it false
            // and a non-numeric type, OverwriteInputRange, InputMin and InputMax all set it false.
            if (iIngredient.OverwriteInputRange)
            {
                AddSameMetadataIngredientProperties(recipeProperties);
                // OverwriteInputRange is both impacted (as a participant of Value) and a
                // determiner. Its own executor lists "InputMin,InputMax" as participants.
                recipeProperties.Add(
                    nameof(IIngredient.OverwriteInputRange),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "OverwriteInputRange",
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.OverwriteInputRange),
                        IsConditionImpacted = true,
                        IsConditionalDeterminer = true,
                        ConditionExecutor = new RecipeConditionExecutor(RecipeConditionExecutor.RecipeConditionTypes.OverwriteInputRange),
                        ConditionChangeParticipantPath = string.Format(
                            "{0},{1}",
                            nameof(IIngredient.InputMin),
                            nameof(IIngredient.InputMax)),
                        PropertyResourceKey = "PI_USEVARIABLEINPUTRANGE",
                        PropertyDescriptionKey = "PI_DES_INGREDIENT_OVERWRITEINPUTRANGE"
                    });
                // In this branch the range fields start with input disabled even though
                // overwriting is switched on.
                recipeProperties.Add(
                    nameof(IIngredient.InputMin),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.InputMin),
                        IsConditionImpacted = true,
                        IsPropertyInputEnabledDefaultValue = false,
                        PropertyResourceKey = "PI_MININPUT"
                    });
                // InputMax mirrors InputMin in every branch, so changing one entry usually means
                // changing the other.
                recipeProperties.Add(
                    nameof(IIngredient.InputMax),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.InputMax),
                        IsConditionImpacted = true,
                        IsPropertyInputEnabledDefaultValue = false,
                        PropertyResourceKey = "PI_MAXINPUT"
                    });
            }
            else if (CanInputEnable(_recipeService.GetVariableType(iIngredient.VariableType)))
            {
                // Reached only when OverwriteInputRange is false. The service first maps the
                // ingredient's VariableType to a VariableTypes value, and CanInputEnable then
                // tests that value for being numeric.
                AddSameMetadataIngredientProperties(recipeProperties);
                recipeProperties.Add(
                    nameof(IIngredient.OverwriteInputRange),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "OverwriteInputRange",
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.OverwriteInputRange),
                        IsConditionImpacted = true,
                        IsConditionalDeterminer = true,
                        ConditionExecutor = new RecipeConditionExecutor(RecipeConditionExecutor.RecipeConditionTypes.OverwriteInputRange),
                        ConditionChangeParticipantPath = string.Format(
                            "{0},{1}",
                            nameof(IIngredient.InputMin),
                            nameof(IIngredient.InputMax)),
                        PropertyResourceKey = "PI_USEVARIABLEINPUTRANGE",
                        PropertyDescriptionKey = "PI_DES_INGREDIENT_OVERWRITEINPUTRANGE"
                    });
                // Unlike the other branches, this one leaves IsPropertyInputEnabledDefaultValue
                // unset on the range fields, so they keep the metadata type's default.
                recipeProperties.Add(
                    nameof(IIngredient.InputMin),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.InputMin),
                        IsConditionImpacted = true,
                        PropertyResourceKey = "PI_MININPUT"
                    });
                recipeProperties.Add(
                    nameof(IIngredient.InputMax),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.InputMax),
                        IsConditionImpacted = true,
                        PropertyResourceKey = "PI_MAXINPUT"
                    });
            }
            else
            {
                // Overwriting is off and the variable type is not numeric, so no part of the range
                // is meant to start editable.
                AddSameMetadataIngredientProperties(recipeProperties);
                // This is the only branch in which the OverwriteInputRange entry itself starts
                // with input disabled.
                recipeProperties.Add(
                    nameof(IIngredient.OverwriteInputRange),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "OverwriteInputRange",
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.OverwriteInputRange),
                        IsConditionImpacted = true,
                        IsConditionalDeterminer = true,
                        ConditionExecutor = new RecipeConditionExecutor(RecipeConditionExecutor.RecipeConditionTypes.OverwriteInputRange),
                        ConditionChangeParticipantPath = string.Format(
                            "{0},{1}",
                            nameof(IIngredient.InputMin),
                            nameof(IIngredient.InputMax)),
                        IsPropertyInputEnabledDefaultValue = false,
                        PropertyResourceKey = "PI_USEVARIABLEINPUTRANGE",
                        PropertyDescriptionKey = "PI_DES_INGREDIENT_OVERWRITEINPUTRANGE"
                    });
                // Minimum and maximum start disabled here as well, matching the checkbox above.
                recipeProperties.Add(
                    nameof(IIngredient.InputMin),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.InputMin),
                        IsConditionImpacted = true,
                        IsPropertyInputEnabledDefaultValue = false,
                        PropertyResourceKey = "PI_MININPUT"
                    });
                recipeProperties.Add(
                    nameof(IIngredient.InputMax),
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        PropertyUniqueIdentifier = nameof(IIngredient.InputMax),
                        IsConditionImpacted = true,
                        IsPropertyInputEnabledDefaultValue = false,
                        PropertyResourceKey = "PI_MAXINPUT"
                    });
            }
            // Holds six entries whichever branch ran.
            return recipeProperties;
        }
    }
}
