using System;
using System.Collections.Generic;
using Bellero.PropertyInspector.ViewModels;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public partial class DataLoggingConditionExecutor
    {
        /// <summary>
        /// A group's condition type shows its periodic settings (interlock, frequency, units, condition and trigger
        /// variable) only while it is periodic; an export's or a status output's Enabled lets its settings take input
        /// only while it is on.
        /// </summary>
        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            if (conditionDeterminer is not AbstractPropertyViewModel determiner)
                return;

            switch (recipeConditionType)
            {
                case DataLoggingConditionTypes.ConditionalType:
                    var isPeriodic = Convert.ToInt32(determiner.Data) == (int)ConditionTypes.Periodic;
                    foreach (var property in conditionImpactedProperties)
                    {
                        if (property is AbstractPropertyViewModel abstractPropertyViewModel)
                            SetPropertyVisible(abstractPropertyViewModel, isPeriodic);
                    }

                    break;
                case DataLoggingConditionTypes.ExportData:
                    var isEnabled = Convert.ToBoolean(determiner.Data);
                    conditionImpactedProperties.ForEach(property => property.IsPropertyInputEnabled = isEnabled);
                    break;
            }
        }
    }
}
