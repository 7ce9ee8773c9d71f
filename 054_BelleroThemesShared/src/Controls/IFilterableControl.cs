using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// A grid whose columns a FilterControl filters: it gives the distinct values of a column and
    /// applies the values selected for it.
    /// </summary>
    public interface IFilterableControl
    {
        Task<ICollection<object>> GetFilterValuesAsync(object column);

        void ApplyFilterToColumn(DependencyObject column, IList<object> selectedItems);

        /// <summary>Gives focus back to the grid after its filter popup closed.</summary>
        void ResetFocusAfterFilter();
    }
}
