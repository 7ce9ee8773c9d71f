/*
 * Connects to a language table at a location, reads fonts, regions and texts, imports language
 * regions and saves. A default region id is kept as settable state.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Models.Language;

namespace Bellero.DomainLayer.Interfaces
{
    internal interface ILanguageTableDataAccessor
    {
        int DefaultLanguageRegionId { get; set; }

        void Clear();
        bool Connect(string location);
        IList<LanguageFont> GetFonts();
        IList<ILanguageRegion> GetLanguageRegions();
        IList<LanguageText> GetLanguageTexts();

        /// <summary>
        /// The imported region sequence is passed by ref, so the caller's OrderedDictionary
        /// variable may be reassigned.
        /// </summary>
        void ImportLanguageRegion(string[] importRegionIDs, string[] importRegionFontTypes, string[] importRegionNames, bool isReplace, string defaultText, ref OrderedDictionary importedRegionIDSequence, List<string[]> importRows);

        void Save();
    }
}
