/*
 * Process-wide static collection of child items, null until some code assigns it.
 */
using System.Collections.ObjectModel;
using Bellero.Utilities;

namespace Bellero.Infrastructure.Helpers
{
    [CoverageExclude]
    public static class XmlStringSettingsInfo
    {
        public static ObservableCollection<object> ChildItems { get; set; }
    }
}
