/*
 * Numeric value editor context for local variables. For each selected object it decides whether
 * the value can be edited, and it narrows the editor's primitive type across a selection of
 * several objects. The primary object sets PrimitiveType from its own variable type. Any other
 * object is combined with the current PrimitiveType, and an Unknown result excludes that object.
 */
using System;
using System.Collections.Generic;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	public class ValuePropertyEditorItemContext : NumericValuePropertyEditorItemContext
	{
		public ValuePropertyEditorItemContext(string name,
		                                      string fullName,
		                                      string type,
		                                      IList<PropertyObject> propertyObjects,
		                                      PropertyDefinition primaryPropertyDefinition)
			: base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
		{
		}

		protected override bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject)
		{
			// Anything that is not a LocalVariable, null included, throws ArgumentNullException.
			if (propertyObject is not LocalVariable localVariable) throw new ArgumentNullException(nameof(propertyObject));
			if (editorContext is null) throw new ArgumentNullException(nameof(editorContext));

			// If local variable has no primitive type then we can't edit its value.
			if (!localVariable.IsPrimitiveType) return false;

			var primitiveType = PropertyTypeMapper.ConvertVariableTypeToPrimitiveType(localVariable.DataType);
			PrimitiveType = primaryObject ? primitiveType : GetMatchingType(primitiveType);
			if (PrimitiveType == PrimitiveType.Unknown) return false;

			// The minimum comes from the super type of this variable's own type, not from the
			// narrowed PrimitiveType.
			SetMinValue(propertyObject, primaryObject, PrimitiveValueConverter.ToSuperType(primitiveType));
			return true;
		}

		private PrimitiveType GetMatchingType(PrimitiveType type)
		{
			return PropertyTypeMapper.CompareAndGetCommonType(PrimitiveType, type);
		}
	}
}
