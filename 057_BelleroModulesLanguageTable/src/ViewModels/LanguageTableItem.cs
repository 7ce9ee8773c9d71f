using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Bellero.Core;
using Domain.Core.LanguageManagement;
using Bellero.Core.Annotations;
using Bellero.Core.TabManagement;
using static System.FormattableString;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>
    /// Grid row wrapping a LanguageTable. Edits to Name and FontType are shown at once and saved
    /// through the application context; a rejected save restores the model value.
    /// </summary>
    public class LanguageTableItem : GridViewItem
    {
        private bool _isSelected;
        private int _fontType;
        private string _name;

        /// <summary>
        /// Initialize LanguageTable object.
        /// </summary>
        public LanguageTableItem(Domain.Core.LanguageManagement.LanguageTable table)
        {
            Model = table ?? throw new ArgumentNullException(nameof(table));
            _name = table.Name;
            _fontType = table.FontType;
            Order = table.Order;
        }

        /// <summary>
        /// Gets the wrapped LanguageTable object.
        /// </summary>
        public Domain.Core.LanguageManagement.LanguageTable Model { get; private set; }

        /// <summary>
        /// Gets or sets LanguageTable Name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Skips the save for an unchanged name before SetProperty, so no context write is
                // issued for a no-op edit.
                if (Name == value)
                {
                    return;
                }

                if (!SetProperty(ref _name, value))
                {
                    return;
                }

                // CallerMemberName passes "Name" as the property name, which SetValueAsync uses
                // both for the context write and to pick the field to roll back.
                SetValue(value);
            }
        }

        /// <summary>
        /// Gets LanguageTable UniqueId.
        /// </summary>
        public override Guid UniqueId => Model.UniqueId;

        /// <summary>
        /// Gets LanguageTable id.
        /// </summary>
        public long Id => Model.Id;

        /// <summary>
        /// Gets or sets LanguageTable font type.
        /// </summary>
        public int FontType
        {
            get => _fontType;
            set
            {
                if (!SetProperty(ref _fontType, value))
                {
                    return;
                }

                SetValue(value);
            }
        }

        /// <summary>
        /// Gets or sets whether its language table is current or not.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            // Only raises a change notification; the selection is not saved.
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Gets string value in this form : {Id} : {Name}
        /// </summary>
        public string DisplayText => Invariant($"{Id} : {Name}");

        /// <summary>
        /// Gets UI ordering information.
        /// </summary>
        public long Order { get; internal set; }

        /// <summary>
        /// Gets LanguageTable object.
        /// </summary>
        public override object GetItem()
        {
            return Model;
        }

        /// <summary>
        /// Update LanguageTable object.
        /// </summary>
        public override void UpdateItem(object item)
        {
            if (!(item is Domain.Core.LanguageManagement.LanguageTable table))
            {
                throw new ArgumentException("Model not supported.", nameof(item));
            }

            UpdateModel(table);
        }

        /// <summary>
        /// Update LanguageTableItem object with new LanguageTable object.
        /// </summary>
        public void UpdateModel(Domain.Core.LanguageManagement.LanguageTable newModel)
        {
            var oldModel = Model;
            // The old model is kept so that only the fields that really differ raise
            // notifications. Assigning through SetProperty and not the setters means refreshed
            // values are never written back to the context.
            Model = newModel ?? throw new ArgumentNullException(nameof(newModel));

            if (oldModel.Name != newModel.Name)
            {
                SetProperty(ref _name, newModel.Name, nameof(Name));
            }

            if (oldModel.FontType != newModel.FontType)
            {
                SetProperty(ref _fontType, newModel.FontType, nameof(FontType));
            }
        }

        // Callers in external dlls would automatically have this argument provided.
        // https://docs.microsoft.com/en-us/dotnet/csharp/language-reference/attributes/caller-information
        private void SetValue(object value, [CallerMemberName] string propertyFullName = null)
        {
            if (propertyFullName is null)
            {
                throw new ArgumentNullException(nameof(propertyFullName));
            }

            // Not awaited: the UI keeps the new value while the save runs, and a failure is
            // handled inside SetValueAsync.
            SetValueAsync(value, propertyFullName).ConfigureAwait(false);
        }

        private async Task SetValueAsync(object value, string propertyFullName)
        {
            bool saved;
            try
            {
                saved = await AppContextProvider.CurrentContext.SetValueAsync(this, propertyFullName, value).ConfigureAwait(true);
            }
            catch (Exception)
            {
                saved = false;
            }

            // When the context rejects the value, the field is reset from Model, which still holds
            // the last saved value, and the grid is notified.
            if (!saved)
            {
                switch (propertyFullName)
                {
                    case nameof(Name):
                        SetProperty(ref _name, Model.Name, propertyFullName);
                        break;
                    case nameof(FontType):
                        SetProperty(ref _fontType, Model.FontType, propertyFullName);
                        break;
                }
            }
        }
    }
}
