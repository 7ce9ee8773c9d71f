/*
 * Represents one node in a recipe tree, where the item type (directory, family, group or control)
 * picks the node's label text and icon. The constructor sets each given child's parent to this
 * node. For family and group nodes, the Model and GroupModel setters subscribe to the model's
 * change events, so a renamed model updates this node's Name and raises a label refresh. Dispose
 * unsubscribes from both models, disposes any disposable children and empties the child
 * collection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces.Recipes;
using Bellero.Logging;
using Bellero.Modules.Recipe.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Recipe.ViewModels
{
	public class RecipeUniverseItem : BindableBase, IRecipeUniverseItem, IUniverseItem, IDisposable
	{
		private IRecipeGroup groupModel;

		private bool isSearchMatch;

		private bool isSelected;

		private IRecipeFamily model;

		private ObservableCollection<IUniverseItem> moduleItem;

		private string name;

		private IUniverseItem universeParent;


        /// <summary>
        /// Only children in the collection at construction time get their parent set; items added
        /// later are not re-parented here. isSearchMatch starts true, so a new node counts as a
        /// match until a search sets it otherwise.
        /// </summary>
        public RecipeUniverseItem(string name, ObservableCollection<IUniverseItem> moduleItem = null, RecipeUniverseItems type = RecipeUniverseItems.Directory)
		{
			ItemType = type;
			this.name = name;
			this.moduleItem = moduleItem;
			if (moduleItem != null)
			{
				foreach (IUniverseItem i in moduleItem)
				{
					i.UniverseParent = this;
				}
			}
			isSearchMatch = true;
		}

		public ObservableCollection<IUniverseItem> Children
		{
			get
			{
				return moduleItem;
			}
			set
			{
				moduleItem = value;
				// Only DisplayLabel is notified here; no change notification is raised for
				// Children itself.
				OnPropertyChanged("DisplayLabel");
			}
		}

		public string DisplayLabel
		{
			get
			{
				// A family label is "ID : Name (n)", where n is the number of groups; for example,
				// ID 3, name Bread and 2 groups give "3 : Bread (2)". If Groups is null, the count
				// is empty: "3 : Bread ()".
				if (ItemType == RecipeUniverseItems.Family)
				{
					IRecipeFamily recipeFamily = Model;
					return string.Concat(new object[]
					{
						recipeFamily.ID,
						" : ",
						recipeFamily.Name,
						" (",
						model.Groups?.Count(),
						")"
					});
				}
				// A group label uses the same pattern, counting the group's ingredients instead.
				if (ItemType == RecipeUniverseItems.Group)
				{
					IRecipeGroup recipeGroup = GroupModel;
					return string.Concat(new object[]
					{
						recipeGroup.ID,
						" : ",
						recipeGroup.Name,
						" (",
						GroupModel.Ingredients?.Count(),
						")"
					});
				}
				if (ItemType == RecipeUniverseItems.Control)
				{
					// Falls back to the node's own name when the localized lookup returns null.
					return LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + "TXT_RECIPE_CONTROL", null, null) ?? name;
				}
				return name;
			}
			// Assignments are ignored because the label is always derived from the type, the model
			// and the name.
			set
			{
			}
		}

        public IRecipeGroup GroupModel
		{
			get
			{
				return groupModel;
			}
			// Unsubscribing from the old group before subscribing to the new one stops a replaced
			// model from still changing this node's Name.
			set
			{
				IRecipeGroup recipeGroup = groupModel;
				if (recipeGroup != null)
				{
					recipeGroup.PropertyChanged -= OnModelPropertyChanged;
				}
				groupModel = value;
				recipeGroup = groupModel;
				if (recipeGroup != null)
				{
					recipeGroup.PropertyChanged += OnModelPropertyChanged;
				}
			}
		}

		public bool IsSearchMatch
		{
			get
			{
				return isSearchMatch;
			}
			set
			{
				isSearchMatch = value;
				OnPropertyChanged("IsSearchMatch");
			}
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
				base.OnPropertyChanged(() => IsSelected);
			}
		}

		public string ItemImageSource
		{
			get
			{
				if (ItemType == RecipeUniverseItems.Control)
				{
					return PackUri.RecipeControlIcon;
				}
				if (ItemType == RecipeUniverseItems.Family)
				{
					return PackUri.RecipeFamilyIcon;
				}
				if (ItemType == RecipeUniverseItems.Group)
				{
					return PackUri.RecipeGroupIcon;
				}
				return PackUri.GenericDirectoryIcon;
			}
		}

        public RecipeUniverseItems ItemType { get; }

        public IRecipeFamily Model
		{
			get
			{
				return model;
			}
			// Same swap as GroupModel, so only the current family's renames reach this node.
			set
			{
				IRecipeFamily recipeFamily = model;
				if (recipeFamily != null)
				{
					recipeFamily.PropertyChanged -= OnModelPropertyChanged;
				}
				model = value;
				recipeFamily = model;
				if (recipeFamily != null)
				{
					recipeFamily.PropertyChanged += OnModelPropertyChanged;
				}
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Only a real change raises the DisplayLabel notification.
				if (name != value)
				{
					name = value;
					OnPropertyChanged("DisplayLabel");
				}
			}
		}

		public IUniverseItem UniverseParent
		{
			get
			{
				return universeParent;
			}
			set
			{
				universeParent = value;
				base.OnPropertyChanged(() => UniverseParent);
			}
		}

		
		/// <summary>
		/// Only a Name change on the model that matches this node's type is copied; other property
		/// changes, such as ID or counts, need UpdateDisplayLabel.
		/// </summary>
		private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Name" && ItemType == RecipeUniverseItems.Family)
			{
				Name = Model.Name;
				return;
			}
			if (e.PropertyName == "Name" && ItemType == RecipeUniverseItems.Group)
			{
				Name = GroupModel.Name;
				return;
			}
		}

		private void Dispose(bool disposing)
		{
			// With disposing false, nothing is released.
			if (!disposing)
			{
				return;
			}
			if (model != null)
			{
				model.PropertyChanged -= OnModelPropertyChanged;
				model = default(IRecipeFamily);
			}
			if (groupModel != null)
			{
				groupModel.PropertyChanged -= OnModelPropertyChanged;
				groupModel = default(IRecipeGroup);
			}
			if (moduleItem != null)
			{
				// Children that are not IDisposable are skipped, then the collection is cleared so
				// this node holds no children.
				foreach (IUniverseItem i in moduleItem)
				{
					(i as IDisposable)?.Dispose();
				}
				moduleItem.Clear();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Lets callers refresh the label after ID or count changes that OnModelPropertyChanged
		/// does not forward.
		/// </summary>
		public void UpdateDisplayLabel()
		{
			OnPropertyChanged("DisplayLabel");
		}
	}
}
