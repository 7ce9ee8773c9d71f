using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.ValidationSystem
{
    /// <summary>Evaluates the conditions of an object's property definitions against the object's values.</summary>
    public interface IConditionChecker
    {
        /// <summary>
        /// The actions of the met conditions, per property; the values are those of <see cref="ObjectInfo.Properties"/> when
        /// given, else those of the stored object; null when the object is not found.
        /// </summary>
        Task<PropertyConditionActionsCollection> GetActionsToPerformAsync(ObjectInfo objectInfo, StoreInfo storeInfo);
    }
}
