/*
 * Provides the shared base for explorer move commands, the argument bag they read and the event
 * payload they publish. The base keeps the move arguments and the event manager, both required at
 * construction. It builds the undo-stack description by formatting a localized text with the moved
 * object's name under the invariant culture. MoveCommandArgs checks its references up front, so
 * commands can use them without null checks. SourceId, the preceding-item id, the target id and
 * the current order carry the position data that redo and undo need.
 */
using System;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal abstract class ScreenDesignExplorerMoveCommandBase : UndoCommand
    {
        protected readonly MoveCommandArgs MoveCommandArgs;

        protected readonly IEventManager EventManager;

        /// <summary>
        /// Throws ArgumentNullException for either null argument, so derived commands can use both
        /// fields without checking them.
        /// </summary>
        protected ScreenDesignExplorerMoveCommandBase([NotNull] MoveCommandArgs moveCommandArgs, [NotNull] IEventManager eventManager)
        {
            MoveCommandArgs = moveCommandArgs ?? throw new ArgumentNullException(nameof(moveCommandArgs));
            EventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
        }

        public override string CommandDescription
        {
            get
            {
                // The localized text supplies the format, and MoveCommandArgs.Name fills its first
                // placeholder; if the text has no placeholder, the name is simply ignored.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                        "CMB_UNDOSTACK_MOVE_OBJECT"), MoveCommandArgs.Name);
            }
        }
    }

    internal class MoveCommandArgs
    {
        public MoveCommandArgs(Guid sourceId, [NotNull] string name, int currentOrder, Guid? itemIdBeforeSourceId, Guid? targetId,
            [NotNull] Domain.Core.ScreenDesign.IScreenDesignService service,
            [NotNull] Core.IServiceClientFactory serviceClientFactory, [NotNull] Domain.Core.Common.StoreInfo storeInfo,
            [NotNull] IPatchFactory patchFactory)
        {
            SourceId = sourceId;
            // An empty name is rejected as well as a null one, and both cases throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
            CurrentOrder = currentOrder;
            ItemIdBeforeSourceId = itemIdBeforeSourceId;
            TargetId = targetId;
            Service = service ?? throw new ArgumentNullException(nameof(service));
            ServiceFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            StoreInfo = storeInfo ?? throw new ArgumentNullException(nameof(storeInfo));
            PatchFactory = patchFactory ?? throw new ArgumentNullException(nameof(patchFactory));
        }

        public Guid SourceId { get; }

        /// <summary>
        /// Null when the item had nothing before it; ContentItemMoveCommand uses it as the anchor
        /// when undoing.
        /// </summary>
        public Guid? ItemIdBeforeSourceId { get; }

        public Guid? TargetId { get; }

        public string Name { get; }

        /// <summary>
        /// Order of the item before the move, handed back to the service on undo.
        /// </summary>
        public int CurrentOrder { get; }

        public Domain.Core.Common.StoreInfo StoreInfo { get; }

        public Core.IServiceClientFactory ServiceFactory { get; }

        public Domain.Core.ScreenDesign.IScreenDesignService Service { get; }

        public Domain.Core.Common.IPatchFactory PatchFactory { get; }
    }

    public class ScreenExplorerMovedEventArgs : IEventPayload
    {
        /// <summary>
        /// IsMoveAfterTarget defaults to true when the caller leaves it out.
        /// </summary>
        public ScreenExplorerMovedEventArgs(Guid sourceId, Guid? targetId, bool isMoveAfterTarget = true)
        {
            SourceId = sourceId;
            TargetId = targetId;
            IsMoveAfterTarget = isMoveAfterTarget;
        }

        public Guid SourceId { get; }

        public Guid? TargetId { get; }

        public bool IsMoveAfterTarget { get; }
    }
}
