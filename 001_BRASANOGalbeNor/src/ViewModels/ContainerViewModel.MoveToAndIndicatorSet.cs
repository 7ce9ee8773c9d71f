/*
 * Forwards moves, duplicate placement and indicator updates from the container to script
 * functions, calling each only when a script is attached and defines that name. The generic
 * indicator setter records an undoable change on the child's model. It then passes the last
 * segment of the dotted property name to the non-generic setter, which builds the script function
 * name.
 */
using Bellero.Logging;
using BRASANO.MiviTia;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.GalbeNor.Interfaces.Models;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Linq;
using System.Reactive.Disposables;
using IGraphicObjectViewModel = BRASANO.MiviTia.Interfaces.IGraphicObjectViewModel;

namespace BRASANO.GalbeNor.ViewModels
{
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        public override void MoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY)
        {
            // Objects not held by this container's model are ignored, as are containers without a
            // MoveTo script.
            if (Model.PropertyObjects.Contains(obj) && Script != null && Script.ContainsKey("MoveTo"))
            {
                // The script gets PreMoveTo's result rather than the raw coordinates and deltas.
                var param = PreMoveTo(obj, location, positionX, positionY, deltaX, deltaY);
                Script.Invoke("MoveTo", this, obj, param);
            }
        }

        public override void RemoveCollectionChanged()
        {
            if (collectionHandler != null)
            {
                collectionHandler.Dispose();
                // Clearing the field turns a repeat call into a no-op instead of a second Dispose.
                collectionHandler = null;
            }
        }

        public void SetDuplicateObjectLocation(IPropertyObject obj, IDuplicatePositionInfo info)
        {
            if (Script != null && Script.ContainsKey("SetDuplicateObjectLocation"))
            {
                Script.Invoke("SetDuplicateObjectLocation", this, obj, info);
            }
        }

        public override void SetIndicatorValue(IGraphicObjectViewModel child, string property, object value)
        {
            // For example, property "Color" selects the script function "SetColorIndicatorValue".
            var scriptMethod = "Set" + property + "IndicatorValue";
            if (Script != null && Script.ContainsKey(scriptMethod))
            {
                Script.Invoke(scriptMethod, this, child, value).ToValue();
            }
        }

        public override void SetIndicatorValue<T>(IGraphicObjectViewModel child, string property, T oldValue, T newValue)
        {
            // For "Style.Color", the full path locates the property for undo, while only "Color"
            // names the script function.
            var subProps = property.Split('.');
            var prop = child.Model.Properties.GetProperty(subProps);
            // The undo record is pushed even when the script lacks the matching function.
            undoRedoGroup.Push(new PrimitiveValueUpdateCommand<T>(child.Model, prop, oldValue, newValue, null), false, false);

            property = subProps.LastOrDefault();
            SetIndicatorValue(child, property, newValue);
        }
    }
}
