/*
 * Forwards handle drags on a graphic object to script functions and applies their results.
 * MoveAdditionalHandlePath runs the target object's own "MoveHandlePath" script and writes the
 * returned mapping into that object's properties. MoveHandle runs this container's script,
 * choosing "MoveRotateHandle" or "MoveHandle" by handle kind. PreMoveHandle or PreMoveRotateHandle
 * first turns the raw deltas into the data handed to the script.
 */
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;
using Bellero.Logging;
using System.Reactive.Linq;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using System.Dynamic;
using System.Reactive.Subjects;
using BRASANO.MiviTia.Interfaces.ViewModels;
using System.Linq.Expressions;
using BRASANO.GalbeNor.ViewModels;
using Microsoft.Practices.Prism.Mvvm;

namespace BRASANO.GalbeNor.ViewModels
{
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        #region Methods

        public override void MoveAdditionalHandlePath(IGraphicObjectViewModel obj, IObjectLocation location, int startHandleId, int endHandleId, int deltaX, int deltaY, bool firstTime,
            IMouseBehaviorStateParameter stateParameter, System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null)
        {
            dynamic script = obj.Script;
            // Objects without a script, or whose script lacks MoveHandlePath, are left unchanged.
            if (script == null || !script.ContainsKey("MoveHandlePath"))
                return;

            #region Handling Regular HandlePath Movement Invokation
            try
            {
                // The two zero arguments come before the deltas, and firstTime and stateParameter
                // are forwarded as given.
                var passeddata = PreMoveHandle(obj, location, startHandleId, 0, 0, deltaX, deltaY, firstTime, stateParameter);

                // A result that is not an IScriptTable is ignored, so returning nothing leaves the
                // properties as they are.
                var mappingTable = script.Invoke("MoveHandlePath", obj, startHandleId, endHandleId, passeddata) as IScriptTable;
                if (mappingTable != null)
                {
                    // Update handle path
                    obj.IsUpdatingRelativeProperty = true;

                    var mapping = mappingTable.Mapping();
                    // The interrupter gets the properties and the mapping before they are applied,
                    // so it can inspect or change the mapping first.
                    if (interrupter != null)
                        interrupter(obj.Properties, mapping);

                    UpdateProperties(obj.Properties, mapping);
                    obj.IsUpdatingRelativeProperty = false;
                }
            }
            catch(Exception ex)
            {
                // Errors are written to the console and then rethrown to the caller.
                Console.WriteLine("MoveHandlePath in MoveHandlePath Function {0}", ex);
                throw;
            }
            #endregion //Handling Regular HandlePath Movement Invokation
        }

        public override void MoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY)
        {
            dynamic script = Script;
            if (script == null)
                return;

            // A rotate handle whose script lacks MoveRotateHandle is not passed on to MoveHandle,
            // so nothing happens for it.
            if (ObjectHandleHelper.IsRotateHandle(handle))
            {
                if (script.ContainsKey("MoveRotateHandle"))
                {
                    var passeddata = PreMoveRotateHandle(obj, location, handle, deltaX, deltaY);
                    script.Invoke("MoveRotateHandle", this, obj, handle, passeddata);
                    return;
                }
            } 
            else
            {
                if (script.ContainsKey("MoveHandle"))
                {
                    // Unlike the path variant, firstTime is always false here and no state
                    // parameter is passed.
                    var passeddata = PreMoveHandle(obj, location, handle, 0, 0,  deltaX, deltaY, false, null);
                    script.Invoke("MoveHandle", this, obj, handle, passeddata);
                }
            }

        }
        #endregion //Methods

    }
}
