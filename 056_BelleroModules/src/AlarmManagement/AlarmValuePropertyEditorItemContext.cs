/*
 * Editor context for the Value property of level alarms that works out one value type shared by
 * all selected alarms. The primary object sets PrimitiveType from its variable type, and each
 * further object narrows it to the common type of both. Once the type falls to the default, it
 * stays there and every later object is rejected.
 */
using System.Collections.Generic;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement
{
    public class AlarmValuePropertyEditorItemContext : PropertyEditorItemContext
    {
        public AlarmValuePropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }

        protected override bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject)
        {
            var alarmObject = ObjectExtensions.Cast<AlarmObject>(propertyObject);

            if (primaryObject)
            {
                PrimitiveType = GetValueType(alarmObject);
            }
            else if (PrimitiveType != default(PrimitiveType))
            {
                PrimitiveType = GetMatchingType(alarmObject, PrimitiveType);
            }

            // If the mapping returns the default type for any object, this is false.
            return PrimitiveType != default(PrimitiveType);
        }

        private static PrimitiveType GetValueType(AlarmObject alarm)
        {
            return PropertyTypeMapper.ConvertVariableTypeToPrimitiveType(alarm.VariableType);
        }

        private static PrimitiveType GetMatchingType(AlarmObject alarm, PrimitiveType currentType)
        {
            var valueType = GetValueType(alarm);

            return PropertyTypeMapper.CompareAndGetCommonType(currentType, valueType);
        }
    }
}
