using System;
using System.Collections.Generic;
using Domain.Core.Common;

namespace Domain.Core.BindingSystem
{
    /// <summary>What a bound property takes its value from.</summary>
    public enum BindingType
    {
        None,
        LanguageTextBinding,
        InteractionTriggerBinding,
        ContinuousInteractionTriggerBinding,
        NavigationBinding,
        Unknown,
        Variable,
        LocalVariable,
        GraphicObject,
        Target,
        Equipment,
        Alarm,
        Recipe,
        LanguageTableText,
        Value,
        List,
        Array,
        QueryListEntry,
        QueryListField,
        Table,
        TableColumn,
        Qrcode,
        Language,
        Converter,

        /// <summary>A binding to a variable (a tag of the panel).</summary>
        Tag = Variable,

        /// <summary>A binding to a property of a named object of the alarms ($AllAlarm, an alarm group, an alarm).</summary>
        StaticProperty = Alarm
    }

    /// <summary>The property of an object that a binding sets.</summary>
    public class BindingTarget
    {
        public BindingTarget(Guid objectId, string propertyFullName)
        {
            ObjectId = objectId;
            PropertyFullName = propertyFullName ?? throw new ArgumentNullException(nameof(propertyFullName));
        }

        public Guid ObjectId { get; }

        public string PropertyFullName { get; }

        /// <summary>The kind of the object the binding sets.</summary>
        public ObjectType ObjectType { get; set; }

        /// <summary>The variant of <see cref="ObjectType"/> (an alarm's record type, for instance).</summary>
        public string SubType { get; set; }

        /// <summary>The ids of the objects above the object, the nearest first.</summary>
        public IList<Guid> ParentIds { get; set; } = new List<Guid>();
    }

    /// <summary>A binding of a property: its target, its kind and the text it shows.</summary>
    public class Binding
    {
        public Binding(BindingTarget bindingTarget, BindingType bindingType)
        {
            BindingTarget = bindingTarget ?? throw new ArgumentNullException(nameof(bindingTarget));
            BindingType = bindingType;
        }

        public BindingTarget BindingTarget { get; }

        public BindingType BindingType { get; }

        public string BindingText { get; set; }

        public BindingType Type => BindingType;

        /// <summary>The project objects the binding reads from.</summary>
        public IList<BindingSource> BindingSources { get; set; } = new List<BindingSource>();
    }
}
