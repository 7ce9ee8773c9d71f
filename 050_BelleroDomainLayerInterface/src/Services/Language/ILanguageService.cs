/*
 * Declares the language service, which is also a base service, event handler, code generator and
 * query provider. It manages language regions with fonts and language texts by id, and it keeps a
 * default region. It imports and exports tables with a delimiter, pastes through a parameter
 * object, and has setters and getters for the maximum region and text counts.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;

namespace Bellero.DomainLayer.Interface.Services.Language
{
    public interface ILanguageService : IServiceBase, IEventHandler, ICodeGenerateService, IQueryProvider
    {
        ILanguageApplicationLimit LanguageApplicationLimit { get; }
        ILanguageRegion AddLanguageRegion(string regionName, string fontName);

        ILanguageRegion AddLanguageRegion(ILanguageRegion languageRegion);

        /// <summary>
        /// textId defaults to 0, and the method returns an int.
        /// </summary>
        int AddLanguageText(string defaultText, int textId = 0);

        bool CheckTextIdExists(int textId);

        ILanguageRegion CreateLanguageRegion();

        bool ExportLanguageTable(string filePath, string delimiter);

        IDictionary<string, object> GetBindingDictionary(string expression);

        int GetDefaultRegionId();

        IEnumerable<ITextDefine> GetFilteredTexts(string filter, int selectedRegionId);

        IEnumerable<ILanguageFont> GetLanguageFonts();

        ILanguageRegion GetLanguageRegionFromDefault();

        IList<ILanguageRegion> GetLanguageRegions();

        IList<ILanguageRegion> GetLanguageRegionsById(List<int> ids);

        ILanguageText GetLanguageText(int id);

        string GetLanguageTextFromDefault(int id);

        IEnumerable<ILanguageText> GetLanguageTexts();

        int GetMaximumLanguageRegionCount();

        int GetMaximumLanguageTextCount();

        IEnumerable<ITextDefine> GetTextsByRegionID(int regionID);

        IEnumerable<int> GetUsedFonts();

        /// <summary>
        /// This overload takes parsed rows and returns nothing. The file overload below returns a
        /// bool and also takes a default text.
        /// </summary>
        void ImportLanguageTable(List<string[]> importRows, string delimiter, bool isReplace);

        bool ImportLanguageTable(string fileName, string delimiter, bool isReplace, string defaultText);

        bool IsInvalidError(IFeedbackItem languageFeedbackItem);

        /// <summary>
        /// Both paste methods take the same parameter type and return a plain object.
        /// </summary>
        object Paste(LanguageTablePasteParameter parameterObject);

        object PasteRegion(LanguageTablePasteParameter parameterObject);

        void RemoveLanguageRegions(ICollection<int> regionIds);

        /// <summary>
        /// Texts are removed by long ids, while regions are removed by int ids.
        /// </summary>
        void RemoveLanguageTexts(ICollection<long> ids);

        void SetDefaultTableId(int id);

        void SetMaxLanguages(int count);

        void SetMaxLanguageTexts(int count);

        void UpdateLanguageText(string textName, int textId, int regionId);

        void UpdateLanguageText();

        void OnFontTypeUpdated();
    }
}
