/*
 * Edits a numeric delay that may be left empty, alongside a check box flag held in the
 * MomentaryDelayPropertyEditorItemContext. Setting the flag remembers the previous flag, writes
 * the new one to the context and passes the value to PropertyItemCommands under the check box key.
 * RevertValue restores that remembered flag once. Copying from another item clears it, and
 * refreshes keep the flag's bindings notified along with the base value.
 */
using System.Collections.Generic;
using Bellero.Core;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.ScreenDesign.PropertyItems
{
    /// <summary>
    ///     Represents a property editor for <see cref="MomentaryDelayPropertyEditorItemContext.IsDelayEnabled" />
    /// </summary>
    public class MomentaryDelayPropertyEditorItem : NumericSingleValuePropertyEditorItem
    {
        /// <summary>
        /// Flag held before the last set. Null means there is nothing to revert, and it is cleared
        /// after a revert or a copy.
        /// </summary>
        private bool? _isDelayEnabledPrevious;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MomentaryDelayPropertyEditorItem" /> context with the specified editor
        ///     context.
        /// </summary>
        /// <param name="propertyEditorContext">The editor context.</param>
        public MomentaryDelayPropertyEditorItem(PropertyEditorItemContext propertyEditorContext)
            : base(propertyEditorContext, allowEmptyValue: true)
        {
        }

        /// <summary>
        ///     The IsDelayEnabled value from ColumnContext.
        /// </summary>
        public object IsDelayEnabled
        {
            get => Context.Cast<MomentaryDelayPropertyEditorItemContext>().IsDelayEnabled;

            set
            {
                // Non-bool values, null included, are ignored and leave both the context and the
                // pending revert untouched.
                if (!(value is bool isDelayEnabled))
                {
                    return;
                }

                var context = Context.Cast<MomentaryDelayPropertyEditorItemContext>();
                // Captured before the overwrite so RevertValue can put back the flag from just
                // before this set.
                _isDelayEnabledPrevious = context.IsDelayEnabled;
                context.IsDelayEnabled = isDelayEnabled;
                PropertyItemCommands.SetValueAsync(this, "ClickTrigger.MomentaryDelayCheckBox", value);
                OnPropertyChanged(nameof(IsDelayEnabled));
            }
        }

        public override void RevertValue()
        {
            base.RevertValue();

            // Only one level is undone, so a second revert with no set in between leaves the flag
            // alone.
            if (!_isDelayEnabledPrevious.HasValue)
            {
                return;
            }

            Context.Cast<MomentaryDelayPropertyEditorItemContext>().IsDelayEnabled = _isDelayEnabledPrevious.Value;
            _isDelayEnabledPrevious = null;
            OnPropertyChanged(nameof(IsDelayEnabled));
        }

        protected override void CopyPropertiesFromOverride(PropertyEditorItem sourcePropertyItem, PropertyEditorItemContext oldContext)
        {
            // Dropped before copying so that a later revert cannot apply a flag taken from the old
            // context.
            _isDelayEnabledPrevious = null;
            base.CopyPropertiesFromOverride(sourcePropertyItem, oldContext);
        }

        protected override IList<string> PreparePropertiesToRefreshOnChange(PropertyEditorItem sourcePropertyItem)
        {
            IList<string> properties = base.PreparePropertiesToRefreshOnChange(sourcePropertyItem);

            // The source must be a MomentaryDelayPropertyEditorItem. The flag joins the refresh
            // list only when the two items' values differ.
            var delayPropertyItem = sourcePropertyItem.Cast<MomentaryDelayPropertyEditorItem>();
            if (!Equals(IsDelayEnabled, delayPropertyItem.IsDelayEnabled))
            {
                properties.Add(nameof(IsDelayEnabled));
            }

            return properties;
        }

        public override void RefreshValue()
        {
            OnPropertyChanged(nameof(IsDelayEnabled));
            base.RefreshValue();
        }
    }
}
