/*
 * Grid row view model for an ingredient that shows one value per recipe through a string indexer
 * keyed by recipe id. Per-recipe values are kept as strings in a dictionary built from the
 * ingredient's RecipeData. Reads convert a value for display by variable type. Writes convert
 * input back to the stored form, update the local copy at once, then save it through the current
 * app context and roll back if the save fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.TabManagement;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;
using Bellero.DomainLayer.Helpers;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    internal sealed class IngredientItem : GridViewItem<Ingredient>
    {
        #region Fields

        // ID, Data
        private IDictionary<string, RecipeData> _data;
        private VariableTypes _variableType;

        #endregion 

        #region Construction

        public IngredientItem(Ingredient ingredient) : base(ingredient)
        {
            _variableType = ToVariableType(ingredient.VariableType);
            _data = CreateData(ingredient);
        }

        #endregion

        #region Properties

        public string Label
        {
            get => GetValueOrDefault(Property.String);
            set => SetValue(value);
        }

        public object Value
        {
            get => GetValue();
            set => SetValue(value);
        }

        public bool InputMode
        {
            get => GetValueOrDefault(Property.Boolean);
            set => SetValue(value);
        }

        public bool OverwriteInputRange
        {
            get => GetValueOrDefault(Property.Boolean);
            set => SetValue(value);
        }

        public string InputMin
        {
            get => GetValueOrDefault(Property.String);
            set => SetValue(value);
        }

        public string InputMax
        {
            get => GetValueOrDefault(Property.String);
            set => SetValue(value);
        }

        public long Order => Model.Order;

        #endregion

        #region Properties

        public VariableTypes VariableType
        {
            get => _variableType;
            private set => SetProperty(ref _variableType, value);
        }

        public object this[string recipeId]
        {
            get
            {
                // A null id gives null, while an id with no entry gives an empty string.
                if (recipeId == null) return null;

                // CreateData stored the keys upper-cased, so the caller must pass the recipe id in
                // that same form or the lookup misses.
                var data = _data.GetValueOrDefault(recipeId);
                if (data == null) return string.Empty;

                switch (VariableType)
                {
                    case VariableTypes.FormattedTime:
                        // The stored value is whole seconds; for example, "3725" is shown as
                        // "01:02:05".
                        return ConvertTimeSpanToString(data.Value);
                    case VariableTypes.UtcDateTime:
                    case VariableTypes.RawDateTime:
                        var rawValue = IngredientHelper.ParseValue(VariableType,data.Value);
                        // Stored dates are Unix seconds. If parsing fails, the raw string is
                        // returned unchanged; otherwise the number is turned back into a DateTime.
                        return rawValue == null ? data.Value : ((UInt32)rawValue).FromUnixUtcTime();

                    default:
                        return data.Value;
                }
            }
            set
            {
                if (recipeId == null)
                    return;

                // Get the value
                var data = _data.GetValueOrDefault(recipeId);
                // Null input and unknown recipe ids are ignored, so a write never adds a new
                // entry.
                if (value == null || data == null) return;

                // Input is normalized per variable type so the getter can read it back: dates
                // become DateTime, Time becomes milliseconds, and FormattedTime becomes a
                // TimeSpan's total seconds.
                value = VariableType switch
                {
                    VariableTypes.RawDateTime => PrimitiveValueConverter.TryConvertToDateTime(value),
                    VariableTypes.UtcDateTime => PrimitiveValueConverter.TryConvertToDateTime(value),
                    VariableTypes.Time => PrimitiveValueConverter.TryConvertTimeToMilliSeconds(value),
                    VariableTypes.FormattedTime => PrimitiveValueConverter.TryConvertToTimeSpan(value)?.TotalSeconds,
                    _ => value,
                };

                // For the converted types, null means the input could not be converted, so the
                // stored value stays as it was.
                if (value == null)
                    return;

                if (value is DateTime dt)
                {
                    // RawDateTime keeps the time of day and is stored as Unix seconds.
                    value = VariableType switch
                    {
                        // Date are stored as unix utc date; to not have different time later, we remove the time.
                        VariableTypes.UtcDateTime =>
                            new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, DateTimeKind.Utc).ToUtcUnixTime(),
                        VariableTypes.RawDateTime =>
                            dt.ToUtcUnixTime(),
                        _ => value,
                    };
                }

                // Set the value
                string valueStr = PrimitiveValueConverter.ConvertToString(value);

                // An equal string means nothing changed, so no notification is raised and no save
                // starts.
                if (data.Value == valueStr)
                    return;

                string oldValue = data.Value;
                data.Value = valueStr;

                // Bindings are notified before the save finishes, so the grid shows the new value
                // straight away.
                OnPropertyChanged($"Item[{recipeId}]");
                SetRecipeValue(valueStr, oldValue, recipeId);
            }
        }

        private void SetRecipeValue(string value, string oldValue, string recipeId)
        {
            // The task is not awaited; SetRecipeValueAsync catches its own exceptions and reverts
            // on failure.
            _ = SetRecipeValueAsync(value, oldValue, recipeId);
        }

        private async Task SetRecipeValueAsync(string value, string oldValue, string recipeId)
        {
            bool applied;
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so the revert and its
                // change notification below run there.
                applied = await AppContextProvider.CurrentContext.SetValueAsync(Model, recipeId, value).ConfigureAwait(true);
            }
            catch (Exception)
            {
                applied = false;
            }

            if(applied)
                return;

            // Failed, revert to old value
            if (!_data.TryGetValue(recipeId, out RecipeData data))
                return;

            data.Value = oldValue;
            OnPropertyChanged($"Item[{recipeId}]");
        }

        #endregion

        #region Overrides

        protected override void UpdateModelOverride(Ingredient model)
        {
            VariableType = ToVariableType(model.VariableType);
            _data = CreateData(model);
            // "Item[]" tells every indexer binding at once that its value may have changed.
            OnPropertyChanged($"Item[]");
        }

        private static IDictionary<string, RecipeData> CreateData(Ingredient ingredient)
        {
            // Keys are upper-cased recipe Guid strings. A recipe id that appears twice in
            // RecipeData makes ToDictionary throw.
            return ingredient.RecipeData.ToDictionary(d => d.RecipeId.ToString().ToUpperInvariant());
        }

        protected override bool CanShowProperty(string propertyName)
        {
            // OverwriteInputRange is shown only for numeric types, and InputMin and InputMax only
            // when that flag is off. For an Undefined type, every per-recipe "Item[...]" column is
            // hidden and all other properties are shown.
            return propertyName switch
            {
                nameof(OverwriteInputRange) => VariableType.IsNumericVariableType(),
                nameof(InputMin) => !OverwriteInputRange && VariableType.IsNumericVariableType(),
                nameof(InputMax) => !OverwriteInputRange && VariableType.IsNumericVariableType(),
                _ => VariableType == VariableTypes.Undefined ? !propertyName.StartsWith("Item[", StringComparison.Ordinal) : true,
            };
        }

        protected override bool CanEditProperty(string propertyName)
        {
            // Editability follows visibility exactly, so anything shown is editable.
            return CanShowProperty(propertyName);
        }

        #endregion

        #region Helpers

        private static VariableTypes ToVariableType(string dataType)
        {
            return dataType.TryParseToEnumOrDefault(VariableTypes.Undefined);
        }

        // We only convert second timespans.
        private static string ConvertTimeSpanToString(string value)
        {
            // A stored value that is not an integer shows as an empty string instead of failing.
            if (!value.TryParseToInt64(out long result))
                return string.Empty;

            var time = TimeSpan.FromSeconds(result);
            return string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        }

        #endregion
    }
}
