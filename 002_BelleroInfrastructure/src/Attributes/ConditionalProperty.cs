/*
 * Marks a property, repeatably, with one string naming the properties it depends on.
 */
using System;

namespace Bellero.Infrastructure.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ConditionalProperty : Attribute
    {
        public string DependentOnProperties { get; set; }
    }
}
