/*
 * Forwards layout work on a container to functions in its attached script table: alignment,
 * handle-driven and move-driven property changes, relayout and arrange passes. Each entry point
 * first checks that the script exists and defines the matching key, and otherwise returns null or
 * does nothing. Move operations follow a fixed pipeline: the script returns a table, which is
 * mapped to a dictionary, merged into the object's properties, passed to an optional interrupter,
 * then applied through UpdateProperties. A child view model can also be created and inserted into
 * Children at a given position.
 */
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASANO.GalbeNor.ViewModels
{
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        public override IList<PlacementTransition> Align(AlignMode mode, IEnumerable<IGraphicObjectViewModel> targets)
        {
            dynamic val = Script;

            // Null means no alignment took place: the script is missing, it defines no "Align"
            // entry, or the version is unsupported.
            if (val == null || !val.ContainsKey("Align") || !IsSupportedVersion) return null;

            // Alignment proceeds only if at least one target is also one of this container's child
            // view models; otherwise it returns null.
            if (
                !GraphicObjectViewModels.Intersect(targets)
                    .ToList()
                    .Any())
                return null;

            try
            {
                // Left, Center and Right align along the horizontal axis, and every other mode is
                // treated as vertical.
                var orientation = mode == AlignMode.Left ||
                                  mode == AlignMode.Center ||
                                  mode == AlignMode.Right
                    ? PlacementOrientation.Horizontal
                    : PlacementOrientation.Vertical;

                var transitions = PlacementHelper.Align(mode, orientation, targets);

                if (transitions != null && transitions.Count > 0)
                {
                    // The script is called only when there is at least one transition, but the
                    // list is returned either way, so callers can receive an empty list.
                    val.Invoke("Align", transitions);
                }

                return transitions;
            }
            catch (Exception e)
            {
                Console.WriteLine(@"Exception in Align Function {0}", e);
                // The exception is logged and then rethrown, so the caller still has to handle it.
                throw;
            }
        }



        public override void ApplyMoveHandle(IPropertyObject obj, dynamic functions, Action<IPropertyCollectionCore, IDictionary<string, dynamic>> interrupter = null)
        {
            // A null functions object ends the call before the script is consulted.
            if (functions == null)
            {
                return;
            }

            var script = Script as IScriptTable;

            // The object must belong to this container's model, and objects from elsewhere are
            // ignored.
            if (script != null && script.ContainsKey("ApplyMoveHandle") && Model.PropertyObjects.Contains(obj))
            {
                var result =
                    script.Invoke("ApplyMoveHandle", this, obj, functions) as IScriptTable;

                if (result != null)
                {
                    var moveResult = result.Mapping();

                    // Merging comes before the interrupter, so the interrupter sees the merged
                    // properties and can change the result before UpdateProperties applies it.
                    MergeProperties(obj.Properties, moveResult);

                    if (interrupter != null)
                    {
                        interrupter(obj.Properties, moveResult);
                    }

                    UpdateProperties(obj.Properties, moveResult);
                }
            }
        }

        public override void ApplyMoveTo(IPropertyObject obj, dynamic functions, Action<IPropertyCollectionCore, IDictionary<string, dynamic>> interrupter = null)
        {
            if (functions == null)
            {
                return;
            }

            var script = Script as IScriptTable;

            if (script != null && script.ContainsKey("ApplyMoveTo") && Model.PropertyObjects.Contains(obj))
            {
                // This uses the same pipeline as ApplyMoveHandle but calls the script's
                // "ApplyMoveTo" entry.
                var result =
                    script.Invoke("ApplyMoveTo", this, obj, functions) as IScriptTable;

                if (result != null)
                {
                    var moveResult = result.Mapping();

                    MergeProperties(obj.Properties, moveResult);

                    if (interrupter != null)
                    {
                        interrupter(obj.Properties, moveResult);
                    }

                    UpdateProperties(obj.Properties, moveResult);
                }
            }

        }

        public override void ArrangeLayout(string propName)
        {
            var script = Script as IScriptTable;

            if (script != null && script.ContainsKey("Relayout"))
            {
                var result = script.Invoke("Relayout", propName);

                // Relayout can return a function, and it runs only if it does, with null as its
                // first argument and this container as its second.
                if (result != null && result.Type() == "function")
                {
                    result.Invoke(null, this);
                }
            }
        }

        public override void ArrangeOverride(int width, int height, IGraphicObjectViewModel child = null)
        {
            dynamic val = Script;

            if (!IsSupportedVersion || val == null)
            {
                return;
            }

            // With a child and an "arrangeObject" entry, only that child is arranged and no
            // geometry change is prepared. If there is a child but no such entry, control falls
            // through to the full "arrange" pass.
            if (child != null && val.ContainsKey("arrangeObject"))
            {
                val.Invoke("arrangeObject", this, child);
            }

            else if (val.ContainsKey("arrange"))
            {
                val.Invoke("arrange", this, width, height);
                PrepareGeometryChange();
            }
        }

        public IGraphicObjectViewModel CreateChildObject(IPropertyObject model, int index)
        {
            var child = graphicObjectViewModelFactory.GetObject(model);
            child.Parent = this;
            // Parent is set before insertion, and index must be between 0 and the current Children
            // count.
            Children.Insert(index, child as System.Windows.Media.Visual);
            return child;
        }
    }
}
