/*
 * Feedback item from the recipe service that points at one ingredient of a recipe, located by
 * group, family and recipe IDs plus the ingredient name and a property name. All four location
 * values are saved to and read from the extension section, numbers as long, and each of them takes
 * part in equality, hashing and the model identifier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
	[Serializable]
	public sealed class RecipeFeedbackItem : FeedbackItem, IEquatable<RecipeFeedbackItem>
	{
		private int familyID;
		private int groupID;
		private string ingredientName;
		private int recipeID;

		/// <summary>
		/// Parameters come in family, group order, while ModelIdentifier lists group before family.
		/// </summary>
		public RecipeFeedbackItem(ErrorIdentifier identifier, int _familyID, int _groupID, string _ingredientName, int _recipeID, string _propertyName) :
			base(identifier, ServiceType.RecipeService, _propertyName)
		{
			this.familyID = _familyID;
			this.groupID = _groupID;
			this.ingredientName = _ingredientName;
			this.recipeID = _recipeID;
		}

		public RecipeFeedbackItem(IDictionary<string, object> data)
			:
			base(data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			var ext = GetExtensionSectionFromDictionary(data);
			// Absent entries leave -1 for the IDs and an empty ingredient name.
			this.familyID = -1;
			this.groupID = -1;
			this.ingredientName = string.Empty;
			this.recipeID = -1;

			long id;
			if (ext.TryGetValue("FamilyID", out id))
			{
				this.familyID = (int)id;
			}

			long gr;
			if (ext.TryGetValue("GroupID", out gr))
			{
				this.groupID = (int)gr;
			}

			string ing;
			if (ext.TryGetValue("IngredientName", out ing))
			{
				this.ingredientName = ing;
			}
			long re;
			if (ext.TryGetValue("RecipeID", out re))
			{
				this.recipeID = (int)re;
			}
		}

		public int FamilyID
		{
			get
			{
				return familyID;
			}
		}

		public int GroupID
		{
			get
			{
				return groupID;
			}
		}

		public string IngredientName
		{
			get
			{
				return ingredientName;
			}
			// IngredientName is the only mutable part of this item's identity; changing it alters
			// Equals, GetHashCode and ModelIdentifier, so an item already held in a hash set or as
			// a dictionary key would then sit under a stale hash.
			set
			{
				ingredientName = value;
			}
		}

		public override FeedbackItemType ItemType
		{
			get
			{
				return FeedbackItemType.Recipe;
			}
		}

		public override string ModelIdentifier
		{
			get
			{
				// Example: group 2, family 5, recipe 9 and ingredient "Salt" give
				// "Recipe_2_5_9_Salt".
				return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}_{4}", this.ItemType, this.GroupID, this.FamilyID, this.RecipeID, this.IngredientName);
			}
		}

		public int RecipeID
		{
			get
			{
				return recipeID;
			}
		}

		public override bool Equals(object obj)
		{
			var other = this.Equals<RecipeFeedbackItem>(obj);
			return other != null && this.Equals(other);
		}

		public bool Equals(RecipeFeedbackItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (!base.Equals(other))
			{
				return false;
			}

			// The ingredient name uses the string operator, an ordinal, case-sensitive comparison.
			if (this.FamilyID != other.FamilyID ||
				this.GroupID != other.GroupID ||
				this.IngredientName != other.IngredientName ||
				this.RecipeID != other.RecipeID)
			{
				return false;
			}

			if (!string.Equals(this.PropertyName, other.PropertyName, StringComparison.Ordinal))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			// A null ingredient name hashes as an empty string.
			return base.GetHashCode() ^
				this.FamilyID ^
				this.GroupID ^
				(this.IngredientName ?? string.Empty).GetHashCode() ^
				this.RecipeID ^
				this.PropertyName.GetHashCode();
		}

		protected override IDictionary<string, object> GetSaveDictionaryExtension()
		{
			return new Dictionary<string, object>
			{
				["FamilyID"] = (long)this.FamilyID,
				["GroupID"] = (long)this.GroupID,
				["IngredientName"] = this.IngredientName,
				["RecipeID"] = (long)this.RecipeID,
				["PropertyName"] = this.PropertyName
			};
		}
	}
}
