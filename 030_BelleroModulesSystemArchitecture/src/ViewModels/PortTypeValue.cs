/*
 * Pairs a PortType enum value with a name and a localized display name. The localization key is
 * the enum field's Description attribute, or the value's string when no attribute exists. The
 * display text falls back to Name when the lookup returns null. Equality and hashing use only
 * PortType.
 */
using Bellero.Core;
using Bellero.Core.Localization;
using Domain.Core.SystemArchitecture;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
	public class PortTypeValue : BindableBase
	{
		public PortTypeValue(PortType type, string name)
		{
			this.PortType = type;
			this.Name = name;
			this.DisplayName = this.GetEnumDisplayText(PortTypeValue.GetEnumDescriptionAttributeValue(type));
		}

		public PortType PortType { get; }

		public string DisplayName { get; private set; }

		public string Name { get; }

		public static string GetEnumDescriptionAttributeValue(object value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			// A value with no matching named field, such as an undefined enum number, falls back
			// to ToString.
			FieldInfo field = value.GetType().GetField(value.ToString());

			if (field == null)
				return value.ToString();

			DescriptionAttribute[] source = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

			if (source == null || source.Length == 0)
				return value.ToString();

			return source[0].Description;
		}

		/// <summary>
		/// Call after a culture change. The setter is a plain assignment, so no change notification
		/// is raised.
		/// </summary>
		public void UpdateDisplayText()
		{
			this.DisplayName = this.GetEnumDisplayText(PortTypeValue.GetEnumDescriptionAttributeValue(this.PortType));
		}

		public override bool Equals(object obj)
		{
			if (!(obj is PortTypeValue portTypeValue))
				return false;

			return this.PortType == portTypeValue.PortType;
		}

		public override int GetHashCode() => (int)this.PortType;

		public override string ToString() => this.Name;

		private string GetEnumDisplayText(string key) => PortTypeValue.GetLocalizedDisplayText(key) ?? this.Name;

		private static string GetLocalizedDisplayText(string localizationKey) => 
			LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", localizationKey);
	}
}
