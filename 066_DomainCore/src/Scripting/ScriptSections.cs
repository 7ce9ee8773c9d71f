using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Core.Scripting
{
    /// <summary>One section of a block script: a trigger (if any) and the blocks that belong to it.</summary>
    public interface IScriptSection : IReadOnlyCollection<ScriptBlock>
    {
        /// <summary>The trigger block of the section; null when the section has none.</summary>
        ScriptBlock Trigger { get; }

        /// <summary>The place of the section among the script's sections.</summary>
        int Index { get; }

        /// <summary>The id that a navigation (a cross-reference's entry) names the section by.</summary>
        Guid UniqueId { get; }

        /// <summary>What the text script editor keeps with the section; null for a section of blocks only.</summary>
        ScriptExtraInfo ExtraInfo { get; }
    }

    /// <summary>The sections of a block script, in their order.</summary>
    public interface IScriptSectionCollection : IReadOnlyList<IScriptSection>
    {
        /// <summary>The block <paramref name="uniqueId"/> of whichever section holds it.</summary>
        ScriptBlock this[Guid uniqueId] { get; }
    }

    public static class ScriptSectionCollectionExtensions
    {
        /// <summary>Every block of every section, section by section.</summary>
        public static IEnumerable<ScriptBlock> EnumerateBlocks(this IScriptSectionCollection sections)
        {
            return sections.SelectMany(section => section);
        }

        /// <summary>The block <paramref name="uniqueId"/>; null when no section holds it.</summary>
        public static ScriptBlock TryGetObject(this IScriptSectionCollection sections, Guid uniqueId)
        {
            return sections.EnumerateBlocks().FirstOrDefault(block => block.UniqueId == uniqueId);
        }

        /// <summary>The section <paramref name="uniqueId"/>; null when there is none.</summary>
        public static IScriptSection TryGetSection(this IScriptSectionCollection sections, Guid uniqueId)
        {
            return sections.FirstOrDefault(section => section.UniqueId == uniqueId);
        }
    }
}
