using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.TargetManagement;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>The panel a project runs on: its model and its settings (the transfer type, address and path among them).</summary>
    public class Target : PropertyObject
    {
        public Target()
            : this(null)
        {
        }

        public Target(IDictionary<string, object> values)
        {
            Type = ObjectType.Target;
            Settings = values ?? new Dictionary<string, object>();
        }

        /// <summary>The panel's settings by their full names ("TargetInfo.Resolution"), saved with the project.</summary>
        public IDictionary<string, object> Settings { get; set; }

        /// <summary>The model name of the panel.</summary>
        public string Model { get; set; }

        public TargetDeviceInfo TargetDeviceInfo { get; set; }

        /// <summary>The value of a setting by its full name; null when the target has none of that name.</summary>
        public new object GetValue(string fullName) => Settings.TryGetValue(fullName, out object value) ? value : base.GetValue(fullName);

        /// <summary>The value of a setting converted to <typeparamref name="T"/> (an enum to its name, for instance), or the given default when it is missing or does not convert.</summary>
        public new T GetValueOrDefault<T>(string fullName, T defaultValue = default) => PrimitiveValueConverter.TryConvert(GetValue(fullName), out T value) ? value : defaultValue;

        /// <summary>The panel's security settings (password rules, automatic logout), settings named <c>SecuritySettings.&lt;name&gt;</c>.</summary>
        public IDictionary<string, object> SecuritySettings { get; set; } = new Dictionary<string, object>();

        /// <summary>A setting of the panel by its full name, or a property of the object; null when there is neither.</summary>
        public override IProperty GetProperty(string fullName) =>
            Settings.ContainsKey(fullName) ? new SingleValueProperty(fullName, Settings[fullName]?.GetType().Name, () => GetValue(fullName)) { ParentPropertyObject = this } : base.GetProperty(fullName);

        /// <summary>The panel series of the project's panel (the catalogue's series name).</summary>
        public string Series { get; set; }

        public ScreenOrientation Orientation { get; set; }

        /// <summary>The panel's screen resolution as its device info names it (the setting "TargetInfo.Resolution").</summary>
        public string Resolution => GetValueOrDefault<string>("TargetInfo.Resolution");

        /// <summary>Sets a setting of the panel by its full name.</summary>
        internal void SetSetting(string fullName, object value) => Settings[fullName] = value;
    }
}
