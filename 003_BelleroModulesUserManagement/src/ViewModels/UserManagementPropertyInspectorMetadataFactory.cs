/*
 * Gives the property inspector per-property metadata for the user management screens: display
 * type, category, binding roles and resource keys. For security settings it also records which
 * switches gate which fields. A condition type selects one of four fixed tables, and each call
 * builds a new dictionary keyed by property name. Security switches are marked as condition
 * determiners and carry a SecurityConditionExecutor plus a comma-separated list of the properties
 * they affect. The affected fields are marked as condition impacted and carry a
 * PropertyUniqueIdentifier that the executor matches against. Both overloads without a condition
 * type return null.
 */
using System.Collections.Generic;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class UserManagementPropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
    {
        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(
            IPropertyObject propertyObject)
        {
            // No table exists without a condition type, so this overload yields null.
            return null;
        }

        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(
            IPropertyObject propertyObject, UserGroupConditionType userGroupConditionType)
        {
            // SETTING, UserGroup and USER each map to their own table. NONE and any other value
            // fall to the default branch, which returns the all-user table.
            switch (userGroupConditionType)
            {
                case UserGroupConditionType.SETTING:
                    return GetCategorizationForSettings();
                case UserGroupConditionType.UserGroup:
                    return GetCategorizationForUserGroup();
                case UserGroupConditionType.USER:
                    return GetCategorizationForUser();
                default:
                    return GetCategorizationForAllUser();
            }
        }

        /// <summary>
        /// Table for the all-users list: GroupId, Password and LastUpdate, all in category 1 and
        /// none bindable. LastUpdate starts with input disabled.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForAllUser()
        {
            return new Dictionary<string, PropertyInspectorMetadata>
            {
                [nameof(IUserViewModel.GroupId)] = new PropertyInspectorMetadata
                {
                    PresentationType = "GroupId",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_GROUPID"
                },
                [nameof(IUserViewModel.Password)] = new PropertyInspectorMetadata
                {
                    PresentationType = "Password",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_PASSWORD"
                },
                [nameof(IUserViewModel.LastUpdate)] = new PropertyInspectorMetadata
                {
                    PresentationType = "Date",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_LASTUPDATE",
                    IsPropertyInputEnabledDefaultValue = false
                }
            };
        }

        /// <summary>
        /// Table for the security settings. Enable gates ten fields: the three auto-logout entries,
        /// PasswordExpirationPeriod, LockoutNumber, UnlockLevel, UnlockTime, PasswordComplexity,
        /// AutoPopupDialog and ShowSecurityIcon. The three sub-switches EnablePasswordExpiration,
        /// EnableLockout and PasswordManagement are not in that list. They gate
        /// PasswordExpirationPeriod; LockoutNumber, UnlockLevel and UnlockTime; and
        /// PasswordComplexity. Each sub-switch also lists Enable, so its executor can require
        /// security to be on.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForSettings()
        {
            // Switching Enable sets all ten of its fields to its own value, including those that a
            // sub-switch also gates, because the Enable executor applies no second check. Mode is
            // hidden by default. AutoPopupDialog and ShowSecurityIcon are the only binding targets
            // here, limited to ResetAndConstant. PasswordManagement and PasswordComplexity use the
            // BoolToEnum presentation. Each call builds four new SecurityConditionExecutor
            // instances.
            return new Dictionary<string, PropertyInspectorMetadata>
            {
                [nameof(ISecurityViewModel.Enable)] = new PropertyInspectorMetadata
                {
                    PresentationType = "Bool",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionalDeterminer = true,
                    IsConditionImpacted = false,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.Enable),
                    ConditionExecutor = new SecurityConditionExecutor(SecurityConditionExecutor.SecurityConditionTypes.Enable),
                    ConditionChangeParticipantPath = "EnableAutoLogout,AutoLogoutTime,AutoLogoutNavigationID,PasswordExpirationPeriod,LockoutNumber,UnlockLevel,UnlockTime,PasswordComplexity,AutoPopupDialog,ShowSecurityIcon",
                    PropertyResourceKey = "PI_ENABLE",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_ENABLE"
                },
                ["Mode"] = new PropertyInspectorMetadata
                {
                    PresentationType = null,
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_MODE",
                    IsPropertyVisibleDefaultValue = false
                },
                [nameof(ISecurityViewModel.AutoPopupDialog)] = new PropertyInspectorMetadata
                {
                    PresentationType = null,
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = true,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.AutoPopupDialog),
                    PropertyResourceKey = "PI_AUTOPOPUPDIALOG",
                    SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant
                },
                [nameof(ISecurityViewModel.ShowSecurityIcon)] = new PropertyInspectorMetadata
                {
                    PresentationType = null,
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = true,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.ShowSecurityIcon),
                    PropertyResourceKey = "PI_SHOWSECURITYICON",
                    SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant
                },
                [nameof(ISecurityViewModel.EnableAutoLogout)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.EnableAutoLogout),
                    PropertyResourceKey = "PI_ENABLEAUTOLOGUT"
                },
                [nameof(ISecurityViewModel.AutoLogoutTime)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.AutoLogoutTime),
                    PropertyResourceKey = "PI_AUTOLOGUT_TIME",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_AUTOLOGOUTTIME"
                },
                [nameof(ISecurityViewModel.AutoLogoutNavigationID)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.AutoLogoutNavigationID),
                    PropertyResourceKey = "PI_AUTOLOGUT_NAVIGATIONID",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_AUTOLOGOUTSCREENID"
                },
                [nameof(ISecurityViewModel.EnablePasswordExpiration)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionalDeterminer = true,
                    ConditionExecutor =
                        new SecurityConditionExecutor(SecurityConditionExecutor.SecurityConditionTypes
                            .EnablePasswordExpiration),
                    ConditionChangeParticipantPath = nameof(ISecurityViewModel.PasswordExpirationPeriod) + "," +
                                                     nameof(ISecurityViewModel.Enable),
                    PropertyResourceKey = "PI_ENABLEPASSWORDEXPIRATION"
                },
                [nameof(ISecurityViewModel.PasswordExpirationPeriod)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.PasswordExpirationPeriod),
                    PropertyResourceKey = "PI_PASSWORDEXPIRATION_PERIOD",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_PASSWORDEXPIRATIONTIME"
                },
                [nameof(ISecurityViewModel.EnableLockout)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionalDeterminer = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.EnableLockout),
                    ConditionExecutor =
                        new SecurityConditionExecutor(SecurityConditionExecutor.SecurityConditionTypes.EnableLockout),
                    ConditionChangeParticipantPath = nameof(ISecurityViewModel.Enable) + "," +
                                                     nameof(ISecurityViewModel.LockoutNumber) + "," +
                                                     nameof(ISecurityViewModel.UnlockLevel) + "," +
                                                     nameof(ISecurityViewModel.UnlockTime) + "," +
                                                     nameof(ISecurityViewModel.Enable),
                    PropertyResourceKey = "PI_ENABLE_LOCKOUT",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_ENABLELOCKOUT",
                },
                [nameof(ISecurityViewModel.LockoutNumber)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.LockoutNumber),
                    PropertyResourceKey = "PI_LOCKOUT_NUMBER",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_LOCKOUTNUMBER"
                },
                [nameof(ISecurityViewModel.UnlockLevel)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.UnlockLevel),
                    PropertyResourceKey = "PI_UNLOCKLEVEL",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_UNLOCKLEVEL"
                },
                [nameof(ISecurityViewModel.UnlockTime)] = new PropertyInspectorMetadata
                {
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.UnlockTime),
                    PropertyResourceKey = "PI_UNLOCK_TIME",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_UNLOCKTIME"
                },
                [nameof(ISecurityViewModel.PasswordManagement)] = new PropertyInspectorMetadata
                {
                    PresentationType = "BoolToEnum",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.PasswordManagement),
                    IsConditionalDeterminer = true,
                    ConditionExecutor =new SecurityConditionExecutor(SecurityConditionExecutor.SecurityConditionTypes.PasswordManagement),
                    ConditionChangeParticipantPath = nameof(ISecurityViewModel.Enable) + ","+nameof(ISecurityViewModel.PasswordComplexity),
                    PropertyResourceKey = "PI_PASSWORD_MANAGEMENT"
                },
                [nameof(ISecurityViewModel.PasswordComplexity)] = new PropertyInspectorMetadata
                {
                    PresentationType = "BoolToEnum",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    IsConditionImpacted = true,
                    PropertyUniqueIdentifier = nameof(ISecurityViewModel.PasswordComplexity),
                    PropertyResourceKey = "PI_PASSWORD_COMPLEXITY",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_PASSWORDCOMPLEXITY"
                }
            };
        }

        /// <summary>
        /// Table for a single user: the same Password and LastUpdate entries as the all-user table,
        /// without GroupId.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForUser()
        {
            return new Dictionary<string, PropertyInspectorMetadata>
            {
                [nameof(IUserViewModel.Password)] = new PropertyInspectorMetadata
                {
                    PresentationType = "Password",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_PASSWORD"
                },
                [nameof(IUserViewModel.LastUpdate)] = new PropertyInspectorMetadata
                {
                    PresentationType = "Date",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_LASTUPDATE",
                    IsPropertyInputEnabledDefaultValue = false
                }
            };
        }

        /// <summary>
        /// Table for a user group: its name entry and its level. Level uses the SecurityLevel
        /// presentation.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForUserGroup()
        {
            // Unlike the other tables, these keys are string literals rather than nameof
            // expressions, so renaming a view model property will not update them.
            return new Dictionary<string, PropertyInspectorMetadata>
            {
                ["UserGroup"] = new PropertyInspectorMetadata
                {
                    PresentationType = null,
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "PI_USERGROUP"
                },
                ["Level"] = new PropertyInspectorMetadata
                {
                    PresentationType = "SecurityLevel",
                    CategoryID = 1,
                    IsBindingSource = false,
                    IsBindingTarget = false,
                    PropertyResourceKey = "SECURITYLEVEL",
                    PropertyDescriptionKey = "PI_DES_TARGET_SECURITY_USERGROUPNAME_LEVEL"
                }
            };
        }

        /// <summary>
        /// Presentation-only metadata: just the display type, plus LastUpdate starting with input
        /// disabled, with no category or resource keys.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(
            IPropertyObject propertyObject, UserGroupConditionType userGroupConditionType)
        {
            // Only NONE and USER get these three properties; SETTING, UserGroup and any other
            // value reach the null return below.
            if (userGroupConditionType == UserGroupConditionType.NONE ||
                userGroupConditionType == UserGroupConditionType.USER)
            {
                return new Dictionary<string, PropertyInspectorMetadata>
                {
                    [nameof(IUserViewModel.Password)] = new PropertyInspectorMetadata
                    {
                        PresentationType = "Password"
                    },
                    [nameof(IUserViewModel.GroupId)] = new PropertyInspectorMetadata
                    {
                        PresentationType = "GroupId"
                    },
                    [nameof(IUserViewModel.LastUpdate)] = new PropertyInspectorMetadata
                    {
                        PresentationType = "Date",
                        IsPropertyInputEnabledDefaultValue = false
                    }
                };
            }
            return null;
        }

        public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(
            IPropertyObject propertyObject)
        {
            // Without a condition type no presentation table is chosen.
            return null;
        }
    }
}
