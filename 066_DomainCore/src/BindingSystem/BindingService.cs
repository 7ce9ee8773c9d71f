/*
 * Finds and changes bindings on the project's objects by reflection: a binding is any readable
 * public property whose value is a BindingValue. Queries walk the store's objects and build a
 * BindingTarget and a Binding for each such property. Sources come from the ones the value stores,
 * or else from parsing its text with the injected parser. Setting or removing a binding writes a
 * new BindingValue, or null, into the target's property through the store's change mechanism.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.BindingSystem
{
    /// <summary>
    /// The bindings of the open project: each property of a project object that holds a <see cref="BindingValue"/> is a
    /// binding of that object; its sources are those the value names, else the variables its text names.
    /// </summary>
    public class BindingService : StoreService, IBindingService
    {
        /// <summary>
        /// Finds the variables a binding text names, both for variable primary sources and for
        /// values that store no sources.
        /// </summary>
        private readonly IBindingTextParser _bindingTextParser;

        public BindingService(ProjectStore store, IDomainServiceProvider domainServiceProvider, IBindingTextParser bindingTextParser)
            : base(store, domainServiceProvider)
        {
            _bindingTextParser = bindingTextParser ?? throw new ArgumentNullException(nameof(bindingTextParser));
        }

        public Task<BindingSource> GetPrimaryBindingSourceAsync(BindingType bindingType, string bindingText, Guid? screenUniqueId = null)
        {
            // The first name is the text before any member dot or index bracket, so
            // "Motor.Speed[2]" gives "Motor". Null, empty or leading-separator text yields no
            // source.
            var firstName = bindingText?.Split('.', '[')[0].Trim();
            if (string.IsNullOrEmpty(firstName))
            {
                return Task.FromResult<BindingSource>(null);
            }

            if (bindingType == BindingType.Variable)
            {
                // For a variable the whole text is parsed, and only a parsed source whose full
                // name equals that first name counts.
                return Task.FromResult(GetSources(bindingType, bindingText).FirstOrDefault(s => s.ObjectFullName == firstName));
            }

            // Other kinds match a store object by name. With a screen id, only objects whose
            // parents include that screen match, and the first match wins.
            var source = Select<PropertyObject>(o => o.Name == firstName && (screenUniqueId == null || o.ParentIds.Contains(screenUniqueId.Value))).FirstOrDefault();
            return Task.FromResult(source == null ? null : new BindingSource { ObjectType = source.Type, SubType = source.SubType, ObjectFullName = source.FullName ?? source.Name });
        }

        /// <summary>What <paramref name="selector"/> reads of each binding whose target passes <paramref name="targetFilter"/> and that passes <paramref name="bindingFilter"/>; a binding that reads no source is left out.</summary>
        public Task<IList<TResult>> GetByTargetFilterAsync<TResult>(Func<BindingTarget, bool> targetFilter, Func<Binding, bool> bindingFilter, Func<Binding, TResult> selector)
        {
            IList<TResult> results = new List<TResult>();
            foreach (var propertyObject in Select<PropertyObject>(null))
            {
                // Only readable, non-indexed public instance properties are read, since GetValue
                // would need arguments for an indexer.
                foreach (var property in propertyObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                             .Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    if (!(property.GetValue(propertyObject) is BindingValue value))
                    {
                        continue;
                    }

                    // The target names the property by its own name, so only properties declared
                    // on the object's type are seen, not values nested inside them.
                    var target = new BindingTarget(propertyObject.UniqueId, property.Name)
                    {
                        ObjectType = propertyObject.Type,
                        SubType = propertyObject.SubType,
                        ParentIds = propertyObject.ParentIds
                    };
                    // The target filter runs before sources are resolved, so text is parsed only
                    // for targets that pass it.
                    if (!targetFilter(target))
                    {
                        continue;
                    }

                    var binding = new Binding(target, value.BindingType)
                    {
                        BindingText = value.BindingText,
                        BindingSources = value.BindingSources?.Count > 0 ? value.BindingSources : GetSources(value.BindingType, value.BindingText)
                    };
                    // A binding with no source, such as one with invalid text or naming no project
                    // variable, is dropped before the binding filter sees it.
                    if (binding.BindingSources.Count > 0 && bindingFilter(binding))
                    {
                        results.Add(selector(binding));
                    }
                }
            }

            return Task.FromResult(results);
        }

        private IList<BindingSource> GetSources(BindingType bindingType, string bindingText) =>
            _bindingTextParser.TryParseBindingText(bindingType, bindingText).BindingSources;

        public Task<ChangeInfoCollection> SetBindingAsync(BindingInfo bindingInfo, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null info or blank text throws before anything in the store changes.
            if (string.IsNullOrWhiteSpace(bindingInfo?.BindingText))
            {
                throw new BindingException("A binding needs a text.");
            }

            var value = new BindingValue(bindingInfo.Type, bindingInfo.BindingText, bindingInfo.Mode);
            return ChangeBinding(bindingInfo.TargetId, bindingInfo.TargetPropertyFullName, value);
        }

        /// <summary>
        /// Removing a binding writes null into the property, through the same path as setting one.
        /// </summary>
        public Task<ChangeInfoCollection> RemoveBindingAsync(Guid objectId, string propertyFullName, System.Threading.CancellationToken cancellationToken = default) =>
            ChangeBinding(objectId, propertyFullName, null);

        /// <summary>Sets the property of the object (in the project or on one of its screens) to <paramref name="value"/>.</summary>
        private Task<ChangeInfoCollection> ChangeBinding(Guid objectId, string propertyFullName, BindingValue value) =>
            Change(new[] { objectId }, ChangeType.Update, (objects, id) =>
            {
                // The id is searched among the changed objects and all their children, so an
                // object nested inside another is found too; finding none throws.
                var target = objects.SelectMany(o => o.EnumerateSelfAndAllChildren()).FirstOrDefault(o => o.UniqueId == id)
                    ?? throw new BindingException($"The project holds no object {id}.");
                target.SetValue(propertyFullName, value);
                return target;
            }, id => new[] { propertyFullName });
    }
}
