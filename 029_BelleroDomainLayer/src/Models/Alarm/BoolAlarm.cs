/*
 * A yes/no alarm that stores its IsOnTrigger flag in the shared Properties map and reports the
 * type string "Bool". It adds that flag to the base equality check.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Alarm
{
  [Serializable]
  internal sealed class BoolAlarm : Alarm, IBoolAlarm
  {
    public BoolAlarm(IAlarmFactory alarmFactory, IScriptAccessService scriptService, Interface.IEventPublisher publisher)
      : base(alarmFactory, scriptService, publisher)
    {
      Type = "Alarm";
    }

    public BoolAlarm(IEnumerable<IProperty> defaults, IAlarmFactory alarmFactory, IScriptAccessService scriptService, Interface.IEventPublisher publisher)
      : base(defaults, alarmFactory, scriptService, publisher)
    {
      Type = "Alarm";
    }

    public override string AlarmTypeString { get { return "Bool"; } }

    public bool IsOnTrigger
    {
      // Unboxes the entry directly, so a null or non-bool entry makes the read throw.
      get { return (bool)Properties["IsOnTrigger"]; }
      set
      {
        // An unchanged value skips both the store and the change notification.
        if ((bool)Properties["IsOnTrigger"] == value)
          return;

        Properties["IsOnTrigger"] = value;
        OnPropertyChanged("IsOnTrigger");
      }
    }

    public override bool Equals(object obj)
    {
      if (!base.Equals(obj))
        return false;

      BoolAlarm otherAlarm = obj as BoolAlarm;
      if (otherAlarm == null)
        return false;

      return IsOnTrigger == otherAlarm.IsOnTrigger;
    }
    /// <summary>
    /// Hashing only the base state keeps equal alarms on equal hashes, because Equals also requires
    /// base equality.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
