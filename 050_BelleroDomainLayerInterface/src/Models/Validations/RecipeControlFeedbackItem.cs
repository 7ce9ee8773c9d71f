/*
 * Feedback item from the recipe service about one recipe control and a property of it. The control
 * ID is saved and read back as a long, and equality, hashing and the saved data all use that ID
 * together with the property name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	[Serializable]
	public sealed class RecipeControlFeedbackItem : FeedbackItem, IEquatable<RecipeControlFeedbackItem>
	{
		/// <summary>
		/// Set only by the constructors.
		/// </summary>
		private int recipeControlID;

		public RecipeControlFeedbackItem(ErrorIdentifier identifier, int _recipeControlID, string _propertyName) :
			base(identifier, ServiceType.RecipeService, _propertyName)
		{
			this.recipeControlID = _recipeControlID;
		}

		public RecipeControlFeedbackItem(IDictionary<string, object> data)
			:
			base(data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			var ext = GetExtensionSectionFromDictionary(data);
			// -1 stands for a control ID absent from the saved data.
			this.recipeControlID = -1;
			long id;
			if (ext.TryGetValue("RecipeControlID", out id))
			{
				this.recipeControlID = (int)id;
			}
		}


		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.RecipeControl;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// Example: control 12 gives "RecipeControl_12".
				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", this.ItemType, this.RecipeControlID);
			}
		}

		public int RecipeControlID
		{
			get
			{
				return recipeControlID;
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<RecipeControlFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		public bool Equals(RecipeControlFeedbackItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (!base.Equals(other))
			{
				return false;
			}
			if (this.RecipeControlID != other.RecipeControlID)
			{
				return false;
			}
			// Ordinal comparison, so names that differ only in case make different items.
			if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ this.RecipeControlID ^ this.PropertyName.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			// The cast to long matches the long the dictionary constructor reads back.
			return new Dictionary<string, object>
			{
				["RecipeControlID"] = (long)this.RecipeControlID,
				["PropertyName"] = this.PropertyName
			};
		}
	}
}
