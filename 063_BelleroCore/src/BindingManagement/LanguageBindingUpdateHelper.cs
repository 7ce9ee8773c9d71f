using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using BRASANO.Core.GraphicObjects;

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
                    var target = new BindingTarget(propertyObject.UniqueId, property.Name) { ScreenId = GetScreenId(propertyObject) };
                    if (property.GetValue(propertyObject) is BindingValue { BindingType: BindingType.LanguageTextBinding } value && isTargetIncluded(target))
                    {
                        bindings.Add(new Binding(target, BindingType.LanguageTextBinding) { BindingText = value.BindingText });
                    }
                }
            }

            return Task.FromResult(bindings);
        }

        /// <summary>
        /// The language-text bindings of the objects that <paramref name="elements"/> show (the objects of a content display and
        /// of the displays in it), whose target <paramref name="isTargetIncluded"/> takes, each with the text it shows now.
        /// </summary>
        public static Task<IList<Binding>> UpdateLanguageBindingTextForContentDisplayAsync(Func<BindingTarget, bool> isTargetIncluded, IEnumerable<GraphicVisualBase> elements, IServiceClientFactory serviceClientFactory, StoreInfo storeInfo)
        {
            var models = new Dictionary<Guid, PropertyObject>();
            foreach (var element in elements ?? throw new ArgumentNullException(nameof(elements)))
            {
                models[element.Model.UniqueId] = element.Model;
            }

            return UpdateBindingLanguageTextsAsync(isTargetIncluded, id => models.TryGetValue(id, out var model) ? model : null, serviceClientFactory, storeInfo);
        }

        /// <summary>The id of the screen, master screen or content that holds <paramref name="propertyObject"/>, null when none does.</summary>
        private static Guid? GetScreenId(PropertyObject propertyObject)
        {
            for (var current = propertyObject; current != null; current = current.Parent)
            {
                if (current.Type == ObjectType.Screen || current.Type == ObjectType.MasterScreen || current.Type == ObjectType.Content)
                {
                    return current.UniqueId;
                }
            }

            return null;
        }
    }
}
