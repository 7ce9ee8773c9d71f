/*
 * Switches input on and off for the security settings in the property inspector. When a determiner
 * switch changes, each participant it lists becomes editable or read-only. Each instance serves
 * one determiner kind. For every kind except Enable, the master Enable switch must also be on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class SecurityConditionExecutor : IConditionExecutor
    {
        /// <summary>
        /// Chooses the rule in Execute: only Enable is exempt from also requiring the Enable
        /// participant to be on.
        /// </summary>
        private SecurityConditionTypes recipeConditionType;

        public SecurityConditionExecutor(SecurityConditionTypes conditionType)
        {
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            if (container != null)
                container.Resolve<ITargetService>();

            recipeConditionType = conditionType;
        }

        /// <summary>
        /// The impacted settings take input while their determiner is on. The other determiners
        /// list Enable among their participants: their settings take input only while security is
        /// on as well, and Enable itself is left as it is.
        /// </summary>
        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            var isOn = IsOn(conditionDeterminer);
            // Enable participants are found by a PropertyUniqueIdentifier equal to "Enable". If
            // none are listed, All returns true on the empty list, so the determiner alone
            // decides.
            var enable = conditionImpactedProperties.Where(p => IsSetting(p, SecurityConditionTypes.Enable)).ToList();
            if (recipeConditionType != SecurityConditionTypes.Enable)
                isOn &= enable.All(IsOn);

            foreach (var property in conditionImpactedProperties.Except(enable))
                property.IsPropertyInputEnabled = isOn;
        }

        /// <summary>
        /// Reads the participant's Data as a bool; a participant that is not an
        /// AbstractPropertyViewModel gives null, which Convert.ToBoolean turns into false.
        /// </summary>
        private static bool IsOn(IConditionParticipant participant) => Convert.ToBoolean((participant as AbstractPropertyViewModel)?.Data);

        private static bool IsSetting(IConditionParticipant participant, SecurityConditionTypes setting) =>
            (participant as AbstractPropertyViewModel)?.UIMetadata?.PropertyUniqueIdentifier == setting.ToString();

        #region Security Types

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
