/*
 * Builds one replace patch per element for a radial gradient center position. Each element's value
 * comes from an UndoRedoValueCollection keyed by element id. That value may carry extra property
 * paths that are set in the same patch.
 */
using System.Collections.Generic;
using BelleRo.ScreenDesigner.Core.Contracts;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
	internal class RadialGradientCenterPositionChangeCommand : ScreenElementPropertyChangeCommand
	{
		public RadialGradientCenterPositionChangeCommand(ApplyPatchParams setValueParams, System.Guid screenId)
			: base(setValueParams, screenId)
		{
		}

		protected override IList<IPatch<PropertyObject>> CreatePatches(IList<IElement> elements, object value, IPatchFactory patchFactory, System.Action<IElement, IPatch<PropertyObject>> addAdditionalPatch = null)
		{
			var result = new List<IPatch<PropertyObject>>(elements.Count);
			// Any other value type yields an empty patch list, so nothing changes.
			if (!(value is UndoRedoValueCollection undoRedoValueCollection))
			{
				return result;
			}

			foreach (IElement element in elements)
			{
				var radialGradientCenterPositionValue = (RadialGradientCenterPositionValue)undoRedoValueCollection.GetValue(element.Id);
				// Elements without a value in the collection get no patch.
				if (radialGradientCenterPositionValue != null)
				{
					var patch = patchFactory.CreatePatch<PropertyObject>(element.Id);
					patch.Replace(PropertyName, radialGradientCenterPositionValue.Value);

					// Each extra key is used directly as a property path, next to the main
					// PropertyName replace.
					foreach (var addedValues in radialGradientCenterPositionValue.AdditionalValues)
					{
						patch.Replace(addedValues.Key, addedValues.Value);
					}

					result.Add(patch);
				}
			}

			return result;
		}
	}
}
