/*
 * Builds property inspector metadata for a user-defined variable type, keyed by the names of the
 * model properties it describes. CreateCategorizationMetadata picks a dictionary from the text of
 * the object's VarTypeName. Arrays get entries for ElementTypeName and Dimensions, structures a
 * hidden ElementTypeName entry, and structure elements a condition-driven ElementTypeName entry.
 * Each call builds a new dictionary, so a caller can change the result without affecting later
 * calls. Any other object, including one that is not an IVariableType, yields null, and
 * GetPresentationProperties yields null for every input.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
    /// <summary>
    /// User Definition Type Property inspector metadata factory
    /// </summary>
    /// <seealso cref="Bellero.SharedInterfaces.Interfaces.IPropertyInspectorMetadataFactory" />
    public class VariableTypePropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
    {
        #region IPropertyInspectorMetadataFactory Implementation
        /// <summary>
        /// Creates categorization metadata.
        /// </summary>
        /// <param name="propertyObject">The property object information.</param>
        /// <returns>metadata information.</returns>
        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject)
        {
            // The enum is matched by its ToString text, so each case label must equal a UdtTypes
            // member name exactly. A null propertyObject, or one that is not an IVariableType,
            // makes the switched value null, which falls through to default.
            switch ((propertyObject as IVariableType)?.VarTypeName.ToString())
            {
                case "Array":
                    // Both array entries are marked condition-impacted and are neither binding
                    // source nor binding target. ElementTypeName is the conditional determiner,
                    // and its participant path joins the two property names with a comma, giving
                    // "Dimensions,ElementTypeName". Dimensions is shown with the VariableDimension
                    // presentation type.
                    return new Dictionary<string, PropertyInspectorMetadata>
                    {
                        {
                            nameof(IVariableType.ElementTypeName),
                            new PropertyInspectorMetadata
                            {
                                CategoryID = 1,
                                //Binding source and target are false got array 
                                IsBindingSource = false,
                                IsBindingTarget = false,
                                PropertyUniqueIdentifier = nameof(IVariableType.ElementTypeName),
                                IsConditionImpacted = true,
                                IsConditionalDeterminer = true,
                                ConditionExecutor = new UdtConditionExecutor(UdtConditionExecutor.RecipeConditionTypes.ElementTypeName),
                                ConditionChangeParticipantPath = string.Concat(nameof(IVariableType.Dimensions), ",", nameof(IVariableType.ElementTypeName)),
                                PropertyResourceKey = "PI_ELEMENT_TYPENAME",
                                PropertyDescriptionKey = "PI_DES_USERDATATYPE_ARRAY_DATATYPE"
                            }
                        },
                        {
                            nameof(IVariableType.Dimensions),
                            new PropertyInspectorMetadata
                            {
                                CategoryID = 1,
                                //Binding source and target are false got array 
                                IsBindingSource = false,
                                IsBindingTarget = false,
                                IsConditionImpacted = true,
                                PropertyUniqueIdentifier = nameof(IVariableType.Dimensions),
                                PresentationType = "VariableDimension",
                                PropertyResourceKey = "PI_DIMENSION",
                                PropertyDescriptionKey = "PI_DES_USERDATATYPE_ARRAY_DIMENTIONAL"
                            }
                        }
                    };
                case "Structure":
                    // A structure has a single ElementTypeName entry that is hidden by default. It
                    // sets no unique identifier, no condition settings and no description key.
                    return new Dictionary<string, PropertyInspectorMetadata>
                    {
                        {
                            nameof(IVariableType.ElementTypeName),
                            new PropertyInspectorMetadata
                            {
                                PresentationType = null,
                                CategoryID = 1,
                                IsBindingSource = false,
                                IsBindingTarget = false,
                                IsPropertyVisibleDefaultValue = false,
                                PropertyResourceKey = "PI_ELEMENT_TYPENAME"
                            }
                        }
                    };
                case "StructureElement":
                    // This entry matches the array's ElementTypeName entry except for its
                    // participant path and description key. The path names only ElementTypeName,
                    // because string.Concat with one argument returns that name. The description
                    // key reuses the resource key.
                    return new Dictionary<string, PropertyInspectorMetadata>
                    {
                        {
                            nameof(IVariableType.ElementTypeName),
                            new PropertyInspectorMetadata
                            {
                                CategoryID = 1,
                                IsBindingSource = false,
                                IsBindingTarget = false,
                                PropertyUniqueIdentifier = nameof(IVariableType.ElementTypeName),
                                IsConditionImpacted = true,
                                IsConditionalDeterminer = true,
                                ConditionExecutor = new UdtConditionExecutor(UdtConditionExecutor.RecipeConditionTypes.ElementTypeName),
                                ConditionChangeParticipantPath = string.Concat(nameof(IVariableType.ElementTypeName)),
                                PropertyResourceKey = "PI_ELEMENT_TYPENAME",
                                PropertyDescriptionKey = "PI_ELEMENT_TYPENAME"
                            }
                        }
                    };
                // Covers every other UdtTypes value, and also the null case from a missing or
                // non-variable-type object.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the presentation properties.
        /// </summary>
        /// <param name="propertyObject">Property obj.</param>
        /// <returns> presentation dictionary metadata.</returns>
        public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject)
        {
            // No presentation properties are supplied for any property object.
            return null;
        }
        #endregion
    }
}
