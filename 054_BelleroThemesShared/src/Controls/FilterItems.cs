using System.Collections.Generic;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// The values selected in a column's FilterControl; an item passes when its value is one of
    /// them.
    /// </summary>
    public class FilterItems : List<object>
    {
    }
}
