/*
 * Scans the script operations of one screen model for string constants that contain the searched
 * text, and reports each hit as a reference item. Derived finders pass in a screen that is already
 * resolved. This method neither loads nor releases that screen, so managing its lifetime stays
 * with the caller.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using System.Linq;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    /// Base functions to find direct text in scripts
    /// </summary>
    public abstract class BaseDirectTextScriptsSourceFinder : BaseNonbindingSourceFinder
    {
        public BaseDirectTextScriptsSourceFinder(ITargetService targetService) : base(targetService)
        {
        }

        /// <summary>
        /// Walks every root operation and flattens it into nodes. It keeps each ConstantToken whose
        /// SelectedConstantType is "String" and whose Value is a string containing NonbindingData.
        /// string.Contains is ordinal and case-sensitive, so "Press Start" matches "Start" but not
        /// "start".
        /// </summary>
        protected void FindScriptSource(IScreenModel screen, NonbindingSourceParameterItem nonbindingSourceParameterItem, IEventPublisher eventHandler,
            CancellationToken cancellationToken)
        {
            foreach (var b in screen.RootOperations)
            {
                if (cancellationToken.IsCancellationRequested)
                    return;
                foreach (var constantToken in b.Flatten().Select(x => x.Token).OfType<ConstantToken>().Where(x =>
                {
                    if (!x.SelectedConstantType.Equals("String")) return false;
                    return x.Value is string strValue && strValue.Contains(nonbindingSourceParameterItem.NonbindingData);
                }))
                {
                    // The filter is lazy, so breaking here stops scanning the rest of this
                    // operation; the outer check then returns before the next operation.
                    if (cancellationToken.IsCancellationRequested) break;
                    var referenceItem = NonReferenceItemFactory.GetScriptReferenceItem(screen, constantToken);

                    // A null result from the factory is skipped, so only mapped items are raised.
                    if (!(referenceItem is null))
                    {
                        RaiseSearchItemFound(referenceItem, eventHandler);
                    }
                }
            }
        }
    }
}
