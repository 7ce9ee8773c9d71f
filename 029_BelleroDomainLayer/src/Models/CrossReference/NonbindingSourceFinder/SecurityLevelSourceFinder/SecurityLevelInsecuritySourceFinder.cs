/*
 * Lists the user groups whose security level satisfies a comparison with a requested level. The
 * search text is split into operator and level, as in the other security-level finders. Each group
 * from the user management service is tested with OperatorExtension.Operator, and every passing
 * group is raised as a reference item on its "Level" field.
 */
using Bellero.DomainLayer.Helpers.Extensions;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.SecurityLevelSourceFinder
{
    public class SecurityLevelInsecuritySourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly IUserManagementService _userManagementService;

        internal SecurityLevelInsecuritySourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(targetService)
        {
            _eventHandler = eventHandler;
            _userManagementService = targetService.UserManagementService;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem)) return;
            // The format is operator?level; fewer than two parts returns, and a non-numeric level
            // throws a FormatException.
            var data = nonbindingSourceParameterItem.NonbindingData.Split('?');
            if (data.Length < 2) return;
            var securityOperator = data[0];
            var securityLevel = Convert.ToInt32(data[1], CultureInfo.InvariantCulture);

            // Each group's own level is passed first and the requested level second, e.g. a group
            // at 4 tested against requested 2.
            foreach (var userGroup in _userManagementService.UserGroup.Where(x => OperatorExtension.Operator(securityOperator, x.SecurityLevel, securityLevel)))
            {
                if (token.IsCancellationRequested) return;

                // The reported value is the group's own level in invariant format, so each result
                // shows its actual level rather than the requested one.
                var referenceItem = NonReferenceItemFactory.GetReferenceItem(userGroup, "Level", userGroup.SecurityLevel.ToString(CultureInfo.InvariantCulture));

                RaiseSearchItemFound(referenceItem, _eventHandler);
            }
        }
    }
}
