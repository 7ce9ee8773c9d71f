/*
 * Checks user and group counts against the configured application limits and shows localized limit
 * messages. The public CanAddUser adds the requested count to a group's current members, and
 * CanAddUserGroup does the same for all groups. CanImport walks the imported map, counts the
 * groups whose name matches no existing group, and rejects the import as soon as one group's
 * imported list alone exceeds the per-group limit. It then checks those new groups against the
 * group limit. The three message methods read a localized text, insert the relevant limit where
 * the text calls for it, and pass the result to the message service.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interface.Services.UserManagement.ApplicationLimit;
using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.UserManagement.ApplicationLimit
{
    public class SecurityApplicationLimit : ISecurityApplicationLimit
    {
        private readonly ApplicationLimitMessageService _applicationLimitMessageService;
        private readonly IUserManagementService _service;
        private IApplicationLimits _applicationLimits;

        public SecurityApplicationLimit(IUserManagementService service, IApplicationLimits applicationLimits, ApplicationLimitMessageService applicationLimitMessageService)
        {
            _service = service;
            _applicationLimits = applicationLimits;
            _applicationLimitMessageService = applicationLimitMessageService;
        }
        /// <summary>
        /// Reaching the limit exactly is allowed. With 8 existing users, a limit of 10 and count 2,
        /// the check is 10 &lt;= 10, which is true; with count 3 it is false.
        /// </summary>
        public bool CanAddUser(int groupId, int count)
        {
            var group = _service.FindUserGroupById(groupId);

            return group.Users.Count() + count <= _applicationLimits.UserPerGroup;
        }

        public bool CanAddUserGroup(int count)
        {
            return _service.UserGroup.Count() + count <= _applicationLimits.UserGroup;
        }

        /// <summary>
        /// Only Item1, the map from group to users, is read; the two flags are ignored here.
        /// Returns false at the first group whose list is too large, before the group count is
        /// checked.
        /// </summary>
        public bool CanImport(System.Tuple<System.Collections.Generic.Dictionary<Interface.Models.UserManagement.IUserGroup, System.Collections.Generic.List<Interface.Models.UserManagement.IUser>>, bool, bool> result)
        {
            var data = result.Item1;
            var userGroupCount = 0;

            foreach (var usergroup in data)
            {
                // string.Equals compares ordinally and case-sensitively, so names that differ only
                // in case count as a new group.
                var ug = _service.UserGroup.FirstOrDefault(x => x.Name.Equals(usergroup.Key.Name));
                if (ug == null)
                {
                    userGroupCount++;
                }
                // Uses the private overload, which compares the imported list size alone and does
                // not add members already in a matching group.
                if (!CanAddUser(usergroup.Value.Count))
                {
                    return false;
                }
            }
            if (!CanAddUserGroup(userGroupCount))
            {
                return false;
            }
            return true;
        }

        public void CreateImportLimitInfo()
        {
            _applicationLimitMessageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_USER_IMPORT", null, null));
        }

        public void CreateUserGroupMaxLimitInfo()
        {
            // Formatting uses the invariant culture, so the number is written the same way
            // whatever the UI culture is.
            string message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_USER_GROUP", null, null), _applicationLimits.UserGroup);
            _applicationLimitMessageService.ShowMessage(message);
        }

        public void CreateUserMaxLimitInfo()
        {
            string message = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_USER", null, null), _applicationLimits.UserPerGroup);
            _applicationLimitMessageService.ShowMessage(message);
        }

        private bool CanAddUser(int count)
        {
            return count <= _applicationLimits.UserPerGroup;
        }
    }
}
