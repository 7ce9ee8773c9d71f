using System;
using System.Collections.Generic;
using Bellero.Core.ViewManagement;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>The view model that holds the components of one screen's document (the screen, its scripts, its local variables) and shows one at a time.</summary>
    public interface IParentContainerViewModel
    {
    }

    /// <summary>A component of a screen's document: its container hands it the container and the screen before showing it, and shows the global tools it names.</summary>
    public interface IScreenDesignComponentViewModel
    {
        HashSet<GlobalView> ApplicableGlobalTools { get; }

        IParentContainerViewModel ParentContainerViewModel { get; set; }

        void SetScreenUniqueId(Guid screenUniqueId);
    }
}
