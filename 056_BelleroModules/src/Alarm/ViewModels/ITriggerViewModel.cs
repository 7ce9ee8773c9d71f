/*
 * Declares what an alarm trigger view model exposes: trigger names, an editable variable name, a
 * read-only filter function and OnPropertiesChanged.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.Alarm.ViewModels
{
    public interface ITriggerViewModel
    {
        IEnumerable<string> Triggers { get; }
        string VariableName { get; set; }
        Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc { get; }

        void OnPropertiesChanged();
    }
}
