/*
 * Prepares the numeric display value editor for one or more selected objects. It picks the
 * editor's primitive type from each object's Format and keeps the smallest current value as
 * MinValue. For each object it first folds that object's value into MinValue using the type in
 * effect so far, then reads Format, then updates PrimitiveType and the type name through SetType
 * before calling the base class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class NumericDisplayValuePropertyEditorItemContext : PropertyEditorItemContext, INumericValuePropertyEditorItemContext
    {
        public NumericDisplayValuePropertyEditorItemContext(
            string name,
            string fullName,
            string type,
            IList<PropertyObject> propertyObjects,
            PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }

        /// <summary>
        /// Holds null when any object has no value, or when the values cannot be converted to the
        /// current type.
        /// </summary>
        public object MinValue { get; private set; }

        protected override bool CheckAndPrepareForObjectOverride(
            PropertyObject propertyObject,
            PropertyEditorContext editorContext,
            bool primaryObject)
        {
            // This uses PrimitiveType as it stands before this object's own Format is read.
            SetMinValue(
                propertyObject,
                primaryObject,
                PrimitiveType);

            // A Format below 6 maps to Int32 and any other value to UInt32. For example,
            // Format 5 gives Int32 and Format 6 gives UInt32.
            var primitiveType
                = propertyObject.GetValueOrDefault("Format", default(int))
                    < 6
                    ? PrimitiveType.Int32
                    : PrimitiveType.UInt32;

            // The primary object sets the type. Other objects can only change it to Int32, so one
            // signed object makes the shared type Int32. Example: primary Format 7 gives UInt32,
            // then a second object with Format 2 gives Int32.
            if (primaryObject)
            {
                PrimitiveType = primitiveType;
            }
            else if (primitiveType == PrimitiveType.Int32)
            {
                PrimitiveType = primitiveType;
            }

            SetType(PrimitiveType.ToString());

            return base.CheckAndPrepareForObjectOverride(
                propertyObject,
                editorContext,
                primaryObject);
        }

        protected void SetMinValue(
            PropertyObject propertyObject,
            bool primaryObject,
            PrimitiveType primitiveType)
        {
            if (propertyObject == null)
            {
                throw new ArgumentNullException(nameof(propertyObject));
            }

            // Only the Int8..UInt32 range, Int64 and Date have a minimum; this depends on the
            // order of the PrimitiveType enum.
            var hasMinimum
                = (primitiveType >= PrimitiveType.Int8 && primitiveType <= PrimitiveType.UInt32)
                    || primitiveType == PrimitiveType.Int64
                    || primitiveType == PrimitiveType.Date;
            if (!hasMinimum)
            {
                return;
            }

            var value = propertyObject.GetValue(FullName);

            // For a bound value, the binding's fallback value is used as the candidate minimum.
            if (value is BindingValue bindingValue)
            {
                value = bindingValue.FallbackValue;
            }

            // The primary object starts the running minimum and each later object is folded into
            // it. Once the minimum is null it stays null.
            MinValue
                = primaryObject
                    ? value
                    : GetMinimum(value, MinValue, primitiveType);
        }

        /// <summary>
        /// Both values are converted to the given type and the smaller one is returned. Ties return
        /// the converted second value. Example: 5 and 3 give 3. A null input, or two values that
        /// cannot be converted, give null. When only one value converts, a debug assertion fires
        /// and null is returned.
        /// </summary>
        private static object GetMinimum(
            object value1,
            object value2,
            PrimitiveType primitiveType)
        {
            if (value1 == null || value2 == null)
            {
                return null;
            }

            var value1Converted
                = PrimitiveValueConverter.TryConvert(primitiveType, value1);
            var value2Converted
                = PrimitiveValueConverter.TryConvert(primitiveType, value2);

            if (value1Converted == null && value2Converted == null)
            {
                return null;
            }

            if (value1Converted == null || value2Converted == null)
            {
                Debug.Assert(
                    false,
                    $"The value cannot be converted to {primitiveType}. value1:{value1}, value2:{value2}");

                return null;
            }

            return value1Converted.CompareTo(value2Converted) < 0
                ? value1Converted
                : value2Converted;
        }
    }
}
