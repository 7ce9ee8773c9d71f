using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.BindingManagement
{
    /// <summary>The language-text bindings of objects, with the texts they show.</summary>
    public static class LanguageBindingUpdateHelper
    {
        /// <summary>
        /// The language-text bindings of the properties of the objects that <paramref name="getObject"/> gives, whose
        /// target <paramref name="isTargetIncluded"/> takes, each with the text it shows now.
        /// </summary>
        public static Task<IList<Binding>> UpdateBindingLanguageTextsAsync(Func<BindingTarget, bool> isTargetIncluded, Func<Guid, PropertyObject> getObject, IServiceClientFactory serviceClientFactory, StoreInfo storeInfo)
        {
            if (isTargetIncluded == null)
            {
                throw new ArgumentNullException(nameof(isTargetIncluded));
            }

            if (getObject == null)
            {
                throw new ArgumentNullException(nameof(getObject));
            }

            IList<Binding> bindings = new List<Binding>();
            var store = serviceClientFactory?.GetInstance<ProjectStore>(storeInfo);
            var objects = (store?.GetObjectIds() ?? new List<Guid>()).Select(getObject).Where(o => o != null);
            foreach (var propertyObject in objects)
            {
                foreach (var property in propertyObject.GetType().GetProperties().Where(p => p.PropertyType == typeof(BindingValue) && p.GetIndexParameters().Length == 0))
                {
                    var target = new BindingTarget(propertyObject.UniqueId, property.Name);
                    if (property.GetValue(propertyObject) is BindingValue { BindingType: BindingType.LanguageTextBinding } value && isTargetIncluded(target))
                    {
                        bindings.Add(new Binding(target, BindingType.LanguageTextBinding) { BindingText = value.BindingText });
                    }
                }
            }

            return Task.FromResult(bindings);
        }
    }
}
