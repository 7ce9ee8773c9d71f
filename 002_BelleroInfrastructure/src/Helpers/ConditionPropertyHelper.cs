/*
 * Decides whether a condition-driven property is enabled by asking the first input value, when it
 * is an executor.
 */
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Infrastructure.Helpers
{
    public static class ConditionPropertyHelper
    {
        public static bool IsConditionPropertyEnable(object[] values, object parameter)
        {
            var isEnable = true;
            // Defaults to enabled when values[0] is not an executor; values must not be empty, and
            // parameter must be non-null when it is an executor.
            if (values[0] is IConditionPropertyExecutor conditionPropertyExecutor)
            {
                isEnable = conditionPropertyExecutor.ConditionPropertyExecute(parameter.ToString());
            }

            return isEnable;
        }
    }
}
