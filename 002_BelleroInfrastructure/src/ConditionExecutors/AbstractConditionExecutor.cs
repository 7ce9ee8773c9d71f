/*
 * Base for the condition executors: it keeps a name-to-value store of dependent property values,
 * filled by callers through AddDependentProperties and read by subclasses when they decide whether
 * a property's condition holds.
 */
using System.Collections.Generic;

namespace Bellero.Infrastructure.ConditionExecutors
{
    public abstract class AbstractConditionExecutor
    {
        protected IDictionary<string, object> mDependentProperties;

        public AbstractConditionExecutor()
        {
            mDependentProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Replaces any entry already held under the name, so adding the same name twice keeps only
        /// the last value instead of throwing on a duplicate key.
        /// </summary>
        public void AddDependentProperties(string propertyName, object value)
        {
            if (mDependentProperties.ContainsKey(propertyName))
            {
                mDependentProperties.Remove(propertyName);
            }
            mDependentProperties.Add(propertyName, value);
        }
    }
}
