using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public delegate void RequestDragDropObjectEventHandler(object sender, RequestDragDropObjectEventArgs e);
    public delegate void CanConnectEventHandler(object sender, CanConnectEventArgs e);
    public delegate void BlockDropEventHandler(object sender, BlockDropEventArgs e);
    public delegate void SelectedObjectsChangedEventHandler(object sender, SelectedObjectsChangedEventArgs e);
    public delegate void SelectedSectionChangedEventHandler(object sender, RoutedEventArgs e);
    public delegate void DragActionCompletedEventHandler(object sender, DragActionCompletedEventArgs e);
    public delegate void RequestIntelliSenseItemsEventHandler(object sender, RequestIntelliSenseItemsEventArgs e);
    public delegate void BlockIntelliSenseInsertEventHandler(object sender, BlockIntelliSenseInsertEventArgs e);
    public delegate void RequestCreateCopyEventHandler(object sender, RequestCreateCopyEventArgs e);
    public delegate void RequestRemoveTempBlocksEventHandler(object sender, RequestRemoveTempBlocksEventArgs e);

    /// <summary>How the connection bulb lists the blocks it offers: names only, or names with a picture of the block.</summary>
    public enum IntelliSenseView
    {
        NameOnly,
        NameAndVisual
    }

    /// <summary>A block dragged from the tool box onto the editor: its kind and sub kind, and where the mouse took it.</summary>
    public class BlockDragDropData
    {
        public BlockDragDropData(string type, string subType, Point mouseDownPosition)
        {
            Type = type;
            SubType = subType;
            MouseDownPosition = mouseDownPosition;
        }

        public string Type { get; }

        public string SubType { get; }

        public Point MouseDownPosition { get; }
    }

    /// <summary>Asks for the item that previews a dragged block; a handler sets <see cref="BlockTask"/>.</summary>
    public class RequestDragDropObjectEventArgs : RoutedEventArgs
    {
        public RequestDragDropObjectEventArgs(DragEventArgs dragEventArgs, BlockDragDropData dragDropData)
        {
            DragEventArgs = dragEventArgs;
            DragDropData = dragDropData;
        }

        public DragEventArgs DragEventArgs { get; }

        public BlockDragDropData DragDropData { get; }

        public Task<object> BlockTask { get; set; }
    }

    /// <summary>A block dropped on a section (or beside every section); the handler reports the new block's id and section.</summary>
    public class BlockDropEventArgs : RoutedEventArgs
    {
        public BlockDropEventArgs(BlockDragDropData data, object section, Point position)
        {
            Data = data;
            Section = section;
            Position = position;
        }

        public BlockDragDropData Data { get; }

        public object Section { get; }

        public Point Position { get; }

        public Guid? NewObjectId { get; set; }

        public int SectionIndex { get; set; }

        public Task Task { get; set; }
    }

    /// <summary>Asks whether a point of the dragged item may connect to a point of the target item.</summary>
    public class CanConnectEventArgs : RoutedEventArgs
    {
        public CanConnectEventArgs(object draggingItem, object targetItem, int draggingPointIndex, int targetPointIndex, string draggingPartName, string targetPartName)
        {
            DraggingItem = draggingItem;
            TargetItem = targetItem;
            DraggingPointIndex = draggingPointIndex;
            TargetPointIndex = targetPointIndex;
            DraggingPartName = draggingPartName;
            TargetPartName = targetPartName;
        }

        public object DraggingItem { get; }

        public object TargetItem { get; }

        public int DraggingPointIndex { get; }

        public int TargetPointIndex { get; }

        public string DraggingPartName { get; }

        public string TargetPartName { get; }

        public Task<bool> Task { get; set; }
    }

    /// <summary>The selection of the editor changed.</summary>
    public class SelectedObjectsChangedEventArgs : RoutedEventArgs
    {
        public SelectedObjectsChangedEventArgs(IList selectedObjects, object section)
        {
            SelectedObjects = selectedObjects;
            Section = section;
        }

        public IList SelectedObjects { get; }

        public object Section { get; }
    }

    /// <summary>A drag ended: <see cref="Data"/> is a <see cref="DragActionData"/> (a move) or a <see cref="DragCopyActionData"/> (a copy).</summary>
    public class DragActionCompletedEventArgs : RoutedEventArgs
    {
        public DragActionCompletedEventArgs(object data, object draggingItem)
        {
            Data = data;
            DraggingItem = draggingItem;
        }

        public object Data { get; }

        public object DraggingItem { get; }

        public Task Task { get; set; }
    }

    /// <summary>Asks for the blocks that can connect at a point of a block; the handler sets <see cref="IntelliSenseItems"/>.</summary>
    public class RequestIntelliSenseItemsEventArgs : RoutedEventArgs
    {
        public RequestIntelliSenseItemsEventArgs(object block, int pointIndex, string partName, IntelliSenseView view)
        {
            Block = block;
            PointIndex = pointIndex;
            PartName = partName;
            View = view;
        }

        public object Block { get; }

        public int PointIndex { get; }

        public string PartName { get; }

        public IntelliSenseView View { get; }

        public IEnumerable IntelliSenseItems { get; set; }
    }

    /// <summary>An item chosen in the connection bulb, to be added and connected to a point of the target.</summary>
    public class BlockIntelliSenseInsertEventArgs : RoutedEventArgs
    {
        public BlockIntelliSenseInsertEventArgs(object item, object target, object section, int targetPointIndex, string targetPartName)
        {
            Item = item;
            Target = target;
            Section = section;
            TargetPointIndex = targetPointIndex;
            TargetPartName = targetPartName;
        }

        public object Item { get; }

        public object Target { get; }

        public object Section { get; }

        public int TargetPointIndex { get; }

        public string TargetPartName { get; }

        public Task Task { get; set; }
    }

    /// <summary>Asks for copies of blocks in a section; the handler fills <see cref="Copies"/> in <see cref="CopyTask"/>.</summary>
    public class RequestCreateCopyEventArgs : RoutedEventArgs
    {
        public RequestCreateCopyEventArgs(IList blockItemsToCopy, object sectionItem)
        {
            BlockItemsToCopy = blockItemsToCopy;
            SectionItem = sectionItem;
        }

        public IList BlockItemsToCopy { get; }

        public object SectionItem { get; }

        public IList Copies { get; } = new List<object>();

        public Task CopyTask { get; set; }
    }

    /// <summary>The copies shown while a copy was dragged are to be taken out of their section.</summary>
    public class RequestRemoveTempBlocksEventArgs : RoutedEventArgs
    {
        public RequestRemoveTempBlocksEventArgs(int sectionIndex, IList blocks)
        {
            SectionIndex = sectionIndex;
            Blocks = blocks;
        }

        public int SectionIndex { get; }

        public IList Blocks { get; }
    }
}
