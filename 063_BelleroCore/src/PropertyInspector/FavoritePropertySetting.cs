using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.Core.Common;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// The properties the user marked as favourites in the property inspector, per kind of object, kept in the user
    /// settings under <see cref="Key"/>. A change is told (PropertyChanged) once per edit, so the settings store it.
    /// </summary>
    public class FavoritePropertySetting : INotifyPropertyChanged
    {
        public static readonly string Key = "FavoriteProperties";

        private int _editDepth;
        private bool _changedInEdit;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The favourites of each kind of object (stored form).</summary>
        public List<FavoritePropertyTypeEntry> Types { get; set; } = new List<FavoritePropertyTypeEntry>();

        /// <summary>The full names of the favourite properties of the kind of object; empty when it has none.</summary>
        public ICollection<string> GetFavorites(TypeKey typeKey)
        {
            return (ICollection<string>)Find(typeKey)?.Properties ?? Array.Empty<string>();
        }

        public void AddFavorite(TypeKey typeKey, string propertyFullName)
        {
            var entry = Find(typeKey);
            if (entry == null)
            {
                entry = new FavoritePropertyTypeEntry { Type = typeKey.ToTypeString() };
                Types.Add(entry);
            }

            if (!entry.Properties.Contains(propertyFullName))
            {
                entry.Properties.Add(propertyFullName);
                OnChanged();
            }
        }

        public void RemoveFavorite(TypeKey typeKey, string propertyFullName)
        {
            var entry = Find(typeKey);
            if (entry != null && entry.Properties.Remove(propertyFullName))
            {
                if (entry.Properties.Count == 0)
                {
                    Types.Remove(entry);
                }

                OnChanged();
            }
        }

        /// <summary>Starts an edit of several favourites: the change is told once, when the returned scope is disposed.</summary>
        public IDisposable BeginEdit()
        {
            _editDepth++;
            return new EditScope(this);
        }

        private FavoritePropertyTypeEntry Find(TypeKey typeKey)
        {
            var type = (typeKey ?? throw new ArgumentNullException(nameof(typeKey))).ToTypeString();
            return Types.FirstOrDefault(t => string.Equals(t.Type, type, StringComparison.Ordinal));
        }

        private void OnChanged()
        {
            if (_editDepth > 0)
            {
                _changedInEdit = true;
                return;
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Types)));
        }

        private void EndEdit()
        {
            if (--_editDepth > 0 || !_changedInEdit)
            {
                return;
            }

            _changedInEdit = false;
            OnChanged();
        }

        private sealed class EditScope : IDisposable
        {
            private FavoritePropertySetting _owner;

            public EditScope(FavoritePropertySetting owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                _owner?.EndEdit();
                _owner = null;
            }
        }
    }

    /// <summary>The favourite properties of one kind of object (<see cref="TypeKey.ToTypeString"/>).</summary>
    public class FavoritePropertyTypeEntry
    {
        public string Type { get; set; }

        public List<string> Properties { get; set; } = new List<string>();
    }
}
