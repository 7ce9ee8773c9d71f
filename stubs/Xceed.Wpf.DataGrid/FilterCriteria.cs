// Stand-in for Xceed.Wpf.DataGrid's filter criteria (outside library, not served by NuGet): the base of a criterion
// of the grid's auto-filter, which tells whether a cell value passes and how it reads as a filter expression or a
// LINQ expression; only what the alarm grids' own criterion overrides.
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace Xceed.Wpf.DataGrid.FilterCriteria
{
    public abstract class RelationalFilterCriterion
    {
        public abstract bool IsMatch(object value);

        public abstract string ToExpression(CultureInfo culture);

        public abstract Expression ToLinqExpression(IQueryable queryable, ParameterExpression parameterExpression, string propertyName);
    }
}
