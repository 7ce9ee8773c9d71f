/*
 * Turns a lambda that reads a property into the dotted full name that the patch's text-based
 * Replace takes, so callers name properties with checked expressions. FullNameOf walks the member
 * chain from the last member back to the lambda's parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Domain.Core.Common
{
    /// <summary>Names the replaced property of a patch by a property expression (<c>s => s.Scripts.FontSize</c> is "Scripts.FontSize").</summary>
    public static class PatchExtensions
    {
        public static IPatch<T> Replace<T, TValue>(this IPatch<T> patch, Expression<Func<T, TValue>> property, TValue value) where T : class
        {
            if (patch == null)
            {
                throw new ArgumentNullException(nameof(patch));
            }

            return patch.Replace(FullNameOf(property ?? throw new ArgumentNullException(nameof(property))), value);
        }

        private static string FullNameOf(LambdaExpression property)
        {
            var names = new List<string>();
            // A conversion wrapping the body, such as boxing to object, is unwrapped so the member
            // chain is reached.
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            while (body is MemberExpression member)
            {
                // The walk runs from the last member to the first, so inserting at the front gives
                // s => s.Scripts.FontSize as ["Scripts", "FontSize"].
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }

            // Rejects chains that end in anything but the parameter, such as a method call or a
            // captured variable, and the bare s => s, which names no property.
            if (!(body is ParameterExpression) || names.Count == 0)
            {
                throw new ArgumentException("The expression must name a property of the patched object.", nameof(property));
            }

            return string.Join(".", names);
        }
    }
}
