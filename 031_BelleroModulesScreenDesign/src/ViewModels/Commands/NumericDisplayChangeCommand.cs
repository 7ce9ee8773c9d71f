/*
 * Applies a property change to numeric display elements. When the changed property is Format, it
 * also rewrites CurrentValue, InputMin and InputMax in the same patch. Redo first records those
 * three values per element, then floors them when the new format value is below 6, leaving bound
 * values as they are. Undo applies the old Format together with the recorded values. Any other
 * property goes straight to the base command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class NumericDisplayChangeCommand : ScreenElementPropertyChangeCommand
    {
        /// <summary>
        /// Per-element CurrentValue, InputMin and InputMax from before the first Format redo, keyed
        /// by element id. CleanUp clears it.
        /// </summary>
        private IDictionary<Guid, (object currentValue, object inputMin, object inputMax)> _dependentBackup;

        internal NumericDisplayChangeCommand(ApplyPatchParams setValueParams, Guid screenId)
            : base(setValueParams, screenId)
        {
        }

        protected override async System.Threading.Tasks.Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            if (PropertyName != "Format")
            {
                return await base.PerformUndoOverrideAsync(editorContext, elements).ConfigureAwait(true);
            }

            // Also revert dependent property values
            var patches = CreatePatches(elements, OldValues, editorContext.PatchFactory, (element, patch) =>
            {
                // Puts back the recorded values. A redo must have run first, and an id missing
                // from the backup throws KeyNotFoundException.
                this.UpdatePatch(patch, this.GetDependentPropertiesForUndo(element.Id));
            });

            await editorContext.ScreenService.ApplyPatchesAsync(patches).ConfigureAwait(true);

            return true;
        }

        protected override async System.Threading.Tasks.Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            if (PropertyName != "Format")
            {
                return await base.PerformRedoOverrideAsync(editorContext, elements).ConfigureAwait(true);
            }

            // Must run before the patches, so the recorded values are the ones being overwritten.
            this.TakeBackup(elements);
            // The format is read as an integer, which decides whether the dependent values are
            // floored.
            PrimitiveValueConverter.TryConvert<int>(this.NewValues, out int formatValue);
            var patches = CreatePatches(elements, NewValues, editorContext.PatchFactory, (element, patch) =>
            {
                this.UpdatePatch(patch, GetDependentPropertiesForRedo(element, formatValue));
            });

            await editorContext.ScreenService.ApplyPatchesAsync(patches).ConfigureAwait(true);

            return true;
        }

        private void TakeBackup(IList<IElement> elements)
        {
            // Taken only when no backup exists, so later redos keep the values from before the
            // first change. ToDictionary throws ArgumentException on duplicate element ids.
            _dependentBackup ??= elements.ToDictionary(
                e => e.Id,
                e => (GetObjectValue(e, "CurrentValue"), GetObjectValue(e, "InputMin"), GetObjectValue(e, "InputMax")));
        }

        private static object GetObjectValue(IElement element, string propertyName)
        {
            // Returns null when the element is not a GraphicVisualBase.
            return (element as GraphicVisualBase)?.Model.GetValue(propertyName);
        }

        private static IEnumerable<(string, object)> GetDependentPropertiesForRedo(IElement element, int formatValue)
        {
            // Each value is computed when the patch callback enumerates it, using the element as
            // it is before the patches are applied.
            yield return ("CurrentValue", Floor(element, "CurrentValue", formatValue));
            yield return ("InputMin", Floor(element, "InputMin", formatValue));
            yield return ("InputMax", Floor(element, "InputMax", formatValue));
        }

        private IEnumerable<(string, object)> GetDependentPropertiesForUndo(Guid objectId)
        {
            (object currentValue, object inputMin, object inputMax) = _dependentBackup[objectId];

            yield return ("CurrentValue", currentValue);
            yield return ("InputMin", inputMin);
            yield return ("InputMax", inputMax);
        }

        /// <summary>
        /// Adds one Replace operation per name and value to the element's patch.
        /// </summary>
        protected void UpdatePatch(IPatch<PropertyObject> patch, IEnumerable<(string name, object value)> propertyValues)
        {
            foreach ((string name, object value) in propertyValues)
            {
                patch.Replace(name, value);
            }
        }

        /// <summary>
        /// Returns the value to store for one dependent property. For example, with format 2, 3.7
        /// becomes 3.0; with format 6 or more it stays 3.7.
        /// </summary>
        private static object Floor(IElement element, string propertyName, int formatValue)
        {
            var graphicVisualBase = element as GraphicVisualBase;
            var numericDisplay = graphicVisualBase?.Model;
            var propertyValue = numericDisplay?.GetValue(propertyName);

            // Bound values are kept unchanged whatever the format.
            if (propertyValue is BindingValue)
            {
                return propertyValue;
            }

            // A value that cannot be read as a number floors to 0.
            double value = PrimitiveValueConverter.TryConvertToNumber<double>(propertyValue) ?? 0;
            if (formatValue >= 6)
            {
                return propertyValue;
            }

            // The result is a double, even if the stored value had another numeric type.
            return Math.Floor(value);
        }

        public override void CleanUp()
        {
            // Dropping the backup means the next Format redo records fresh values.
            this._dependentBackup = null;
            base.CleanUp();
        }
    }
}
