/*
 * Holds the arguments of a language table paste: either copied texts or copied regions, depending
 * on which constructor is used. It also holds the copy model type and a map from each region to an
 * int-keyed string dictionary. The constructor fixes the values, and the properties only read the
 * fields.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Interface.Services.Language
{
    public class LanguageTablePasteParameter
    {
        private CopyPasteActionType actionType;
        private IEnumerable<ILanguageRegion> copiedLanguageRegions;
        private IEnumerable<ILanguageText> copiedLanguageTexts;
        private CopyModelType copyModelType;
        private Dictionary<ILanguageRegion, Dictionary<int, string>> languageTextMaps;

        /// <summary>
        /// Texts overload: copiedLanguageRegions stays null, so CopiedLanguageRegions returns null
        /// for objects built this way.
        /// </summary>
        public LanguageTablePasteParameter(IEnumerable<ILanguageText> copiedLanguageTexts, CopyPasteActionType actionType, CopyModelType copyModelType, Dictionary<ILanguageRegion, Dictionary<int, string>> languageTextMaps)
        {
            this.copiedLanguageTexts = copiedLanguageTexts;
            this.actionType = actionType;
            this.copyModelType = copyModelType;
            this.languageTextMaps = languageTextMaps;
        }

        /// <summary>
        /// Regions overload: copiedLanguageTexts stays null, so CopiedLanguageTexts returns null
        /// for objects built this way.
        /// </summary>
        public LanguageTablePasteParameter(IEnumerable<ILanguageRegion> copiedLanguageRegions, CopyPasteActionType actionType, CopyModelType copyModelType, Dictionary<ILanguageRegion, Dictionary<int, string>> languageTextMaps)
        {
            this.copiedLanguageRegions = copiedLanguageRegions;
            this.actionType = actionType;
            this.copyModelType = copyModelType;
            this.languageTextMaps = languageTextMaps;
        }

        public IEnumerable<ILanguageRegion> CopiedLanguageRegions { get {return copiedLanguageRegions;} }
        
        public IEnumerable<ILanguageText> CopiedLanguageTexts { get{ return copiedLanguageTexts;} }
        
        public CopyModelType CopyModelType { get {return copyModelType;}  }

        /// <summary>
        /// The property name differs from the field languageTextMaps. The dictionary reference is
        /// returned as stored, so changes made through it show in this object.
        /// </summary>
        public Dictionary<ILanguageRegion, Dictionary<int, string>> LanguageRegionTextMaps { get {return languageTextMaps;} } 
    }
}
