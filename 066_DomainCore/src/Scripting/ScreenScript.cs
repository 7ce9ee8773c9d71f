using System;
using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.Scripting
{
    /// <summary>
    /// The block script of one screen (or the project's global script) as the project keeps it among its objects: its
    /// sections in their order. The project's save writes it with the other objects; <see cref="IScriptService"/> reads and changes it.
    /// </summary>
    public class ScreenScript : PropertyObject
    {
        public ScreenScript()
        {
            Type = ObjectType.ScreenDesignScript;
        }

        /// <summary>The screen whose script this is; <see cref="ScriptBlockHelper.GlobalScriptId"/> for the global script.</summary>
        public Guid ScreenUniqueId { get; set; }

        public List<ScriptSection> Sections { get; set; } = new List<ScriptSection>();
    }

    /// <summary>One section of a kept script: its blocks (a trigger, if any, and the blocks it runs) and what the text script editor keeps with it.</summary>
    public class ScriptSection
    {
        public Guid UniqueId { get; set; } = Guid.NewGuid();

        public List<ScriptBlock> Blocks { get; set; } = new List<ScriptBlock>();

        public ScriptExtraInfo ExtraInfo { get; set; }
    }
}
