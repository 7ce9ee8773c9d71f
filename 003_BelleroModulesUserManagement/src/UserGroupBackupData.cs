/*
 * Backs up user groups by reading them by id through the user management service with backup
 * options. Its transformer rewrites the group's Users list into plain dictionaries holding only
 * Type, UniqueId, Name, Order, LastUpdate and GroupId. As a result, passwords and any other user
 * properties are absent from the group backup. DeleteUserGroupCommand puts the passwords back from
 * its own map when the groups are restored.
 */
using Bellero.Core.CutCopyPaste;
using Bellero.Shared;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.UserManagement;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Bellero.Modules.UserManagement
{
  public class UserGroupBackupData : PropertyObjectBackupData
  {
    private readonly IUserManagementService _userManagementService;

    public UserGroupBackupData(IUserManagementService userManagementService, IList<Guid> ids)
    {
      _userManagementService = userManagementService ?? throw Exceptions.ArgumentNull(nameof(userManagementService));

      Ids = ids;

      PropertyTransformer = new UserTransformer();
    }

    public override ObjectType ObjectType { get; set; } = ObjectType.UserGroup;

    public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
    {
      return _userManagementService.GetByIdsAsync<UserGroup>(Ids, GetOptions.Backup(), cancellationToken);
    }

    private sealed class UserTransformer : IPropertyValueTransformer
    {
      public TransformResult Transform(PropertyObject propertyObject, string propertyName, string propertyType, object value)
      {
        // Every property except Users gets null, as in the user backup's transformer.
        if (propertyName != nameof(UserGroup.Users))
        {
          return null;
        }

        // A value that is not an IList<User>, including null, also yields null.
        if (!(value is IList<User> values))
        {
          return null;
        }

        // Type becomes its string name and LastUpdate is formatted with the invariant culture, so
        // the text does not depend on the current culture; the other values stay as objects.
        var users = values
            .Select(
                user => new Dictionary<string, object>()
                {
                  ["Type"] = user.Type.ToString(),
                  ["UniqueId"] = user.UniqueId,
                  ["Name"] = user.Name,
                  ["Order"] = user.Order,
                  ["LastUpdate"] = user.LastUpdate.ToString(CultureInfo.InvariantCulture),
                  ["GroupId"] = user.GroupId
                })
            .ToList();

        return new TransformResult(users);
      }
    }

    public override Dictionary<string, string> Metadata { get; set; }
  }
}
