/*
 * Settable description of a referenced source: its name and full path, an optional binding mode
 * that is null when not set, a language-id flag, and a list of array-indirect entries.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class SourceItem : ISourceItem
    {
        public IList<string> ArrayIndirectList { get; set; }

        public BindingMode? BindingMode { get; set; }

        public bool IsLanguageId { get; set; }

        public string Source { get; set; }

        public string SourceFullPath { get; set; }
    }
}
