/*
 * Wraps a LanguageText as a grid row whose per-table texts are read and written through a string
 * indexer keyed by a table id. An edit is first held in a pending dictionary, which the getter
 * shows straight away, and is then saved asynchronously through the application context. A
 * successful save copies the text into the model. A failed save drops the pending text and
 * re-raises the change notification, so the cell shows the stored text again. UpdateModel swaps in
 * a new model and discards all pending edits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Bellero.Core;
using Domain.Core.LanguageManagement;
using Bellero.Shared.Extensions;
using Bellero.Core.Annotations;
using Bellero.Core.TabManagement;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class LanguageTextItem : GridViewItem
    {
        /// <summary>
        /// The limit is counted in UTF-8 bytes, not characters. For example, 200 characters that
        /// take 3 bytes each come to 600 bytes and are rejected.
        /// </summary>
        private const int MaxTextLength = 512;
        /// <summary>
        /// When this is false, any non-null text is accepted, including an empty one.
        /// </summary>
        private readonly bool _validateTextOnUpdate;
        /// <summary>
        /// Holds pending edits by table id. The getter prefers these over the model text until the
        /// save completes.
        /// </summary>
        private readonly IDictionary<Guid, string> _tempTexts = new Dictionary<Guid, string>();
        private LanguageText _model;

        /// <summary>
        /// Initialize LanguageText object.
        /// </summary>
        public LanguageTextItem(LanguageText model, bool validateTextOnUpdate = false)
        {
            _model = model ?? throw new ArgumentNullException(nameof(model));
            _validateTextOnUpdate = validateTextOnUpdate;
        }

        public string this[string index]
        {
            get
            {
                // A key that cannot be parsed returns null, while a parsed id that has no text
                // returns an empty string.
                if (index.TryParseToGuidFromDbString(out var id))
                {
                    return _tempTexts.GetValueOrDefault(id) ?? _model.Texts.GetValueOrDefault(id) ?? string.Empty;
                }

                return null;
            }

            set
            {
                // Writing the text that is already shown does nothing, so no save is started.
                if (this[index] == value)
                {
                    return;
                }

                // Rejected input still raises a change notification, so a bound cell reverts to
                // the current text.
                if (value == null || !IsValidateText(value) || !index.TryParseToGuidFromDbString(out var id))
                {
                    OnPropertyChanged($"Item[{index}]");
                    return;
                }

                // Stored before the save starts, so the grid shows the new text while the save is
                // running.
                _tempTexts[id] = value;
                // The index string is passed as the property name, and SetValueAsync parses the id
                // back out of it.
                SetValue(value, index);
                OnPropertyChanged($"Item[{index}]");
            }
        }

        /// <summary>
        /// Gets LanguageText Id.
        /// </summary>
        public long Id => _model.Id;

        /// <summary>
        /// Gets LanguageText UniqueId.
        /// </summary>
        public override Guid UniqueId => _model.UniqueId;

        /// <summary>
        /// Gets string value for the table key.
        /// </summary>
        /// <param name="tableId">The key refers to Id of LanguageText object</param>
        public string GetTextById(Guid tableId)
        {
            return _model.Texts.GetValueOrDefault(tableId) ?? string.Empty;
        }

        /// <summary>
        /// Gets LanguageText object.
        /// </summary>
        public override object GetItem()
        {
            return _model;
        }

        /// <summary>
        /// Update LanguageText object.
        /// </summary>
        public override void UpdateItem(object item)
        {
            if (!(item is LanguageText model))
            {
                throw new ArgumentException("Model not supported.", nameof(item));
            }

            UpdateModel(model);
        }

        /// <summary>
        /// Update LanguageTextItem object with new LanguageText object.
        /// </summary>
        public void UpdateModel(LanguageText newModel)
        {
            _model = newModel ?? throw new ArgumentNullException(nameof(newModel));
            _tempTexts.Clear();
            // "Item[]" signals that every indexer value may have changed.
            OnPropertyChanged("Item[]");
        }

        private bool IsValidateText(string text)
        {
            if (!_validateTextOnUpdate)
            {
                return true;
            }

            return !string.IsNullOrEmpty(text) && Encoding.UTF8.GetByteCount(text) <= MaxTextLength;
        }


        // Callers in external dlls would automatically have this argument provided.
        // https://docs.microsoft.com/en-us/dotnet/csharp/language-reference/attributes/caller-information
        private void SetValue(string value, [CallerMemberName] string propertyFullName = null)
        {
            if (propertyFullName is null)
            {
                throw new ArgumentNullException(nameof(propertyFullName));
            }

            // The task is not awaited. Success and failure are both handled inside SetValueAsync.
            SetValueAsync(value, propertyFullName).ConfigureAwait(false);
        }

        private async Task SetValueAsync(string value, string propertyFullName)
        {
            if (!propertyFullName.TryParseToGuidFromDbString(out var id))
            {
                return;
            }

            bool saved;
            try
            {
                // An exception thrown here is treated the same as a save that returned false.
                saved = await AppContextProvider.CurrentContext.SetValueAsync(this, propertyFullName, value).ConfigureAwait(true);
            }
            catch (Exception)
            {
                saved = false;
            }

            if (saved)
            {
                // On success the text moves into the model and the pending copy is removed, so
                // later reads come from the model.
                _model.Texts[id] = value;
                _tempTexts.Remove(id);
                return;
            }

            // On failure the pending text is removed, and the notification makes the getter fall
            // back to the model text.
            _tempTexts.Remove(id);
            OnPropertyChanged($"Item[{propertyFullName}]");
        }
    }
}
