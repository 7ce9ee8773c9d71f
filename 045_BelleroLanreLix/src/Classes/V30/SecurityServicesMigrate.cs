/*
 * Recreates user groups and users from the legacy security XML. Groups come first: each UserGroup
 * gets its security level and name and is added to the user group repository. Each User is then
 * created under the group whose name matches its GroupName. Users with a blank or unmatched group
 * name are collected and later created under one new group named "UngroupedUsers". That group is
 * created only when at least one such user exists.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.LanreLix.Interfaces.V24;

namespace Bellero.LanreLix.Classes.V30
{
    internal class SecurityServicesMigrate : IMigrateServiceSecurity
    {
        private const string ServicePath = @"/SoImagine/Services/SecurityService/";
        private readonly IDomainLayer _domainLayer;
        private readonly ISecurityServiceReader _securityServiceReader;

        public SecurityServicesMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _securityServiceReader = serviceLocator.Resolve<ISecurityServiceReader>();
        }

        public void Migrate()
        {
            // Progress is reported at 95 before migration starts.
            Helper.ReportProgress(95, "Migrating security services...");

            foreach (var userGroup in _securityServiceReader.ServiceXmlNavigator.Select(@"/SoImagine/Services/SecurityService/UserGroups/UserGroup"))
            {
                // Items that are not XPathNavigator instances are skipped in both loops.
                var navigator = userGroup as XPathNavigator;
                if (navigator != null)
                {
                    var userGroupItem = _domainLayer.ProjectService.TargetService.UserManagementService.CreateUserGroup();

                    userGroupItem.SecurityLevel =
                        navigator.GetIntValueFromProperty("SecurityLevel");
                    userGroupItem.Name = navigator.GetStringValueFromProperty("Name");

                    _domainLayer.ProjectService.TargetService.UserManagementService.Context.UserGroupRepository.Add(userGroupItem);
                }
            }

            // Holds the user nodes whose group cannot be resolved, so that they can be placed in
            // the fallback group after this loop.
            var users = new List<XPathNavigator>();
            foreach (var user in _securityServiceReader.ServiceXmlNavigator.Select(@"/SoImagine/Services/SecurityService/Users/User"))
            {
                var navigator = user as XPathNavigator;
                if (navigator != null)
                {
                    var groupName = navigator.GetStringValueFromProperty("GroupName");
                    // An empty or whitespace-only GroupName sends the user to the fallback list
                    // without a lookup.
                    if (string.IsNullOrWhiteSpace(groupName))
                    {
                        users.Add(navigator);
                        continue;
                    }

                    // This lookup runs after the first loop, so groups created there are already
                    // in place.
                    var userGroup = _domainLayer.ProjectService.TargetService.UserManagementService.FindUserGroupByName(groupName);
                    if (userGroup == null)
                    {
                        users.Add(navigator);
                        continue;
                    }

                    var userItem = _domainLayer.ProjectService.TargetService.UserManagementService.CreateUser(userGroup.GroupId);
                    userItem.Name = navigator.GetStringValueFromProperty("Name");
                    // The password is copied exactly as it appears in the XML text.
                    userItem.Password = navigator.GetStringValueFromProperty("Password");
                }
            }

            // The fallback group is created once, regardless of how many users need it.
            if (users.Count > 0)
            {
                //garbage userGroup
                var ungrouped = _domainLayer.ProjectService.TargetService.UserManagementService.CreateUserGroup();
                ungrouped.Name = "UngroupedUsers";
                
                foreach (var navigator in users)
                {
                    var userItem = _domainLayer.ProjectService.TargetService.UserManagementService.CreateUser(ungrouped.GroupId);
                    userItem.Name = navigator.GetStringValueFromProperty("Name");
                    userItem.Password = navigator.GetStringValueFromProperty("Password");
                }
            }
        }
    }
}
