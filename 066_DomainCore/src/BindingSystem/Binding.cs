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

        /// <summary>A value named by its text (a scan rate by its name).</summary>
        Explicit,

        /// <summary>A variable's address on its device.</summary>
        VariableDevice,

        /// <summary>A variable's link to a symbol of a PLC's symbol file.</summary>
        Symbol,

        /// <summary>A property of the object that holds the binding, and the property it is read from.</summary>
        PropertyBinding,
        PropertyBindingSource,

        /// <summary>A property that takes its value from the object named (a logging record's variable).</summary>
        Source,

        /// <summary>A binding to one source object (an ingredient's variable).</summary>
        Simple,

        /// <summary>An expression over variables (local ones of a screen among them).</summary>
        Expression,

        /// <summary>A folder of variables.</summary>
        VariableFolder,

        /// <summary>An expression of a local variable's constant value.</summary>
        ExpressionConstant,

        /// <summary>An expression of a local variable's property.</summary>
        ExpressionProperty,

        /// <summary>An object named by a keyword and its name ("$DataLogging.Group1").</summary>
        Attribute,

        /// <summary>A value that a keyword extension gives once ("$DataLogging.Group1" of a logging group editor).</summary>
        ExtensionValue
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

        /// <summary>The kind of the object the binding is set on.</summary>
        public ObjectType ObjectType { get; set; }

        /// <summary>The variant of that object (an alarm's kind, for instance).</summary>
        public string SubType { get; set; }

        /// <summary>The objects that hold that object (a logging record's group).</summary>
        public IList<Guid> ParentIds { get; set; } = new List<Guid>();

        /// <summary>The screen (or content) the object stands on; null for an object on none.</summary>
        public Guid? ScreenId { get; set; }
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

        /// <summary>The objects the binding reads, in the order its text names them.</summary>
        public IList<BindingSource> BindingSources { get; set; } = new List<BindingSource>();
    }
}
