/*
 * Binding dialog result that also carries the alarm types chosen with the binding values, exposing
 * them through IAlarmTypeProvider.
 */
using Bellero.Core;
using Bellero.Core.BindingManagement;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.AlarmManagement;
using System.Collections.Generic;

namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableBindingDialogResult : BindingDialogResult, IAlarmTypeProvider
    {
        public VariableBindingDialogResult(IList<Domain.Core.PropertySystem.BindingValue> bindingValues, IList<AlarmType> selectedAlarmTypes) : base(bindingValues)
        {
            // Building this result always sets DialogResult to true.
            DialogResult = true;
            SelectedAlarmTypes = selectedAlarmTypes;
        }

        public IList<AlarmType> SelectedAlarmTypes { get; }
    }
}
