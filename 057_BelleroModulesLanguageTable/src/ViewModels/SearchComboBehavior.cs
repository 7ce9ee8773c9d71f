/*
 * Filters a searchable combo box of language regions by a case-insensitive substring match on the
 * region name, so typing ger matches German.
 */
using System;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.Infrastructure.Behaviors;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class SearchComboBehavior : SearchableComboBoxBehavior
    {
        protected override bool CompareResult(object item, string searchString)
        {
            var region = (ILanguageRegion)item;
            return region.Name.ToUpperInvariant().Contains(searchString.ToUpperInvariant());
        }
    }
}
