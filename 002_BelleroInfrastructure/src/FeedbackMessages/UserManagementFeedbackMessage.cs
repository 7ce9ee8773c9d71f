/*
 * Fills Property and Path for user management items. The item's runtime type selects one of three
 * setters, and each one copies PropertyName and builds Path. Items of any other type leave both
 * unset without raising an error.
 */
using System;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Infrastructure.FeedbackMessages
{
    public class UserManagementFeedbackMessage : FeedbackMessage
    {
        public UserManagementFeedbackMessage(ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory)
            : base(item, source, service, localizationFactory)
        {
            // The early returns make sure only the first matching type is handled.
            if (item is UserGroupFeedbackItem)
            {
                SetUserGroupPath((UserGroupFeedbackItem)item);
                return;
            }

            if (item is UserFeedbackItem)
            {
                SetUserPath((UserFeedbackItem)item);
                return;
            }

            if (item is SettingsFeedbackItem)
            {
                SetSettingsPath((SettingsFeedbackItem)item);
            }
        }

        private void SetSettingsPath(SettingsFeedbackItem item)
        {
            Property = item.PropertyName;

            var path = new StringBuilder();
            // Settings items always get the fixed path "Settings", whatever else the item holds.
            path.Append("Settings");

            if (string.Equals(path.ToString(), string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            Path = path.ToString();
        }

        private void SetUserGroupPath(UserGroupFeedbackItem item)
        {
            Property = item.PropertyName;
            var path = new StringBuilder();
            path.Append(item.Name ?? string.Empty);

            // A null or empty group name leaves Path unassigned instead of setting it to an empty
            // string.
            if (string.Equals(path.ToString(), string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            Path = path.ToString();
        }

        private void SetUserPath(UserFeedbackItem item)
        {
            Property = item.PropertyName;
            var path = new StringBuilder();
            path.Append(item.Name ?? string.Empty);
            // The same rule applies as for groups: a user with no name keeps Path unassigned.
            if (string.Equals(path.ToString(), string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            Path = path.ToString();
        }
    }
}
