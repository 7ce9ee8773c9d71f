/*
 * Keeps a name index in step with the list. Each insert, replace, remove and clear changes the
 * ordinal dictionary first and the base list second, so TryGetValue finds an editor by its
 * property's full name without scanning. Full names must be unique among the items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// The editors the property inspector shows, members after their parents in one flat list, found by the full name
    /// of their property.
    /// </summary>
    public class FlatPropertyEditorItemCollection : Collection<PropertyEditorItem>
    {
        private readonly Dictionary<string, PropertyEditorItem> _byFullName = new Dictionary<string, PropertyEditorItem>(StringComparer.Ordinal);

        public bool TryGetValue(string propertyFullName, out PropertyEditorItem editorItem)
        {
            // A null key would make Dictionary.TryGetValue throw, so a null name is simply
            // reported as not found.
            if (propertyFullName == null)
            {
                editorItem = null;
                return false;
            }

            return _byFullName.TryGetValue(propertyFullName, out editorItem);
        }

        protected override void InsertItem(int index, PropertyEditorItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Adding before the base insert means a duplicate full name throws from Dictionary.Add
            // while the list is still unchanged.
            _byFullName.Add(item.FullName, item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, PropertyEditorItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // The old item's name is removed first, so replacing an editor with a newer one of the
            // same full name does not count as a duplicate.
            _byFullName.Remove(this[index].FullName);
            _byFullName.Add(item.FullName, item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            _byFullName.Remove(this[index].FullName);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            _byFullName.Clear();
            base.ClearItems();
        }
    }
}
