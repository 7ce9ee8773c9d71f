using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.BindingSystem
{
    /// <summary>
    /// The bindings of the open project: every property of its objects that holds a <see cref="BindingValue"/>, and the
    /// objects that the first name of a binding text names.
    /// </summary>
    public class BindingService : StoreService, IBindingService
    {
        /// <summary>The kinds of object each kind of binding reads.</summary>
        private static readonly IDictionary<BindingType, ObjectType[]> SourceKinds = new Dictionary<BindingType, ObjectType[]>
        {
            [BindingType.Variable] = new[] { ObjectType.Variable },
            [BindingType.LocalVariable] = new[] { ObjectType.LocalVariable },
            [BindingType.GraphicObject] = new[] { ObjectType.GraphicObject },
            [BindingType.Target] = new[] { ObjectType.Target },
            [BindingType.Equipment] = new[] { ObjectType.Equipment },
            [BindingType.Alarm] = new[] { ObjectType.AlarmObject, ObjectType.BoolAlarm, ObjectType.LevelAlarm, ObjectType.CalculateAlarm },
            [BindingType.Recipe] = new[] { ObjectType.Recipe },
            [BindingType.LanguageTableText] = new[] { ObjectType.LanguageText },
            [BindingType.Language] = new[] { ObjectType.Language },
        };

        public BindingService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        /// <summary>
        /// The object of the kind <paramref name="bindingType"/> reads whose name the text starts with ("Motor1" in
        /// "Motor1.Speed" or "Motor1[2]"); objects that stand in screens only in the screen <paramref name="screenUniqueId"/>.
        /// </summary>
        public Task<BindingSource> GetPrimaryBindingSourceAsync(BindingType bindingType, string bindingText, Guid? screenUniqueId = null)
        {
            var name = bindingText?.Split('.', '[')[0].Trim();
            if (string.IsNullOrEmpty(name) || !SourceKinds.TryGetValue(bindingType, out var kinds))
            {
                return Task.FromResult<BindingSource>(null);
            }

            var source = Select<PropertyObject>(o => kinds.Contains(o.Type) && o.Name == name)
                .FirstOrDefault(o => screenUniqueId == null || o.ParentIds.Contains(screenUniqueId.Value));
            return Task.FromResult(source == null ? null : new BindingSource { ObjectType = source.Type, SubType = source.SubType, ObjectFullName = source.FullName ?? source.Name });
        }

        public Task<IList<TResult>> GetByTargetFilterAsync<TResult>(Expression<Func<BindingTarget, bool>> targetFilter, Expression<Func<Binding, bool>> bindingFilter, Expression<Func<Binding, TResult>> selector)
        {
            var target = targetFilter?.Compile() ?? (_ => true);
            var keep = bindingFilter?.Compile() ?? (_ => true);
            var read = selector.Compile();
            var bindings = Select<PropertyObject>(null)
                .SelectMany(o => o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                    .Select(p => (Property: p, Value: p.GetValue(o) as BindingValue))
                    .Where(p => p.Value != null)
                    .Select(p => new Binding(new BindingTarget(o.UniqueId, p.Property.Name) { ObjectType = o.Type, SubType = o.SubType, ParentIds = o.ParentIds.ToList() }, p.Value.BindingType)
                    {
                        BindingText = p.Value.BindingText,
                        BindingSources = p.Value.BindingSources?.ToList() ?? new List<BindingSource>(),
                    }))
                .Where(b => target(b.BindingTarget) && keep(b))
                .Select(read)
                .ToList();
            return Task.FromResult<IList<TResult>>(bindings);
        }
    }
}
