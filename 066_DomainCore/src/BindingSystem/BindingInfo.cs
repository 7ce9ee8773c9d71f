using System;
using System.Collections.Generic;
using Domain.Core.Common;

namespace Domain.Core.BindingSystem
{
    /// <summary>A binding to set: its text, kind and direction, and the property of the object it binds.</summary>
    public class BindingInfo
    {
        public string BindingText { get; set; }

        public BindingMode Mode { get; set; }

        public BindingType Type { get; set; }

        /// <summary>The kind of the bound object.</summary>
        public ObjectType ObjectType { get; set; }

        public string SubType { get; set; }

        /// <summary>The screen the bound object belongs to; null for an object of the project.</summary>
        public Guid? ScreenId { get; set; }

        public IList<Guid> TargetParentIds { get; set; } = new List<Guid>();

        /// <summary>The unique id of the bound object.</summary>
        public Guid TargetId { get; set; }

        public string TargetObjectFullName { get; set; }

        /// <summary>The bound property ("Value", "Location.Left").</summary>
        public string TargetPropertyFullName { get; set; }
    }

    /// <summary>A binding could not be set: its text is empty or its object is not in the project.</summary>
    public class BindingException : Exception
    {
        public BindingException(string message)
            : base(message)
        {
        }
    }
}
