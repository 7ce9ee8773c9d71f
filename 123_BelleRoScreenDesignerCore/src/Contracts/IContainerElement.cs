using System;

namespace BelleRo.ScreenDesigner.Core.Contracts
{
    /// <summary>
    /// An element that holds other elements (the screen's root, a group, a panel).
    /// </summary>
    public interface IContainerElement : IElement
    {
        Guid UniqueId { get; }

        ElementCollection Children { get; }

        bool IsGroupObject { get; }

        /// <summary>True when children are placed by Left/Top, false when the container lays them out.</summary>
        bool IsElementPositioningAbsolute { get; }
    }
}
