/*
 * Identifies a target device either by a baseboard ID or, when that is empty, by series and model,
 * and carries that identity to and from a string-keyed dictionary. Equality, hashing and saving
 * all branch on the same test of whether a baseboard ID is present, so the three stay consistent:
 * a saved dictionary holds exactly the fields that equality compares.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

// ReSharper disable once CheckNamespace
namespace Bellero.DomainLayer.Interface.Models.Device {
	[Serializable]
	public struct TargetIdentifier: IEquatable<TargetIdentifier>, IDictionarySerializer
	{
		private const string BASEBOARD_ID = "BaseboardId";
		private const string MODEL = "Model";
		private const string SERIES = "Series";
		/// <summary>
		/// Null arguments become empty strings, so instances built here never carry null fields.
		/// </summary>
		public TargetIdentifier(string series = "", string model = "", string baseboardId = "")
		{
			Series = series ?? String.Empty;
			Model = model ?? String.Empty;
			BaseboardId = baseboardId ?? String.Empty;
		}

		public TargetIdentifier(IDictionary<string, object> data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			Series = String.Empty;
			Model = String.Empty;
			BaseboardId = String.Empty;

			string baseBoardId;
			// A present BaseboardId wins outright, and series and model then stay empty even if
			// the dictionary also has them; this mirrors GetSaveDictionary, which writes only one
			// of the two forms.
			if (data.TryGetValue(BASEBOARD_ID, out baseBoardId))
			{
				BaseboardId = baseBoardId;
				return;
			}

			string series;
			if (data.TryGetValue(SERIES, out series))
			{
				Series = series;
			}

			string model;
			if (data.TryGetValue(MODEL, out model))
			{
				Model = model;
			}
		}

		private string BaseboardId { get; }
		private string Model { get; }
		private string Series { get; }


		private bool BaseboardIdUsable
		{
			get
			{
				return !String.IsNullOrEmpty(BaseboardId);
			}
		}

		public static bool operator !=(TargetIdentifier left, TargetIdentifier right)
		{
			return !(left == right);
		}

		public static bool operator ==(TargetIdentifier left, TargetIdentifier right)
		{
			return EqualityComparer<TargetIdentifier>.Default.Equals(left, right);
		}

		public override bool Equals(object obj)
		{
			TargetIdentifier? target;
			if ((target = obj as TargetIdentifier?) != null)
			{
				return EqualityComparer<TargetIdentifier>.Default.Equals(this, target.Value);
			}
			return false;
		}

		public bool Equals(TargetIdentifier other)
		{
			// Example: ("A","B","") and ("A","B","X") differ because only one has a usable
			// baseboard ID, while two items with baseboard "X" match whatever their series and
			// model.
			if (this.BaseboardIdUsable != other.BaseboardIdUsable)
			{
				return false;
			}

			if (this.BaseboardIdUsable && other.BaseboardIdUsable)
			{
				return String.Equals(this.BaseboardId, other.BaseboardId, StringComparison.Ordinal);
			}

			return String.Equals(this.Series, other.Series, StringComparison.Ordinal) &&
				   String.Equals(this.Model, other.Model, StringComparison.Ordinal);
		}

		public override int GetHashCode()
		{
			if (this.BaseboardIdUsable)
			{
				return this.BaseboardId.GetHashCode();
			}
			// default(TargetIdentifier) leaves every field null, which is why the series and model
			// hashes are null-conditional.
			return (Series?.GetHashCode() ?? 0) ^ (Model?.GetHashCode() ?? 0);
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			var data = new Dictionary<string, object>();

			if (this.BaseboardIdUsable)
			{
				data[BASEBOARD_ID] = BaseboardId;
			}
			else
			{
				data[SERIES] = Series;
				data[MODEL] = Model;
			}

			return data;
		}
	}
}
