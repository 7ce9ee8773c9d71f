using System;
using System.Collections.Generic;
using Bellero.Core.ViewManagement;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>The container of a screen's views (design, local variables, scripts) that shows one of them at a time.</summary>
    public interface IParentContainerViewModel
    {
    }

    /// <summary>A view of a screen shown in the screen's container: it learns its container and the screen it works on.</summary>
    public interface IScreenDesignComponentViewModel
    {
        IParentContainerViewModel ParentContainerViewModel { get; set; }

        HashSet<GlobalView> ApplicableGlobalTools { get; }

        void SetScreenUniqueId(Guid screenUniqueId);
    }
}
