/*
 * Matches grid values against the shared FilterChangeAction.FilterItems selection in memory. Both
 * conversions to an expression throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Linq;
using Xceed.Wpf.DataGrid.FilterCriteria;
using Bellero.DomainLayer.Interface.Models;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class CustomFilterCriterion : RelationalFilterCriterion
    {
        /// <summary>
        /// A value passes when the selection is null or empty, or holds nothing of the value's
        /// exact runtime type; a null value passes too. Otherwise triggers match on an equal
        /// VariableName and messages on an equal DirectMessage, and anything else fails. Example:
        /// with trigger "T1" selected, trigger "T2" fails while every message passes.
        /// </summary>
        public override bool IsMatch(object value)
        {
            List<object> FilterItems = FilterChangeAction.FilterItems;
            if (FilterItems == null || FilterItems.Count == 0)
            {
                return true;
            }

            if (FilterItems.All(g => g.GetType() != value?.GetType()))
            {
                return true;
            }

            switch (value)
            {
                case ITriggerViewModel trigger when trigger.VariableName != null:
                    return FilterItems.Any(fi =>
                    {
                        var fit = fi as ITriggerViewModel;
                        return fit != null && fit.VariableName != null && fit.VariableName.Equals(trigger.VariableName);
                    });
                case IMessageViewModel message:
                    return FilterItems.Any(fi => fi is IMessageViewModel && (fi as IMessageViewModel).DirectMessage.Equals(message.DirectMessage));
            }

            return false;
        }

        public override Expression ToLinqExpression(IQueryable queryable, ParameterExpression parameterExpression, string propertyName)
        {
            throw new NotSupportedException();
        }

        public override string ToExpression(CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
