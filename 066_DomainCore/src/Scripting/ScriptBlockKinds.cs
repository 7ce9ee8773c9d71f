using System.Collections.Generic;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Domain.Core.Scripting
{
    /// <summary>
    /// The script blocks the designer's editors name, which every <see cref="ScriptDefinitionStore"/> holds from its start: the
    /// events view's triggers and their screen-object source, the constant value and the logic blocks, with the properties the
    /// editors set and read, their parts (properties of the script-block kinds that other blocks plug into) and the trigger
    /// snippets of the text-script editor. Labels are the blocks' names and colours those of their kinds.
    /// </summary>
    public static class ScriptBlockKinds
    {
        /// <summary>The storages a LowSpace trigger watches: the "Storage" enum definition, each value named by itself.</summary>
        public static EnumDefinition Storage { get; } = new EnumDefinition(
            "Storage",
            new[] { "USBStorage", "SDCard", "LocalStorage" }.Select(name => new EnumValueDefinition { Name = name, Value = name }));

        /// <summary>New definitions of the blocks, by kind.</summary>
        public static IEnumerable<ScriptBlockDefinition> CreateDefinitions() => new[]
        {
            Gesture("Touch", "TouchType", "Click", "Click", "RightPress", "RightPressWithDelay", "RightRelease", "RightReleaseWithDelay", "RightHold", "RightHoldWithDelay", "RightDoubleClick"),
            Gesture("MouseRightClick", "ClickType", "RightClick", "MouseRightClick", "MouseRightPress", "MouseRightPressWithDelay", "MouseRightRelease", "MouseRightReleaseWithDelay", "MouseRightHold", "MouseRightHoldWithDelay", "MouseRightDoubleClick"),
            Gesture("MouseOver", "MouseOverType", "MouseEnter", "MouseEnter", "MouseEnterWithDelay", "MouseLeave", "MouseLeaveWithDelay"),
            Create(ScriptBlockType.Trigger, "LowSpace", TriggerPoints, Property("StorageType", Storage.Name, "USBStorage", "StorageSelector")),
            Create(ScriptBlockType.Source, "ScreenObject", ValuePoints, Property("Value", "String", null, "GraphicObjectBindingUIControl")),
            Create(ScriptBlockType.Value, "Value.Constant", ValuePoints, Property("Value", "String", "0", "DynamicTypeEditorUIControl"), Property("DataType", "String", "Int")),
            Create(ScriptBlockType.Logic, "If", LogicPoints, Property("IfActions", "AttachedActionScriptBlock")),
            Create(ScriptBlockType.Logic, "IfElse", LogicPoints, Property("IfActions", "AttachedActionScriptBlock"), Property("ElseActions", "AttachedActionScriptBlock")),
            Create(ScriptBlockType.Logic, "OperationResult", LogicPoints, Property("Operation", "AttachedScriptBlock")),
        };

        private static ConnectionPoint[] TriggerPoints => new[] { new ConnectionPoint { Position = ConnectionPointPosition.Bottom } };

        private static ConnectionPoint[] ValuePoints => new[] { new ConnectionPoint { Position = ConnectionPointPosition.Left } };

        private static ConnectionPoint[] LogicPoints => new[]
        {
            new ConnectionPoint { Position = ConnectionPointPosition.Top, Inward = true },
            new ConnectionPoint { Position = ConnectionPointPosition.Bottom }
        };

        /// <summary>A trigger of a gesture on a screen object (its Source part), with a snippet per trigger event of the text-script editor.</summary>
        private static ScriptBlockDefinition Gesture(string name, string gestureProperty, string defaultGesture, params string[] triggerEvents)
        {
            var definition = Create(ScriptBlockType.Trigger, name, TriggerPoints,
                Property("Source", "ScriptBlock"), Property(gestureProperty, "String", defaultGesture), Property("EnableDelay", "Boolean", false));
            definition.SupportedSnippets.AddRange(triggerEvents.Select(e => new SupportedSnippet { Name = e, Function = "Trigger", Action = name }));
            return definition;
        }

        private static ScriptBlockDefinition Create(ScriptBlockType type, string name, ConnectionPoint[] points, params PropertyDefinition[] properties)
        {
            var definition = new ScriptBlockDefinition { Type = type, Name = name, Label = name };
            definition.ConnectionPoints.AddRange(points);
            foreach (var property in properties)
            {
                definition.Properties.Add(property.PropertyName, property);
            }

            return definition;
        }

        private static PropertyDefinition Property(string name, string type, object defaultValue = null, string presentationType = null) =>
            new PropertyDefinition { PropertyName = name, PropertyType = type, DefaultValue = defaultValue, PresentationType = presentationType, ShowAtInstance = true };
    }
}
