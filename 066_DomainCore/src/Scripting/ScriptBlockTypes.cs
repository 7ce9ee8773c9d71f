using System;

namespace Domain.Core.Scripting
{
    /// <summary>The kinds of blocks of a block script: the sections of a script, and the blocks that stand in them.</summary>
    public enum ScriptBlockType
    {
        Trigger,
        TriggerBlock,
        Gesture,
        Source,
        Logic,
        LogicElement,
        Expression,
        Operation,
        Value,
        ListPointer,
        Triggers,
        Operations,
        Values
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
