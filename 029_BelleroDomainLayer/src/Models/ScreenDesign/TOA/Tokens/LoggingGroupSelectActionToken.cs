/*
 * Base for action tokens whose selectable objects are the data-logging groups supplied by the
 * target service's logging service. It lists those groups as the choices and answers the base
 * class's remove and rename notifications by updating the selected name and flagging the screen as
 * modified. It also builds binding data for the selected group, and both type names it reports are
 * "DataLogging".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
  public abstract class LoggingGroupSelectActionToken :
    PropertyObjectSelectActionToken<LoggingGroupChangedArgs, LoggingGroupsRemovedEvent>
  {
    /// <summary>
    /// Stays null when no target service is given, in which case Objects is empty and no group can
    /// be resolved.
    /// </summary>
    protected ILoggingService loggingService = null;

    public LoggingGroupSelectActionToken(ITargetService service, TokenNode parentNode, ScriptNode node) : base(service, parentNode, node)
    {
      loggingService = service?.DataLoggingService;
    }

    public LoggingGroupSelectActionToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(service, parentNode, data, rootObject)
    {
      loggingService = service?.DataLoggingService;
    }

    public override IEnumerable<IPropertyObject> Objects
    {
      get
      {
        // Groups that are not IPropertyObject become null entries, and a missing service or group
        // list gives an empty list instead of null.
        return loggingService?.GetLoggingGroups()?.Select(x => x as IPropertyObject) ?? new List<IPropertyObject>();
      }
    }

    protected override string TypeString
    {
      get
      {
        return "DataLogging";
      }
    }

    protected override void UpdateSourceOnRemove(object args)
    {
      var removed = args as LoggingGroupsRemovedEvent;
      if (removed == null)
      {
        return;
      }

      // The screen is flagged when the group named by ActualName is among those removed, even if
      // the selection itself is unaffected.
      if (removed.EventArgs?.Item1?.Any(x => x == ActualName) == true)
      {
        UpdateModifiedScreen();
      }

      if (removed.EventArgs?.Item1?.Any(x => x == SelectedObjectName) != true)
      {
        return;
      }

      // For example, removing groups "A" and "B" while "B" is selected passes "B" on, while
      // removing only "A" returns before this line.
      UpdateSourceOnRemoveInternal(removed.EventArgs.Item1.First(x => x == SelectedObjectName));
    }

    protected override void UpdateSourceOnRename(object args)
    {
      var renamed = args as LoggingGroupChangedArgs;
      if (renamed == null || renamed.EventArgs == null)
      {
        return;
      }

      // Captured before the pairs are applied, so the check after the loop tests the name held at
      // the start.
      var currentName = ActualName;
      foreach (var item in renamed.EventArgs)
      {
        // Every pair is applied in order, whether or not it concerns this token.
        UpdateSourceOnRenameInternal(item.Item1, item.Item2);
      }

      // The screen is flagged when the starting name appears on either side of any pair.
      if (renamed?.EventArgs?.Select(e => e.Item1).Contains(currentName) == true ||
          renamed?.EventArgs?.Select(e => e.Item2).Contains(currentName) == true)
      {
        UpdateModifiedScreen();
      }
    }

    protected override IDictionary<string, object> GetBindingSourceDictionary()
    {
      // Without a selected logging group an empty dictionary is returned rather than null.
      var logging = GetSelectedObject() as ILoggingGroup;
      if (logging != null)
      {
        return TOAHelper.GetDataLoggingBindingSourceDictionary(SelectedObjectName, logging);
      }

      return new Dictionary<string, object>();
    }

    protected override string GetBindingTypeName()
    {
      return "DataLogging";
    }
  }
}
