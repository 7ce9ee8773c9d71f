/*
 * Keeps editor favorite flags in step with per-type favorite lists stored in a
 * FavoritePropertySetting read from application settings. SetInitialFavorites reads the stored
 * names for each distinct TypeKey of the selected objects, keeps only the names common to all of
 * them, and flags the matching editor items. SetFavorite opens an edit scope on the setting and,
 * for each TypeKey, flags the item and adds or removes stored names. Items under a list are
 * treated as one entry across all list indexes and stored once under the start-index path. A
 * struct collapses into one stored name when every child is a favorite and expands back to its
 * favorite children otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.ApplicationServices;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.PropertyInspector.Helpers
{
    /// <summary>
    /// Favorite helper.
    /// </summary>
    public class FavoriteHelper
    {
        /// <summary>
        /// Cap on stored favorites per TypeKey: once a type holds this many names, further
        /// additions for that type are skipped without error, while removals still go through.
        /// </summary>
        private const int MaxLimit = 20;

        /// <summary>
        /// Source of the FavoritePropertySetting, which GetSetting reads again on every call.
        /// </summary>
        private readonly IAppSettings _appSettings;

        public FavoriteHelper(IAppSettings appSettings)
        {
            _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        }

        /// <summary>
        /// Sets the initial favorites.
        /// </summary>
        /// <param name="propertyObjects">The property container.</param>
        /// <param name="propertyEditors">The properties.</param>
        /// <exception cref="System.ArgumentNullException">
        /// propertyObjects
        /// or
        /// propertyEditors
        /// </exception>
        public void SetInitialFavorites(IList<PropertyObject> propertyObjects, FlatPropertyEditorItemCollection propertyEditors)
        {
            if (propertyObjects == null)
            {
                throw new ArgumentNullException(nameof(propertyObjects));
            }

            if (propertyEditors == null)
            {
                throw new ArgumentNullException(nameof(propertyEditors));
            }

            // Aggregate without a seed throws InvalidOperationException on an empty sequence, so
            // at least one object is required. With two types whose lists are {A,B} and {B,C},
            // only B is flagged.
            var favorites = GetFavorites(propertyObjects);
            foreach (var favorite in favorites)
            {
                SetInitialFavorite(favorite, propertyEditors);
            }
        }

        /// <summary>
        /// Names with no editor are ignored. Under a list with more than one child, the same path
        /// at every index of the nearest list is flagged, and struct entries pass the flag down to
        /// their descendants; otherwise only this item is flagged, plus its descendants if it is a
        /// struct.
        /// </summary>
        private static void SetInitialFavorite(string favoriteProperty, FlatPropertyEditorItemCollection propertyEditors)
        {
            if (!propertyEditors.TryGetValue(favoriteProperty, out var favoritePropertyItem))
            {
                return;
            }

            favoritePropertyItem.IsFavorite = true;

            if (TryGetListParentChildrenCount(favoritePropertyItem, out var totalChildren, out var _) && totalChildren > 1)
            {
                foreach (var propertyItem in EnumerateAllChildren(favoritePropertyItem.FullName, totalChildren, propertyEditors))
                {
                    propertyItem.IsFavorite = true;
                    if (propertyItem is StructPropertyEditorItem structPropertyItem)
                    {
                        UpdateFavoriteForStructPropertyItem(structPropertyItem);
                    }
                }

                return;
            }

            if (favoritePropertyItem is StructPropertyEditorItem parentPropertyItem)
            {
                UpdateFavoriteForStructPropertyItem(parentPropertyItem);
            }
        }

        private IEnumerable<string> GetFavorites(IEnumerable<PropertyObject> propertyObjects)
        {
            var setting = GetSetting();
            return GetTypeKeys(propertyObjects).Select<TypeKey, IEnumerable<string>>(t => setting.GetFavorites(t)).Aggregate((a, b) => a.Intersect(b));
        }

        private static IEnumerable<TypeKey> GetTypeKeys(IEnumerable<PropertyObject> propertyObjects)
        {
            return propertyObjects.Select(o => TypeKey.Create(o.Type, o.SubType)).Distinct();
        }

        /// <summary>
        /// Walks up from the item's parent to the nearest ListPropertyEditorItem. Its child count
        /// bounds the index sweep, and the item's path rewritten to that list's start index names
        /// the single stored entry. Returns false, with 0 and null, when there is no list ancestor.
        /// </summary>
        private static bool TryGetListParentChildrenCount(PropertyEditorItem child, out int childCount, out string defaultPropertyFullName)
        {
            var parent = child.Parent;
            while (parent != null)
            {
                if (parent is ListPropertyEditorItem listItem)
                {
                    childCount = listItem.Children.Count;
                    defaultPropertyFullName = GetStartIndexListPropertyFullName(child.FullName, listItem.Context.GetPrimaryPropertyDefinition().ListStartIndex);
                    return true;
                }

                parent = parent.Parent;
            }

            childCount = 0;
            defaultPropertyFullName = null;
            return false;
        }

        /// <summary>
        /// Every integer segment, outer ones included, is replaced by the start index, so segments
        /// Points, 2, X with start index 0 become Points, 0, X. Negative numbers also parse as
        /// integers and are replaced.
        /// </summary>
        private static string GetStartIndexListPropertyFullName(string propertyFullName, int listStartIndex)
        {
            var startIndex = PrimitiveValueConverter.ConvertToString(listStartIndex);
            var pathArray = propertyFullName.SplitPropertyNames();
            for (var i = 0; i < pathArray.Length; i++)
            {
                if (PrimitiveValueConverter.TryConvert<int>(pathArray[i], out _))
                {
                    pathArray[i] = startIndex;
                }
            }

            return PropertyExtensions.JoinPropertyNames(pathArray);
        }

        private FavoritePropertySetting GetSetting()
        {
            return _appSettings.GetValue<FavoritePropertySetting>(FavoritePropertySetting.Key);
        }

        /// <summary>
        /// Varies only the nearest list's index and keeps outer indexes as they are. A path without
        /// such an index yields just the item itself, if it exists.
        /// </summary>
        private static IEnumerable<PropertyEditorItem> EnumerateAllChildren(string fullName, int totalCount, FlatPropertyEditorItemCollection propertyEditors)
        {
            var parts = fullName.SplitPropertyNames();
            // Only the last non-negative numeric segment (the nearest list's index) is varied; any
            // outer indexes are kept as they are.
            var indexerIndex = Array.FindLastIndex(parts, i => PrimitiveValueConverter.TryConvert<int>(i, out var value) && value >= 0);
            if (indexerIndex < 0)
            {
                if (propertyEditors.TryGetValue(fullName, out var item))
                {
                    yield return item;
                }

                yield break;
            }

            // The bound is inclusive, so with 3 children the indexes 0, 1, 2 and 3 are probed, and
            // names with no editor are skipped.
            for (var idx = 0; idx <= totalCount; idx++)
            {
                parts[indexerIndex] = PrimitiveValueConverter.ConvertToString(idx);
                var propertyFullName = PropertyExtensions.CombinePropertyNames(parts);
                if (propertyEditors.TryGetValue(propertyFullName, out var propertyItem))
                {
                    yield return propertyItem;
                }
            }
        }

        /// <summary>
        /// Pushes the item's own flag down to its whole subtree. A null item, as from a failed
        /// as-cast, or one without children does nothing, because the null-conditional comparison
        /// is false.
        /// </summary>
        private static void UpdateFavoriteForStructPropertyItem(PropertyEditorItemWithChildren propertyItem)
        {
            if (propertyItem?.Children.Count > 0)
            {
                SetFavoriteRecursive(propertyItem.Children, propertyItem.IsFavorite);
            }
        }

        /// <summary>
        /// Recurses through every item that has children, so the whole subtree ends with the same
        /// value.
        /// </summary>
        private static void SetFavoriteRecursive(IEnumerable<PropertyEditorItem> propertyItems, bool isFavorite)
        {
            propertyItems.ForEach(propertyItem =>
            {
                propertyItem.IsFavorite = isFavorite;
                if (propertyItem is PropertyEditorItemWithChildren itemWithChildren)
                {
                    SetFavoriteRecursive(itemWithChildren.Children, isFavorite);
                }
            });
        }

        /// <summary>
        /// Applies one user toggle to each distinct TypeKey among the selected objects. All setting
        /// changes happen inside the scope from BeginEdit, which is disposed after the loop or when
        /// an exception leaves it.
        /// </summary>
        public void SetFavorite(IList<PropertyObject> propertyObjects, PropertyEditorItem propertyItem, FlatPropertyEditorItemCollection propertyEditors, bool isFavorite)
        {
            if (propertyObjects == null)
            {
                throw new ArgumentNullException(nameof(propertyObjects));
            }

            if (propertyItem == null)
            {
                throw new ArgumentNullException(nameof(propertyItem));
            }

            if (propertyEditors == null)
            {
                throw new ArgumentNullException(nameof(propertyEditors));
            }

            var setting = GetSetting();
            using (setting.BeginEdit())
            {
                foreach (var typeKey in GetTypeKeys(propertyObjects))
                {
                    SetFavoriteForType(typeKey, setting, propertyItem, propertyEditors, isFavorite);
                }
            }
        }

        private static void SetFavoriteForType(TypeKey typeKey, FavoritePropertySetting setting, PropertyEditorItem propertyItem, FlatPropertyEditorItemCollection propertyEditors, bool isFavorite)
        {
            var favorites = setting.GetFavorites(typeKey);
            // When adding to a type that already holds MaxLimit names, that type is left
            // untouched, editor flags included, while the other types are still processed.
            if (isFavorite && favorites.Count >= MaxLimit)
            {
                return;
            }

            // Every same-path item across the list indexes is flagged, but only the one whose name
            // equals the start-index path is added to or removed from the stored list. For
            // example, toggling Points, 2, X in a three-child list flags X at each index and
            // stores only the matching start-index name.
            if (TryGetListParentChildrenCount(propertyItem, out var totalChildren, out var defaultPropertyFullName) && totalChildren > 1)
            {
                foreach (var childPropertyItem in EnumerateAllChildren(propertyItem.FullName, totalChildren, propertyEditors))
                {
                    childPropertyItem.IsFavorite = isFavorite;
                    var canAddOrRemove = childPropertyItem.FullName.Equals(defaultPropertyFullName, StringComparison.Ordinal);
                    SetFavorite(typeKey, childPropertyItem, isFavorite, canAddOrRemove, setting);
                }

                return;
            }

            SetFavorite(typeKey, propertyItem, isFavorite, true, setting);
        }

        /// <summary>
        /// The stored list changes only when allowed. Adding a struct also strips its descendants'
        /// names, since the struct name stands for them, while removing touches only this name. A
        /// struct's descendants then take its flag, and when the parent is a struct, the ancestors
        /// up to the nearest list are re-evaluated.
        /// </summary>
        private static void SetFavorite(TypeKey typeKey, PropertyEditorItem propertyItem, bool isFavorite, bool canAddOrRemoveInFavoriteList, FavoritePropertySetting setting)
        {
            propertyItem.IsFavorite = isFavorite;
            if (canAddOrRemoveInFavoriteList)
            {
                if (isFavorite)
                {
                    setting.AddFavorite(typeKey, propertyItem.FullName);
                    if (propertyItem is StructPropertyEditorItem)
                    {
                        RemoveChildrenFromFavoriteList(typeKey, setting, propertyItem);
                    }
                }
                else
                {
                    setting.RemoveFavorite(typeKey, propertyItem.FullName);
                }
            }

            UpdateFavoriteForStructPropertyItem(propertyItem as StructPropertyEditorItem);

            if (propertyItem.Parent is StructPropertyEditorItem)
            {
                ManageFavoriteForParentStructPropertyRecursive(typeKey, setting, propertyItem.Parent, canAddOrRemoveInFavoriteList);
            }
        }

        /// <summary>
        /// Re-adds only direct children whose flag is set; deeper favorites are not added here.
        /// </summary>
        private static void AddChildToTheFavoriteList(TypeKey typeKey, FavoritePropertySetting setting, PropertyEditorItem parent)
        {
            if (!(parent is PropertyEditorItemWithChildren structPropertyItem))
            {
                return;
            }

            structPropertyItem.Children.Where(x => x.IsFavorite).ForEach(childItem => setting.AddFavorite(typeKey, childItem.FullName));
        }

        private static void ManageFavoriteForParentStructPropertyRecursive(TypeKey typeKey, FavoritePropertySetting setting, PropertyEditorItem parent, bool canAddOrRemoveInFavoriteList)
        {
            // Stops at a list item or the root, so list elements are never collapsed into the
            // list; every ancestor in between is re-evaluated, not only structs.
            while (parent != null && !(parent is ListPropertyEditorItem))
            {
                ManageFavoriteForParentStructProperty(typeKey, setting, parent, canAddOrRemoveInFavoriteList);
                parent = parent.Parent;
            }
        }

        /// <summary>
        /// Recomputes the parent's flag from its children, then, if allowed, keeps the stored list
        /// minimal. Example: in struct Size, Width is already a favorite; favoriting Height stores
        /// Size and removes Width and Height. Unfavoriting Height then removes Size and re-adds
        /// Width.
        /// </summary>
        private static void ManageFavoriteForParentStructProperty(TypeKey typeKey, FavoritePropertySetting setting, PropertyEditorItem parent, bool canAddOrRemoveInFavoriteList)
        {
            parent.IsFavorite = AreAllChildrenFavorite(parent);
            if (!canAddOrRemoveInFavoriteList)
            {
                return;
            }

            if (parent.IsFavorite)
            {
                setting.AddFavorite(typeKey, parent.FullName);
                RemoveChildrenFromFavoriteList(typeKey, setting, parent);
            }
            else
            {
                setting.RemoveFavorite(typeKey, parent.FullName);
                AddChildToTheFavoriteList(typeKey, setting, parent);
            }
        }

        private static void RemoveChildrenFromFavoriteList(TypeKey typeKey, FavoritePropertySetting setting, PropertyEditorItem parent)
        {
            // Removes the names of direct children and recurses only into StructPropertyEditorItem
            // children.
            if (parent is PropertyEditorItemWithChildren structPropertyItem)
            {
                structPropertyItem.Children.ForEach(childPropertyItem =>
                {
                    setting.RemoveFavorite(typeKey, childPropertyItem.FullName);
                    if (childPropertyItem is StructPropertyEditorItem)
                    {
                        RemoveChildrenFromFavoriteList(typeKey, setting, childPropertyItem);
                    }
                });
            }
        }

        /// <summary>
        /// A non-container counts as not all favorite, and a container with no children keeps its
        /// current flag.
        /// </summary>
        private static bool AreAllChildrenFavorite(PropertyEditorItem parent)
        {
            if (!(parent is PropertyEditorItemWithChildren structPropertyItem))
            {
                return false;
            }

            if (structPropertyItem.Children.Count == 0)
            {
                return parent.IsFavorite;
            }

            var totalFavoriteChildren = structPropertyItem.Children.Count(x => x.IsFavorite);
            return totalFavoriteChildren == structPropertyItem.Children.Count;
        }
    }
}
