using System.Collections.ObjectModel;

namespace Domain.Core.Intellisense
{
    /// <summary>The kind of names a completion list offers.</summary>
    public enum ContextType
    {
        Languages
    }

    /// <summary>The kind of a completion entry.</summary>
    public enum Kind
    {
        Property
    }

    /// <summary>Where a completion list completes: the text typed so far, the text before it and the kind of names it offers.</summary>
    public class AutoCompletionInfo
    {
        public AutoCompletionInfo(string text, string prefix, ContextType contextType)
        {
            Text = text;
            Prefix = prefix;
            ContextType = contextType;
        }

        public string Text { get; }

        public string Prefix { get; }

        public ContextType ContextType { get; }
    }

    /// <summary>One entry of a completion list: the text it inserts, its description and kind, and the text shown for it.</summary>
    public class AutoCompletionItem
    {
        public AutoCompletionItem(string text, string description, Kind kind, string displayText)
        {
            Text = text;
            Description = description;
            Kind = kind;
            DisplayText = displayText;
        }

        public string Text { get; }

        public string Description { get; }

        public Kind Kind { get; }

        public string DisplayText { get; }

        /// <summary>The kind of the object the entry names ("PictureDisplay", "TrendGraph"); empty for an entry that is a constant value.</summary>
        public string Type { get; set; }
    }

    /// <summary>The entries a completion list offers for <see cref="Info"/>.</summary>
    public class AutoCompletionCollection : ObservableCollection<AutoCompletionItem>
    {
        public AutoCompletionCollection(AutoCompletionInfo info)
        {
            Info = info;
        }

        public AutoCompletionInfo Info { get; }
    }
}
