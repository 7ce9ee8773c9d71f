/*
 * Lets a container's script compute indicator values for its children and move a child's extra
 * handles. A move builds parameters, calls the child's "MoveHandle" script function, and writes
 * the returned mapping into the child's properties. An optional interrupter sees the mapping
 * before it is applied.
 */
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Runtime.Remoting.Contexts;

namespace BRASANO.GalbeNor.ViewModels
{
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        public override object GetIndicatorValue(IGraphicObjectViewModel child, string property)
        {
            // For property "Fill" this looks up "GetFillIndicatorValue"; with no script or no such
            // function the result is null.
            var name = "Get" + property + "IndicatorValue";
            if (Script == null || !Script.ContainsKey(name)) return null;
            return Script.Invoke(name, this, child).ToValue();
        }
        public override bool IsScriptEnabled(string key)
        {
            // Needs both the base check and a supported version.
            return base.IsScriptEnabled(key) && IsSupportedVersion;
        }
        public override void MoveAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY,
            bool firstTime, Bellero.SharedInterfaces.Interfaces.IMouseBehaviorStateParameter stateParameter, Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null)
        {
            // Children whose script lacks MoveHandle are left unchanged.
            if (obj.Script == null || !((IScriptTable)obj.Script).ContainsKey("MoveHandle")) return;
            try
            {
                IMoveParams value = PreMoveHandle(obj, location, handle, 0, 0, deltaX, deltaY, firstTime, stateParameter);
                IScriptTable result = ((IScriptTable)obj.Script).Invoke("MoveHandle", obj, handle, value);
                if (result != null)
                {
                    obj.IsUpdatingRelativeProperty = true;
                    var mapping = result.Mapping();
                    if (interrupter != null)
                    {
                        // Runs before UpdateProperties, so it sees the mapping before it is
                        // written.
                        interrupter(obj.Properties, mapping);
                    }
                    UpdateProperties(obj.Properties, mapping);
                    obj.IsUpdatingRelativeProperty = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception in MoveHandle Function {0}", ex);
                // Rethrows after logging, so callers still get the failure.
                throw ;
            }

        }
    }
}
