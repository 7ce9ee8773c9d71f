/*
 * Decides whether language tables and text items can be added or imported without going over the
 * configured limits, and shows localized messages about those limits. Table and item counts come
 * from the language service. A user-defined limit, when present, overrides the default of 16
 * tables and the application's item limit. CanImport counts only the entries that would be new and
 * checks them through the same two limit tests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.Infrastructure.Constants;
using System.Linq;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.Language.ApplicationLimit
{
    public class LanguageApplicationLimit : ILanguageApplicationLimit
    {
        private readonly int _defaultMaxLanguageTables = 16;
        private readonly ApplicationLimitMessageService _applicationLimitMessageService;
        private readonly ILanguageService _service;
        private IApplicationLimits _applicationLimits;

        public LanguageApplicationLimit(ILanguageService service, IApplicationLimits applicationLimits, ApplicationLimitMessageService applicationLimitMessageService)
        {
            _service = service;
            _applicationLimits = applicationLimits;
            _applicationLimitMessageService = applicationLimitMessageService;
        }

        /// <summary>
        /// Example with the default limit of 16: 14 existing tables plus 2 gives 16 and passes;
        /// plus 3 gives 17 and fails.
        /// </summary>
        public bool CanAddTable(int count)
        {
            var value = _applicationLimits.UserDefinedLimits?.LanguageTables ?? _defaultMaxLanguageTables;
            return _service.GetLanguageRegions().Count + count <= value;
        }

        public bool CanAddTableItem(int count)
        {
            // The fallback for items is the application limit itself, not a fixed default as for
            // tables.
            var value = _applicationLimits.UserDefinedLimits?.LanguageItems ?? _applicationLimits.LanguageItems;

            return _service.GetLanguageTexts().Count() + count <= value;
        }

        /// <summary>
        /// In replace mode only regions and text IDs that don't exist yet count toward the limits;
        /// otherwise every imported one counts. The table check runs first, and failing it skips
        /// the text scan.
        /// </summary>
        public bool CanImport(string[] importRegionId, List<string[]> importRows, bool isReplace)
        {
            int count = 0;
            foreach (string regionString in importRegionId)
            {
                // Parsed with the current culture; a non-numeric region ID throws instead of
                // returning false.
                int regionId = int.Parse(regionString, CultureInfo.CurrentCulture);
                if (!isReplace || _service.GetLanguageRegionsById(new List<int> { regionId }).Count == 0)
                {
                    count++;
                }
            }

            if (!CanAddTable(count))
            {
                return false;
            }

            int textCount = 0;

            // Text rows are the ones after the first row that has a cell starting with "Text ID".
            // Without such a row no texts are counted, and only the table limit applies.
            int index = importRows.FindIndex(row => row.Any(x => x.StartsWith("Text ID", System.StringComparison.Ordinal)));
            if (index != -1)
            {
                foreach (var row in importRows.Skip(index + 1))
                {
                    // Rows whose first cell is missing or not an integer are skipped.
                    if (int.TryParse(row.FirstOrDefault(), out int id))
                    {
                        if (isReplace && !_service.GetLanguageTexts().Any(x => x.Id == id))
                        {
                            textCount++;
                        }
                        else if (!isReplace)
                        {
                            textCount++;
                        }
                    }
                }
            }

            if (!CanAddTableItem(textCount))
            {
                return false;
            }

            return true;
        }

        public void CreateImportLimitMessage()
        {
            _applicationLimitMessageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_TABLE_IMPORT", null, null));
        }

        public void CreateTableItemLimitInfo()
        {
            // The limit shown is worked out the same way as in CanAddTableItem, so the message
            // matches the check.
            string message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_TABLE_ITEM", null, null), _applicationLimits.UserDefinedLimits?.LanguageItems ?? _applicationLimits.LanguageItems);
            _applicationLimitMessageService.ShowMessage(message);
        }

        public void CreateTableMaxLimitInfo()
        {
            string message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_TABLE", null, null), _applicationLimits.UserDefinedLimits?.LanguageTables ?? _defaultMaxLanguageTables);
            _applicationLimitMessageService.ShowMessage(message);
        }
    }
}
