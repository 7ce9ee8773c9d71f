/*
 * Tells whether indirect variable addressing is offered for a property object. Ingredients,
 * logging records, bool alarms and level alarms return false, and every other object, including
 * null, returns true.
 */
using System.Windows;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Defines
{
    public static class ArrayIndirectHelper
    {
        public static bool IsIndirectVariableSupported(IPropertyObject targetObject)
        {
            bool b = true;
            if (targetObject is IIngredient || targetObject is ILoggingRecord || targetObject is IBoolAlarm || targetObject is ILevelAlarm)
            {
                b = false;
            }

            return b;
        }
    }
}
