/*
 * Carries everything a Screen Explorer property command needs: the services and factories, the
 * edited object and property, its old and new values, and where it lives.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using Bellero.Core;
    using Domain.Core.Common;
    using Domain.Core.ScreenDesign;

    internal class ScreenExplorerUpdateCommandArgs
    {
        public IScreenDesignService Service { get; set; }

        public Guid ObjectId { get; set; }

        public string ObjectName { get; set; }

        public ObjectType ObjectType { get; set; }

        public string PropertyFullName { get; set; }

        public object OldValue { get; set; }

        public object NewValue { get; set; }

        public IPatchFactory PatchFactory { get; set; }

        public IServiceClientFactory ServiceFactory { get; set; }

        /// <summary>
        /// Nullable; it is passed as given to ApplyPatchesAsync and to the navigation arguments.
        /// </summary>
        public Guid? ScreenId { get; set; }

        public StoreInfo StoreInfo { get; set; }

        public string ViewKey { get; set; }
    }
}
