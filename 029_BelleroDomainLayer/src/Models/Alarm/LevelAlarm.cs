/*
 * A threshold alarm that keeps Level and Deadband in the shared Properties map and reports the
 * type string "Level". Each setter stores a value and raises PropertyChanged only when the value
 * differs. Equality adds both values to the base check.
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
  internal sealed class LevelAlarm : Alarm, ILevelAlarm
  {
    public LevelAlarm(IAlarmFactory alarmFactory, IScriptAccessService scriptService, Interface.IEventPublisher publisher)
      : base(alarmFactory, scriptService, publisher)
    {
      Type = "Alarm";
    }

    public LevelAlarm(IEnumerable<IProperty> defaults, IAlarmFactory alarmFactory, IScriptAccessService scriptService, Interface.IEventPublisher publisher)
      : base(defaults, alarmFactory, scriptService, publisher)
    {
      Type = "Alarm";
    }

    public override string AlarmTypeString { get { return "Level"; } }

    public int Deadband
    {
      // Unboxes directly, so the entry must hold an int.
      get { return (int)Properties["Deadband"]; }
      set
      {
        if ((int)Properties["Deadband"] == value)
          return;

        Properties["Deadband"] = value;
        OnPropertyChanged("Deadband");
      }
    }

    public string Level
    {
      // Converts rather than casts, so a stored number such as 5 reads as "5" in the current
      // culture, and a null entry reads as an empty string.
      get { return Convert.ToString(Properties["Level"], System.Globalization.CultureInfo.CurrentCulture); }
      set
      {
        // Compares the raw entry cast to string, not the getter's converted text, before deciding
        // whether anything changed.
        if ((string)Properties["Level"] == value)
          return;

        Properties["Level"] = value;
        OnPropertyChanged("Level");
      }
    }

    public override bool Equals(object obj)
    {
      if (!base.Equals(obj))
        return false;

      LevelAlarm otherAlarm = obj as LevelAlarm;
      if (otherAlarm == null)
        return false;

      // The static string.Equals treats two null levels as equal without throwing.
      return string.Equals(Level, otherAlarm.Level) && (Deadband == otherAlarm.Deadband);
    }
    public override int GetHashCode()
    {
      // Only base state is hashed; this stays consistent because Equals also demands base
      // equality.
      return base.GetHashCode();
    }
  }
}
