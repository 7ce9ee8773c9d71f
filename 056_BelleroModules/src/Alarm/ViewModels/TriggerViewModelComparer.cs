/*
 * Orders trigger view models by VariableName using AlphanumericComparer. Objects that are not
 * ITriggerViewModel sort first and tie with each other. A new comparer is created for each
 * comparison.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections;
    using Bellero.Infrastructure.Comparers;

    public class TriggerViewModelComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (!(x is ITriggerViewModel xTriggerViewModel))
            {
                if (!(y is ITriggerViewModel yTriggerViewModel))
                {
                    return 0;
                }

                return -1;
            }

            if (!(y is ITriggerViewModel yTrgViewModel))
            {
                return 1;
            }

            return new AlphanumericComparer().Compare(xTriggerViewModel.VariableName, yTrgViewModel.VariableName);
        }
    }
}
