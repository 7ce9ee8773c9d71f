/*
 * Undoable property change for colour values. For each element's value it creates one patch that
 * replaces the colour property and, in the same patch, a flag property whose full name is given at
 * construction.
 */
using System;
using System.Collections.Generic;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Change the colorValues of the selected screen element.
    /// </summary>
    /// <seealso cref="ScreenElementPropertyChangeCommand" />
    internal class ColorValueChangeCommand : ScreenElementPropertyChangeCommand
    {
        private readonly string _colorIndexEnabledFullName;

        public ColorValueChangeCommand(ApplyPatchParams setValueParams, Guid screenId, string colorIndexEnabledFullName)
            : base(setValueParams, screenId)
        {
            _colorIndexEnabledFullName = colorIndexEnabledFullName;
        }

        /// <summary>
        /// Replaces the base patch creation so that a single ColorValue updates two properties at
        /// once.
        /// </summary>
        protected override IList<IPatch<PropertyObject>> CreatePatches(
            IList<IElement> elements,
            object value,
            IPatchFactory patchFactory,
            Action<IElement, IPatch<PropertyObject>> addAdditionalPatch = null)
        {
            var patches = new List<IPatch<PropertyObject>>(elements.Count);
            // Any value that is not a per-element collection yields an empty list, so nothing is
            // patched.
            if (!(value is UndoRedoValueCollection undoRedoValue))
            {
                return patches;
            }

            foreach (var element in elements)
            {
                // A value that is neither null nor a ColorValue throws InvalidCastException.
                var newValue = (ColorValue)undoRedoValue.GetValue(element.Id);
                var patch = patchFactory.CreatePatch<PropertyObject>(element.Id);
                // A null colour still adds an empty patch for that element, so the result holds
                // one patch per element.
                if (newValue != null)
                {
                    patch.Replace(PropertyName, newValue.Value);
                    patch.Replace(_colorIndexEnabledFullName, newValue.IsColorIdUsed);
                }

                patches.Add(patch);
            }

            return patches;
        }
    }
}
