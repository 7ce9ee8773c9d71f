using System;

namespace Domain.Core.Scripting
{
    /// <summary>
    /// The kinds of blocks of a block script: the sections of a script, and the blocks that stand in them. The editors name
    /// one kind under several names (the block chest Trigger, the text-script chest Triggers, the events view TriggerBlock, the
    /// patch command Gesture for the touch and right-click triggers): these are one value, so a block is found whichever name
    /// is asked for (which of them <see cref="Enum.ToString()"/> gives is not fixed; readers parse it back).
    /// </summary>
    public enum ScriptBlockType
    {
        Trigger,
        TriggerBlock = Trigger,
        Gesture = Trigger,
        Source,
        Logic,
        LogicElement = Logic,
        Expression,
        Operation,
        Value,
        ListPointer,
        Triggers = Trigger,
        Operations = Operation,
        Values = Value
    }

    /// <summary>Which script editor is open: none, the block editor of a screen, or that of the project's global script.</summary>
    public enum ScriptEditorType
    {
        None,
        BlockEditor,
        GlobalScriptEditor,
        Global = GlobalScriptEditor
    }

    public static class ScriptBlockHelper
    {
        /// <summary>The id under which the project's global script stands where a screen's script stands under the screen's id.</summary>
        public static readonly Guid GlobalScriptId = new Guid("5c1b7a2e-0d4f-4e3a-9b6c-2f8e1d7a4c90");
    }
}
