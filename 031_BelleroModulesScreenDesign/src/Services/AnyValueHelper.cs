/*
 * Unwraps an AnyValue to the raw value it stores: null input gives null, and a stored
 * IValueContainer yields its Data rather than the container itself.
 */
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.Services
{
    public static class AnyValueHelper
    {
        public static object GetActualValue(AnyValue anyValue)
        {
            if (anyValue == null)
            {
                return null;
            }

            var valueContainer = anyValue.Value.Value as IValueContainer;
            if (valueContainer != null)
            {
                return valueContainer.Data;
            }

            return anyValue.Value.Value;
        }
    }
}
