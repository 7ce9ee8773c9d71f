using System.Collections.ObjectModel;
using Bellero.ThemesShared.Controls;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>The language table editor as its remove dialog reads it: the languages and the selected rows.</summary>
    public interface ILanguageTableViewModel
    {
        ObservableCollection<LanguageTableItem> LanguageTables { get; }

        RangeCollection SelectedRanges { get; }
    }
}
