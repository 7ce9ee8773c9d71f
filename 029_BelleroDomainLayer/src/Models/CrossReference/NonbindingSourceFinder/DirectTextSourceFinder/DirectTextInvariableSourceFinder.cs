/*
 * Searches variables for the searched text in the properties that the direct-text configuration
 * lists for each variable type. FindSource reads the configuration entry whose ScopeType is
 * "Variable" and picks the variables of each listed type. For each listed property name it passes
 * them to FindSourceInVariable, which filters by text and hands the matches to
 * CreateReferenceItemForVariables to raise.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    public class DirectTextInvariableSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly IVariableService _variableService;

        internal DirectTextInvariableSourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(targetService)
        {
            _eventHandler = eventHandler;
            _variableService = targetService.VariableService;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem)) return;
            // Only the first entry with ScopeType "Variable" is used; if there is none, nothing is
            // searched.
            var directText = DirectTextJsonData.DirectText.FirstOrDefault(x => x.ScopeType == "Variable");
            if (directText is null) return;
            foreach (var variableDirectTextItem in directText.PropertyObject)
            {
                if (token.IsCancellationRequested) return;
                // A variable matches when its VariableType name equals the configured Type string
                // exactly. The list is built once per type, so every configured property scans the
                // same set.
                var matchedVariables = _variableService.Variables.Where(x => x.VariableType.ToString() == variableDirectTextItem.Type).ToList();
                foreach (var property in variableDirectTextItem.Properties)
                {
                    // The break ends the property loop; the outer loop's check then returns.
                    if (token.IsCancellationRequested) break;
                    FindSourceInVariable(matchedVariables, property.PropertyName, nonbindingSourceParameterItem, token);
                }
            }
        }

        /// <summary>
        /// Raises one reference item per variable, passing the property name and the variable's
        /// InitialValue as the shown value. Null factory results are not raised, and the loop stops
        /// at cancellation even partway through the sequence.
        /// </summary>
        private void CreateReferenceItemForVariables(string property, IEnumerable<IVariable> matchedVariables, CancellationToken token)
        {
            foreach (var variable in matchedVariables)
            {
                if (token.IsCancellationRequested) return;
                var referenceItem = NonReferenceItemFactory.GetReferenceItem(variable, property, variable.InitialValue);

                if (!(referenceItem is null))
                {
                    RaiseSearchItemFound(referenceItem, _eventHandler);
                }
            }
        }

        /// <summary>
        /// Keeps the variables whose value for the named property, converted with ToString,
        /// contains NonbindingData (ordinal, case-sensitive). The filter is lazy and runs while
        /// CreateReferenceItemForVariables iterates, so a cancellation there also stops further
        /// filtering.
        /// </summary>
        private void FindSourceInVariable(IEnumerable<IVariable> variables, string property, NonbindingSourceParameterItem nonbindingSourceParameterItem,
            CancellationToken token)
        {
            var filteredVariables = variables.Where(x => x.Properties[property].ToString().Contains(nonbindingSourceParameterItem.NonbindingData));
            CreateReferenceItemForVariables(property, filteredVariables, token);
        }
    }
}
