/*
 * Feedback item that carries only what the base class holds: it adds no fields, compares and
 * hashes by the base alone, and saves an empty extension section.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	[Serializable]
	public sealed class InformationFeedbackItem : FeedbackItem, IEquatable<InformationFeedbackItem>
	{
		/// <summary>
		/// No property name is given to the base.
		/// </summary>
		public InformationFeedbackItem(ErrorIdentifier identifier, ServiceType serviceType) :
			base(identifier, serviceType, null)
		{
		}

		public InformationFeedbackItem(IDictionary<string, object> data) :
			base(data)
		{
			// This check runs only after base(data) has already received the dictionary.
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			GetExtensionSectionFromDictionary(data);
		}

		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.Information;
			}
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as InformationFeedbackItem);
		}

		public bool Equals(InformationFeedbackItem other)
		{
			return other != null && base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			return new Dictionary<string, object>
			{
			};
		}
	}
}
