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

        /// <summary>A patch sets a setting of the panel by its full name ("Preferences.LanguageID").</summary>
        protected override bool TrySetDefinedValue(string name, object value)
        {
            if (!Settings.ContainsKey(name))
            {
                return false;
            }

            Settings[name] = value;
            return true;
        }

        /// <summary>The panel's settings, each by its full name.</summary>
        public SettingCollection Properties => new SettingCollection(this);

        /// <summary>The settings of a panel by their full names.</summary>
        public sealed class SettingCollection
        {
            private readonly Target _target;

            internal SettingCollection(Target target) => _target = target;

            /// <summary>The setting <paramref name="fullName"/> of the panel; one that is not set yet holds null.</summary>
            public Setting GetProperty(string fullName) => new Setting(_target, fullName);
        }

        /// <summary>One setting of a panel.</summary>
        public sealed class Setting
        {
            private readonly Target _target;
            private readonly string _fullName;

            internal Setting(Target target, string fullName)
            {
                _target = target;
                _fullName = fullName;
            }

            /// <summary>The setting's default: the default of its value's type (false for a switch), as no file gives the panel's defaults.</summary>
            public object GetDefaultValue() => _target.GetValue(_fullName) is System.ValueType value ? System.Activator.CreateInstance(value.GetType()) : null;

            /// <summary>Sets the setting back to its default.</summary>
            public void ResetValue() => _target.SetSetting(_fullName, GetDefaultValue());
        }
    }
}
