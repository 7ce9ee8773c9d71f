/*
 * Backs up users by reading them by id through the user management service with backup options.
 * Its transformer drops the Password property from the backup and returns null for every other
 * property. Passwords therefore never travel with this backup.
 */
using Bellero.Core.CutCopyPaste;
using Bellero.Shared;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.UserManagement;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Bellero.Modules.UserManagement
{
  public class UserBackupData : PropertyObjectBackupData
  {
    private readonly IUserManagementService _userManagementService;

    public UserBackupData(IUserManagementService userManagementService, IList<Guid> ids)
    {
      _userManagementService = userManagementService ?? throw Exceptions.ArgumentNull(nameof(userManagementService));

      // Ids are stored as given, without a null check.
      Ids = ids;

      PropertyTransformer = new PasswordTransformer();
    }

    public override ObjectType ObjectType { get; set; } = ObjectType.User;

    public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
    {
      return _userManagementService.GetByIdsAsync<User>(Ids, GetOptions.Backup(), cancellationToken);
    }

    private sealed class PasswordTransformer : IPropertyValueTransformer
    {
      /// <summary>
      /// Only the property name decides the result; the object, type and value are ignored.
      /// </summary>
      public TransformResult Transform(PropertyObject propertyObject, string propertyName, string propertyType, object value)
      {
        if (propertyName != nameof(User.Password))
          return null;

        return TransformResult.Ignore;
      }
    }

    public override Dictionary<string, string> Metadata { get; set; }
  }
}
