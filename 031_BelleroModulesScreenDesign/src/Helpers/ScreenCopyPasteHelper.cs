/*
 * Checks whether copied screen-design objects can be pasted under the selected explorer item.
 * ValidateAndUpdateExpectedIDs runs first: it shifts each object's id into the paste range,
 * rewrites the ids in place, and builds the map of expected ids to object types.
 * ValidateAndUpdateOverwriteInfo takes that map and asks the service which ids already exist under
 * the selected item's navigation root. An object of a clashing type is a conflict. Otherwise each
 * existing object must sit in the same folder layout under the selected item, and the result says
 * whether the paste overwrites anything. The private helpers compare explorer folders with
 * folder-info trees, recursing through child folders.
 */
namespace Bellero.Modules.ScreenDesign.Helpers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Bellero.Core.ExplorerManagement;
	using Bellero.Modules.ScreenDesign.Interfaces;
	using Bellero.Modules.ScreenDesign.ViewModels;
	using Bellero.Modules.ScreenDesign.Views;

	using Domain.Core;
	using Domain.Core.Common;
	using Domain.Core.ScreenDesign;

	internal static class ScreenCopyPasteHelper
	{
#region Fields

		/// <summary>
		/// Screen and Content ids may replace each other; for example, an existing Screen under an
		/// expected id accepts a pasted Content.
		/// </summary>
		private static readonly HashSet<ObjectType> CrossPasteSupportedObjectType = new HashSet<ObjectType>
		{
			ObjectType.Screen,
			ObjectType.Content,
		};
#endregion

#region Methods

		/// <summary>
		/// Searches the whole subtree of the folder, not only its direct children.
		/// </summary>
		private static bool IsAnyScreenOfFolderPresent(ScreenFolderInfo folderInfo, IEnumerable<int> existingIds)
		{
			return ScreenObjectInfoLoader.EnumerateAllChildren(folderInfo).OfType<ScreenObjectInfoBase>().Any(child => existingIds.Contains(child.Id));
		}

		/// <summary>
		/// The pasted folder must be either the selected folder itself or a direct child folder of
		/// it. A non-folder selection uses the folder that ScreenHelper resolves for it. If no
		/// match is found, the layout differs.
		/// </summary>
		private static bool IsSameHierarchyForFolder(IScreenDesignExplorerItem selectedItem, ScreenFolderInfo folderInfo, ICollection<int> existingIds)
		{
			FolderExplorerItem currentFolder;
			if (selectedItem is FolderExplorerItem selectedFolderExplorerItem)
			{
				if (folderInfo.Id == selectedFolderExplorerItem.FolderId)
				{
					currentFolder = selectedFolderExplorerItem;
				}
				else
				{
					currentFolder = selectedFolderExplorerItem.Children.OfType<FolderExplorerItem>().FirstOrDefault(x => x.FolderId == folderInfo.Id);
					if (currentFolder == null)
					{
						return false;
					}
				}
			}
			else
			{
				currentFolder = ScreenHelper.GetSelectedFolder(selectedItem)?.Children.OfType<FolderExplorerItem>().FirstOrDefault(x => x.FolderId == folderInfo.Id);
				if (currentFolder == null)
				{
					return false;
				}
			}

			return CheckIsSameHierarchyForFolder(currentFolder, folderInfo, existingIds);
		}

		private static bool CheckIsSameHierarchyForFolder(FolderExplorerItem currentFolder, ScreenFolderInfo folderInfo, ICollection<int> existingIds)
		{
			foreach (var child in folderInfo.Children)
			{
				var folderChild = child as ScreenFolderInfo;
				var objectType = child.ObjectType;
				if (folderChild != null)
				{
					if (CheckIsSameHierarchyForChildFolder(currentFolder, existingIds, folderChild))
					{
						continue;
					}

					return false;
				}

				// Menus and objects with no existing id are never checked against the tree.
				if (!existingIds.Contains(child.Id) || objectType == ObjectType.Menu)
				{
					continue;
				}

				// An existing screen must sit directly in the matching explorer folder, found by
				// PanelId.
				if (!currentFolder.Children.OfType<ScreenExplorerItem>().Any(x => x.PanelId == child.Id))
				{
					return false;
				}
			}

			return true;
		}

		private static bool CheckIsSameHierarchyForChildFolder(IScreenDesignExplorerItem parentFolder, ICollection<int> existingIds, ScreenFolderInfo childFolderInfo)
		{
			var childFolder = parentFolder.Children.OfType<FolderExplorerItem>().FirstOrDefault(x => x.FolderId == childFolderInfo.Id);
			if (childFolder != null)
			{
				return CheckIsSameHierarchyForFolder(childFolder, childFolderInfo, existingIds);
			}

			// If the folder is missing from the tree, the layout still matches only when neither
			// the folder nor any screen below it already exists.
			return !existingIds.Contains(childFolderInfo.Id) && !IsAnyScreenOfFolderPresent(childFolderInfo, existingIds);
		}

		internal static (bool validate, bool overWrite, string errorMessage) ValidateAndUpdateOverwriteInfo(IScreenDesignService service, ICollection<UniqueObjectInfoBase> objectsInfo, IDictionary<int, ObjectType> expectedIdsWithObjectType, IScreenDesignExplorerItem selectedItem)
		{
			var (isAnyNotReadyToPaste, conflict, itemWithSameType) = GetExistingItemsWithIdAndValidate(service, expectedIdsWithObjectType, selectedItem);
			if (conflict)
			{
				return (false, true, "INFO_PANEL_PASTE_CONFLICT");
			}

			if (isAnyNotReadyToPaste)
			{
				return CheckForSameHierarchy(objectsInfo, selectedItem, itemWithSameType);
			}

			return (true, false, null);
		}

		private static (bool validate, bool overWrite, string errorMessage) CheckForSameHierarchy(ICollection<UniqueObjectInfoBase> objectsInfo, IScreenDesignExplorerItem selectedItem, IDictionary<int, UniqueObjectInfoBase> itemWithSameType)
		{
			var isAlreadyPresent = false;
			// Only top-level objects are checked here; nested ones are covered by the recursion of
			// their parent folder.
			foreach (var objectInfo in objectsInfo.Where(x => x.GetParentFolder() == null))
			{
				switch (objectInfo)
				{
					case ScreenInfo screenInfo:
						{
							// A ScreenInfo whose ObjectType is not Screen is skipped.
							if (screenInfo.ObjectType != ObjectType.Screen || !itemWithSameType.ContainsKey(screenInfo.Id))
							{
								continue;
							}

							if (!IsSameHierarchyForScreenOrContent(screenInfo.Id, selectedItem))
							{
								return (false, false, "INFO_PANEL_PASTE_NO_SAME_HIERARCHY");
							}

							isAlreadyPresent = true;
							continue;
						}

					case ContentInfo contentInfo:
						{
							if (!itemWithSameType.TryGetValue(contentInfo.Id, out _))
							{
								continue;
							}

							if (!IsSameHierarchyForScreenOrContent(contentInfo.Id, selectedItem))
							{
								return (false, false, "INFO_PANEL_PASTE_NO_SAME_HIERARCHY");
							}

							isAlreadyPresent = true;
							continue;
						}

					case ScreenFolderInfo sfi:
						{
							// validate false rejects the paste; overWrite true means part of the
							// folder already exists.
							var (validate, overWrite) = CheckForFolderOverwriteInfo(selectedItem, sfi, itemWithSameType);
							if (!validate)
							{
								return (false, overWrite, "INFO_PANEL_PASTE_NO_SAME_HIERARCHY");
							}

							if (!overWrite)
							{
								continue;
							}

							isAlreadyPresent = true;
							continue;
						}

					case ContentFolderInfo conFolderInfo:
						{
							var (validate, overWrite) = CheckForContentOverwriteInfo(selectedItem, conFolderInfo, itemWithSameType);
							if (!validate)
							{
								return (false, overWrite, "INFO_PANEL_PASTE_NO_SAME_HIERARCHY");
							}

							if (overWrite)
							{
								isAlreadyPresent = true;
							}

							continue;
						}
				}
			}

			return (true, isAlreadyPresent, null);
		}

		private static (bool validate, bool overWrite) CheckForFolderOverwriteInfo(IScreenDesignExplorerItem selectedItem, ScreenFolderInfo folderInfo, IDictionary<int, UniqueObjectInfoBase> itemWithSameType)
		{
			// If the folder itself exists, its whole subtree must match. If it does not exist but
			// a screen inside it does, the layout is rejected.
			if (itemWithSameType.ContainsKey(folderInfo.Id))
			{
				if (!IsSameHierarchyForFolder(selectedItem, folderInfo, itemWithSameType.Keys))
				{
					return (false, true);
				}

				return (true, true);
			}

			if (IsAnyScreenOfFolderPresent(folderInfo, itemWithSameType.Keys))
			{
				return (false, true);
			}

			return (true, false);
		}

		private static bool IsSameHierarchyForScreenOrContent(int id, IScreenDesignExplorerItem selectedItem)
		{
			var currentFolder = ScreenHelper.GetSelectedFolder(selectedItem);
			// A match requires a screen or content with this PanelId directly in the selected
			// folder.
			return currentFolder != null && currentFolder.Children.Any(x => (x is ScreenExplorerItem se && se.PanelId == id) || (x is ContentExplorerItem ce && ce.PanelId == id));
		}

		private static (bool validate, bool overWrite) CheckForContentOverwriteInfo(IScreenDesignExplorerItem selectedItem, ContentFolderInfo contentFolderInfo, IDictionary<int, UniqueObjectInfoBase> itemWithSameType)
		{
			var currentFolder = ScreenHelper.GetSelectedFolder(selectedItem);
			var overWrite = false;
			foreach (var contentInfo in contentFolderInfo.Children)
			{
				if (!itemWithSameType.ContainsKey(contentInfo.Id))
				{
					continue;
				}

				overWrite = true;
				// As in IsSameHierarchyForScreenOrContent, a missing current folder does not match
				// the layout.
				if (currentFolder == null)
				{
					return (false, true);
				}

				// The same content found loose in the folder is rejected. Inside a content folder
				// it is accepted only if that folder has the same name as the pasted one.
				foreach (var child in currentFolder.Children)
				{
					switch (child)
					{
						case ContentExplorerItem item:
							{
								if (item.PanelId != contentInfo.Id)
								{
									continue;
								}

								return (false, true);
							}

						case ContentFolderExplorerItem folder:
							{
								if (!folder.Children.OfType<ContentExplorerItem>().Any(x => x.PanelId == contentInfo.Id) || folder.Name == contentFolderInfo.Name)
								{
									continue;
								}

								return (false, true);
							}
					}
				}
			}

			return (true, overWrite);
		}

		private static (bool isAnyNotReadyToPaste, bool conflict, IDictionary<int, UniqueObjectInfoBase> itemWithSameType) GetExistingItemsWithIdAndValidate(IScreenDesignService service, IDictionary<int, ObjectType> expectedIdsWithObjectType, IScreenDesignExplorerItem selectedItem)
		{
			var isAnyNotReadyPaste = false;
			Dictionary<int, UniqueObjectInfoBase> itemWithSameType = new Dictionary<int, UniqueObjectInfoBase>(expectedIdsWithObjectType.Count);
			// Any existing object makes isAnyNotReadyToPaste true, even if its type later turns
			// out to conflict.
			var existingNavigationObjects = service.GetNavigationObjectByIds(expectedIdsWithObjectType.Keys, selectedItem.NavigationRootFolderType);
			if (existingNavigationObjects.Any())
			{
				isAnyNotReadyPaste = true;
			}

			foreach (var keyValuePair in expectedIdsWithObjectType)
			{
				if (!existingNavigationObjects.TryGetValue(keyValuePair.Key, out var existingObject))
				{
					continue;
				}

				if (existingObject.ObjectType == keyValuePair.Value || (CrossPasteSupportedObjectType.Contains(existingObject.ObjectType) && CrossPasteSupportedObjectType.Contains(keyValuePair.Value)))
				{
					itemWithSameType.Add(keyValuePair.Key, existingObject);
				}
				else
				{
					// The first type clash stops the loop, so the returned dictionary holds only
					// the ids checked before it.
					return (true, true, itemWithSameType);
				}
			}

			return (isAnyNotReadyPaste, false, itemWithSameType);
		}

		internal static (bool validate, IDictionary<int, ObjectType> expectedPanel) ValidateAndUpdateExpectedIDs(ICollection<UniqueObjectInfoBase> objectsInfo, int startPasteId, int minId)
		{
			var expectedIdsWithObjType = new Dictionary<int, ObjectType>(objectsInfo.Count);
			foreach (var objectInfo in objectsInfo)
			{
				// Objects without the interface and objects with id 0 keep their ids and stay out
				// of the map.
				if (!(objectInfo is IIdSupportedObjectInfo idSupportedObjectInfo) || idSupportedObjectInfo.Id == 0)
				{
					continue;
				}

				var expectedId = GetExpectedId(startPasteId, idSupportedObjectInfo.Id, minId);
				// Any expected id above 19999 fails the whole paste. Ids already rewritten for
				// earlier objects stay rewritten.
				if (expectedId > 19999)
				{
					return (false, expectedIdsWithObjType);
				}

				// Dictionary.Add throws if two objects map to the same expected id.
				expectedIdsWithObjType.Add(expectedId, objectInfo.ObjectType);
				// The initial screen id is shifted by the same offset, so it follows the pasted
				// screens; a value of 0 or less is left unchanged.
				if (idSupportedObjectInfo is ScreenFolderInfo screenFolderInfo && screenFolderInfo.InitialScreenId > 0)
				{
					screenFolderInfo.InitialScreenId = GetExpectedId(startPasteId, screenFolderInfo.InitialScreenId, minId);
				}

				idSupportedObjectInfo.Id = expectedId;
			}

			return (true, expectedIdsWithObjType);
		}

		private static int GetExpectedId(int startPasteId, int panelId, int minId)
		{
			// For example, panelId 105, startPasteId 2000 and minId 100 give 2005, so the lowest
			// copied id lands on startPasteId.
			return (panelId + startPasteId) - minId;
		}
#endregion
	}
}
