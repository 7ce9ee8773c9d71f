/*
 * Property editor context for recipe ingredient values, used for InputMin and InputMax. Before
 * editing an object it checks that the object is an Ingredient. It then collapses the ingredient's
 * variable type to the two numeric kinds the editor provider distinguishes: floating types become
 * Real64, and integer or decimal types become Decimal.
 */
using System;
using System.Collections.Generic;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement
{
    public class RecipeValuePropertyEditorItemContext : NumericValuePropertyEditorItemContext
    {
        public RecipeValuePropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }

        /// <summary>
        /// Returns true when the mapped type is numeric; any other primitive type returns false and
        /// leaves PrimitiveType unchanged.
        /// </summary>
        protected override bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject)
        {
            var ingredient = propertyObject as Ingredient;
            // A null or non-Ingredient object throws ArgumentNullException naming propertyObject,
            // so the null-forgiving use of ingredient below is reached only with an Ingredient.
            if (propertyObject is not Ingredient)
            {
                throw new ArgumentNullException(nameof(propertyObject));
            }

            if (editorContext == null)
            {
                throw new ArgumentNullException(nameof(editorContext));
            }

            var primitiveType = PropertyTypeMapper.ConvertVariableTypeToPrimitiveType(ingredient!.VariableType);

            switch (primitiveType)
            {
                case PrimitiveType.Real32:
                case PrimitiveType.Real64:
                    {
                        // Real32 is widened to Real64, so a float ingredient still gets the double
                        // template.
                        PrimitiveType = PrimitiveType.Real64;

                        return true;
                    }

                case PrimitiveType.UInt8:
                case PrimitiveType.Int8:
                case PrimitiveType.UInt16:
                case PrimitiveType.Int16:
                case PrimitiveType.UInt32:
                case PrimitiveType.Int32:
                case PrimitiveType.UInt64:
                case PrimitiveType.Int64:
                case PrimitiveType.Decimal:
                    {
                        PrimitiveType = PrimitiveType.Decimal;

                        return true;
                    }

                default:
                    return false;
            }
        }
    }
}
