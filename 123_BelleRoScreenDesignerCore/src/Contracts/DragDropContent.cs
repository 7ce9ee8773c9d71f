using System;

namespace BelleRo.ScreenDesigner.Core.Contracts
{
    /// <summary>What a drag from a tool chest carries to a screen (or a double click hands to it): the data that makes the elements.</summary>
    public class DragDropContent
    {
        public DragDropContent(IDragDropData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public IDragDropData Data { get; }
    }
}
