using Bellero.Shared.Helpers;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject
    {
        /// <summary>The value of the property <paramref name="fullName"/> ("Addressing.AddressBase"); null when the object has no such property.</summary>
        public object GetValue(string fullName)
        {
            object owner = this;
            foreach (var name in fullName.Split('.'))
            {
                if (owner == null || owner.GetType().GetProperty(name) == null)
                {
                    return null;
                }

                owner = ClrPropertyAccessor.CreateAccessor(owner.GetType()).GetValue(owner, name, true);
            }

            return owner;
        }

        /// <summary>Whether the property <paramref name="fullName"/> holds a value of type <typeparamref name="T"/>.</summary>
        public bool TryGetValue<T>(string fullName, out T value) => PrimitiveValueConverter.TryConvert(GetValue(fullName), out value);

        public T GetValueOrDefault<T>(string fullName, T defaultValue = default) => TryGetValue<T>(fullName, out var value) ? value : defaultValue;
    }
}
