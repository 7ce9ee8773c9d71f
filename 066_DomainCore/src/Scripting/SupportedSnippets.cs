using System.Collections.Generic;

namespace Domain.Core.Scripting
{
    /// <summary>A piece of text script that a kind of block offers in the text editor's tool chest; one with sub-items is a group.</summary>
    public class SupportedSnippet
    {
        public string Name { get; set; }

        public string LocalizationKey { get; set; }

        public string Action { get; set; }

        public string Function { get; set; }

        /// <summary>The text the snippet inserts.</summary>
        public string Code { get; set; }

        public SupportedSnippetCollection SubItems { get; set; } = new SupportedSnippetCollection();
    }

    /// <summary>The snippets of a kind of block, in their order in the tool chest.</summary>
    public class SupportedSnippetCollection : List<SupportedSnippet>
    {
    }
}
