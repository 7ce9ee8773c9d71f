using System;
using System.Runtime.CompilerServices;
using Bellero.Shared.Helpers;
using Domain.Core.PropertySystem;

namespace Bellero.Core.TabManagement
{
    /// <summary>A cell edit of a grid row: the property (by its object's name) and the value the user entered.</summary>
    public class GridViewItemValueChangeRequestedEventArgs : EventArgs
    {
        public GridViewItemValueChangeRequestedEventArgs(string propertyFullName, object value)
        {
            PropertyFullName = propertyFullName;
            Value = value;
        }

        public string PropertyFullName { get; }

        public object Value { get; }
    }

    /// <summary>
    /// A row of an editor's grid over one property object. Its cells read the object's properties; an edit does not write
    /// the object but asks the grid (<see cref="ValueChangeRequested"/>) to change it as an undoable patch, and the row
    /// shows the result when the grid hands it the changed object (<see cref="GridViewItem{T}.UpdateModel"/>).
    /// </summary>
    public abstract class GridViewItem : BindableBase
    {
        /// <summary>A row over an object that is no property object (a text of the language table): it holds its object itself.</summary>
        protected GridViewItem()
        {
        }

        protected GridViewItem(PropertyObject propertyObject)
        {
            PropertyObject = propertyObject ?? throw new ArgumentNullException(nameof(propertyObject));
        }

        /// <summary>Raised by an edit of a cell the row lets the user edit.</summary>
        public event EventHandler<GridViewItemValueChangeRequestedEventArgs> ValueChangeRequested;

        public PropertyObject PropertyObject { get; protected set; }

        public virtual Guid UniqueId => PropertyObject.UniqueId;

        public virtual string Name => PropertyObject.Name;

        /// <summary>The value of the column <paramref name="propertyFullName"/>; null for a column the row does not show.</summary>
        public object GetValue([CallerMemberName] string propertyFullName = null) =>
            CanShowProperty(propertyFullName) ? GetValueOverride(MapToObjectProperty(propertyFullName)) : null;

        /// <summary>The object this row shows.</summary>
        public virtual object GetItem() => PropertyObject;

        protected TValue GetValueOrDefault<TValue>(TValue defaultValue = default(TValue), [CallerMemberName] string propertyName = null) =>
            GetValue(propertyName) is TValue value ? value : defaultValue;

        /// <summary>Asks for the column <paramref name="propertyName"/> to take <paramref name="value"/>, when the row lets it be edited.</summary>
        protected void SetValue(object value, [CallerMemberName] string propertyName = null)
        {
            if (!CanEditProperty(propertyName))
            {
                return;
            }

            ValueChangeRequested?.Invoke(this, new GridViewItemValueChangeRequestedEventArgs(MapToObjectProperty(propertyName), value));
        }

        /// <summary>Reads the property with the dotted name from the object; null when the object has no such property.</summary>
        protected virtual object GetValueOverride(string propertyFullName)
        {
            object current = PropertyObject;
            foreach (var name in propertyFullName.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }

                current = ClrPropertyAccessor.CreateAccessor(current.GetType()).GetValue(current, name, false);
            }

            return current;
        }

        protected virtual bool CanEditProperty(string propertyName) => true;

        protected virtual bool CanShowProperty(string propertyName) => true;

        /// <summary>The object's property behind the column <paramref name="propertyFullName"/>.</summary>
        protected virtual string MapToObjectProperty(string propertyFullName) => propertyFullName;

        /// <summary>The column that shows the object's property <paramref name="propertyFullName"/>.</summary>
        protected virtual string MapToViewProperty(string propertyFullName) => propertyFullName;
        /// <summary>Shows <paramref name="item"/>, the changed state of the row's object, in every cell.</summary>
        public virtual void UpdateItem(object item)
        {
            PropertyObject = item as PropertyObject ?? throw new ArgumentException("Model not supported.", nameof(item));
            RaisePropertyChanged(string.Empty);
        }

        private Domain.Core.ValidationSystem.ValidationModelCollection _validationItems;

        /// <summary>The validation findings on the row's object, by property, which the grid marks.</summary>
        public Domain.Core.ValidationSystem.ValidationModelCollection ValidationItems
        {
            get => _validationItems;
            set => SetProperty(ref _validationItems, value);
        }

        /// <summary>The gravest level of the findings on <paramref name="propertyName"/> (on the whole object for null); Information when there are none.</summary>
        public virtual Domain.Core.ValidationSystem.ErrorLevel GetPropertyErrorLevel(string propertyName)
        {
            var levels = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(GetErrorsOverride(propertyName), e => e.ErrorLevel));
            return levels.Contains(Domain.Core.ValidationSystem.ErrorLevel.Fatal) || levels.Contains(Domain.Core.ValidationSystem.ErrorLevel.Error)
                ? Domain.Core.ValidationSystem.ErrorLevel.Error
                : levels.Contains(Domain.Core.ValidationSystem.ErrorLevel.Warning) || levels.Contains(Domain.Core.ValidationSystem.ErrorLevel.SecurityWarning)
                    ? Domain.Core.ValidationSystem.ErrorLevel.Warning
                    : Domain.Core.ValidationSystem.ErrorLevel.Information;
        }

        /// <summary>The findings on <paramref name="propertyName"/>; all of the object's for null.</summary>
        protected virtual System.Collections.Generic.IEnumerable<Domain.Core.ValidationSystem.ValidationModel> GetErrorsOverride(string propertyName)
        {
            if (ValidationItems == null)
            {
                return System.Linq.Enumerable.Empty<Domain.Core.ValidationSystem.ValidationModel>();
            }

            return propertyName == null
                ? System.Linq.Enumerable.SelectMany(ValidationItems.Values, v => v)
                : ValidationItems.TryGetValue(propertyName, out var models) ? models : System.Linq.Enumerable.Empty<Domain.Core.ValidationSystem.ValidationModel>();
        }
    }

    /// <summary>A grid row over a property object of type <typeparamref name="T"/>.</summary>
    public abstract class GridViewItem<T> : GridViewItem where T : PropertyObject
    {
        protected GridViewItem(T model)
            : base(model)
        {
            Model = model;
        }

        public T Model { get; private set; }

        /// <summary>Shows <paramref name="model"/>, the changed state of the object, in every cell.</summary>
        public void UpdateModel(T model)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            PropertyObject = model;
            UpdateModelOverride(model);
            RaisePropertyChanged(string.Empty);
        }

        protected virtual void UpdateModelOverride(T model)
        {
        }
    }

    /// <summary>A grid row that can hold rows below it (the members of a structure, the elements of an array).</summary>
    public abstract class HierarchicalGridViewItem<T> : GridViewItem<T>, IHierarchicalRow where T : PropertyObject
    {
        protected HierarchicalGridViewItem(T model)
            : base(model)
        {
        }

        /// <summary>The object of the row above; null for a top row.</summary>
        public virtual Guid? ParentId => null;

        public virtual bool HasItems => false;
    }

    /// <summary>A grid row that may stand below another row.</summary>
    public interface IHierarchicalRow
    {
        Guid? ParentId { get; }

        bool HasItems { get; }
    }
}
