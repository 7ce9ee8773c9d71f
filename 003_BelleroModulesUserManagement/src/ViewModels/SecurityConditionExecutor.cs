using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Records which security setting drives a condition. The metadata factory creates one for each
    /// determining property.
    /// </summary>
    public class SecurityConditionExecutor : IConditionExecutor
    {
        private SecurityConditionTypes recipeConditionType;

        public SecurityConditionExecutor(SecurityConditionTypes conditionType)
        {
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            if (container != null)
                container.Resolve<ITargetService>();

            recipeConditionType = conditionType;
        }

        #region Security Types

        /// <summary>
        /// One value for each determiner property in GetCategorizationForSettings: Enable,
        /// EnablePasswordExpiration, EnableLockout and PasswordManagement.
        /// </summary>
        public enum SecurityConditionTypes
        {
            Enable,
            EnablePasswordExpiration,
            EnableLockout,
            PasswordManagement
        }

        #endregion
    }
}
