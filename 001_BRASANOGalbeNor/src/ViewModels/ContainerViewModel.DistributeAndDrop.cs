/*
 * Container-level handling of distribute, draw and handle-drop requests, with the attached script
 * able to react to each request. Distribute runs only when the container's script defines
 * "Distribute" and at least one target is among this container's children. The placement result is
 * then passed to that script. A drop on an additional handle is sent to the dropped object's own
 * "DropHandle" script. The properties that script returns are applied, and the optional
 * interrupter is told whether an update took place.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Models;

#endregion

namespace BRASANO.GalbeNor.ViewModels
{
    /// <summary>
    ///     Container View Model
    /// </summary>
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        /// <summary>
        ///     Distribute
        /// </summary>
        /// <param name="orientation">orientation</param>
        /// <param name="targets">targets</param>
        /// <returns>IList&lt;PlacementTransition&gt;.</returns>
        public override IList<PlacementTransition> Distribute(PlacementOrientation orientation,
            IEnumerable<IGraphicObjectViewModel> targets)
        {
            dynamic script = Script;
            // The script check runs before the intersection, so a container without a usable
            // script returns null even when targets overlap its children.
            if (script == null || !script.ContainsKey("Distribute") || !IsSupportedVersion) return null;

            // Only serves as a membership gate: the placement below is still computed over the
            // full targets sequence, not just the intersected children.
            var arranged = GraphicObjectViewModels.Intersect(targets).ToList();
            if (!arranged.Any()) return null;

            try
            {
                IList<PlacementTransition> result = PlacementHelper.Distribute(orientation, targets);
                // The script is not invoked for a null or empty result, but that result is still
                // returned to the caller.
                if (result != null && result.Count > 0) script.Invoke("Distribute", result);

                return result;
            }
            catch (Exception e)
            {
                // Logged and rethrown, so callers still see the original exception.
                Console.WriteLine("Exception in Distribute Function {0}", e);
                throw;
            }
        }

        /// <summary>
        ///     Draw Override
        /// </summary>
        protected override void DrawOverride()
        {
            // Both DrawInternal and PostDraw are skipped together; PostDraw never runs without a
            // preceding DrawInternal.
            if (Properties == null || !IsArranged) return;

            DrawInternal();
            PostDraw();
        }

        /// <summary>
        ///     Drop Additional Handle
        /// </summary>
        /// <param name="obj">obj</param>
        /// <param name="location">location</param>
        /// <param name="state">state</param>
        /// <param name="interrupter">interrupter</param>
        public override void DropAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location,
            IMouseBehaviorStateParameter state,
            Action<bool, IPropertyCollectionCore, IDictionary<string, object>> interrupter = null)
        {
            // Because && binds tighter than ||, this returns when state is null or when neither
            // the start nor the end handle index is an additional handle.
            if (state == null || !ObjectHandleHelper.IsAdditionalHandle(state.HandleIndex) &&
                !ObjectHandleHelper.IsAdditionalHandle(state.EndHandleIndex)) return;

            if (obj.Script != null && ((IScriptTable)obj.Script).ContainsKey("DropHandle"))
            {
                try
                {
                    // ReSharper disable once PossibleNullReferenceException
                    if (((IScriptTable)obj.Script).Invoke("DropHandle", obj, location, state) is IScriptTable result &&
                        result.GetWrappedTable() != null)
                    {
                        // The flag brackets the interrupter call and the property update, and is
                        // cleared again after the update completes.
                        obj.IsUpdatingRelativeProperty = true;
                        var properties = result.Mapping();
                        interrupter?.Invoke(false, obj.Properties, properties);
                        UpdateProperties(obj.Properties, properties);
                        obj.IsUpdatingRelativeProperty = false;
                    }
                    else
                    {
                        // A true flag with null collections tells the interrupter that no
                        // properties were applied.
                        interrupter?.Invoke(true, null, null);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception in Arrange Function {0}", e);
                    throw;
                }
            }
        }
    }
}
