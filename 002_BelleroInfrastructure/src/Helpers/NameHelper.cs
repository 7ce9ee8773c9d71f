using System;
using System.Linq.Expressions;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// The name of a property picked by a lambda (t => t.Name), for property-changed and undo steps.
    /// </summary>
    public static class NameHelper
    {
        public static string PropertyName<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body;
            // A value-typed property is boxed to object: the member sits under the conversion.
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }

            return ((MemberExpression)body).Member.Name;
        }
    }
}
