using System;
using System.Collections.Generic;

namespace Domain.Core.CrossReferenceManagement
{
    /// <summary>One place of the project that uses the searched name: the object, its property and the text found there.</summary>
    public interface IReferenceItem
    {
        /// <summary>The kind of the object (an <see cref="Common.ObjectType"/> name).</summary>
        string TargetType { get; }

        /// <summary>The localized <see cref="TargetType"/> the list shows.</summary>
        string TargetTypeDisplayName { get; set; }

        string TargetSubType { get; }

        Guid TargetId { get; }

        /// <summary>The objects above the object, the nearest first.</summary>
        IList<Guid> ParentIds { get; }

        /// <summary>The property that uses the name.</summary>
        string TargetPropertyName { get; }

        /// <summary>The text of the property that holds the name, as it was found.</summary>
        string SourcePath { get; }

        /// <summary>The full name of the object.</summary>
        string TargetPath { get; }
    }

    public abstract class ReferenceItemBase : IReferenceItem
    {
        public string TargetType { get; set; }

        public string TargetTypeDisplayName { get; set; }

        public string TargetSubType { get; set; }

        public Guid TargetId { get; set; }

        public IList<Guid> ParentIds { get; set; } = new List<Guid>();

        public string TargetPropertyName { get; set; }

        public string SourcePath { get; set; }

        public string TargetPath { get; set; }
    }

    /// <summary>A place where a binding uses the name.</summary>
    public class BindingReferenceItem : ReferenceItemBase
    {
        /// <summary>Names this binding among the hits of one search.</summary>
        public Guid BindingId { get; set; } = Guid.NewGuid();

        /// <summary>The kind of the binding (a <see cref="BindingSystem.BindingType"/> name).</summary>
        public string BindingObjectType { get; set; }

        /// <summary>The parts of the binding: each expression and the kind of object it reads.</summary>
        public IList<(string Expression, string SourceType)> BindingSourceInfo { get; set; } = new List<(string, string)>();
    }

    /// <summary>A place where the text stands without a binding.</summary>
    public class NonBindingReferenceItem : ReferenceItemBase
    {
    }
}
