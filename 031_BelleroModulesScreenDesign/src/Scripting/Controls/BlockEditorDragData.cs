using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);

    /// <summary>A block's drag began; <see cref="CopyData"/> is set when the drag copies the blocks.</summary>
    public class ScriptBlockDragStartedEventArgs : DragStartedEventArgs
    {
        public ScriptBlockDragStartedEventArgs(double horizontalOffset, double verticalOffset)
            : base(horizontalOffset, verticalOffset)
        {
        }

        public BlockDragCopyData CopyData { get; set; }
    }

    /// <summary>One connection to make or break: both items, the connection from each end, and the target's element.</summary>
    public class ConnectionEventData
    {
        public ConnectionEventData(object draggingItem, object targetItem, ConnectionInfo draggingItemConnection, ConnectionInfo targetItemConnection, BlockElement targetElement)
        {
            DraggingItem = draggingItem;
            TargetItem = targetItem;
            DraggingItemConnection = draggingItemConnection;
            TargetItemConnection = targetItemConnection;
            TargetElement = targetElement;
        }

        public object DraggingItem { get; }

        public object TargetItem { get; }

        public ConnectionInfo DraggingItemConnection { get; }

        public ConnectionInfo TargetItemConnection { get; }

        public BlockElement TargetElement { get; }

        /// <summary>Set by a handler that refused the connection.</summary>
        public bool Cancelled { get; set; }
    }

    /// <summary>A block's position for undo.</summary>
    public class ElementPositionUndoData
    {
        public ElementPositionUndoData(object elementId, double left, double top)
        {
            ElementId = elementId;
            Left = left;
            Top = top;
        }

        public object ElementId { get; }

        public double Left { get; }

        public double Top { get; }
    }

    /// <summary>A connection from the element <see cref="ElementId"/>, for undo.</summary>
    public class ConnectionUndoData : ConnectionInfo
    {
        public ConnectionUndoData(object elementId, ConnectionInfo connection)
            : base(connection.TargetElementId, connection.PointIndex, connection.TargetPointIndex, connection.PartName, connection.TargetPartName)
        {
            ElementId = elementId;
        }

        public object ElementId { get; }
    }

    /// <summary>What a drag of blocks changed: the moved ids, sections, positions before and after, and the connections made and broken.</summary>
    public class DragActionData
    {
        public List<object> MovedItemIds { get; } = new List<object>();

        public int OldSectionIndex { get; set; }

        public int NewSectionIndex { get; set; }

        public bool OldSectionRemoved { get; set; }

        public InitialZIndexData InitialZIndexData { get; set; }

        public List<ElementPositionUndoData> OldPositions { get; } = new List<ElementPositionUndoData>();

        public List<ElementPositionUndoData> NewPositions { get; } = new List<ElementPositionUndoData>();

        public List<ConnectionUndoData> AddedConnections { get; } = new List<ConnectionUndoData>();

        public List<ConnectionUndoData> RemovedConnections { get; } = new List<ConnectionUndoData>();

        public void SetInitialPosition(object elementId, double left, double top)
        {
            OldPositions.RemoveAll(p => Equals(p.ElementId, elementId));
            OldPositions.Add(new ElementPositionUndoData(elementId, left, top));
        }

        public void AddNewConnection(object elementId, ConnectionInfo connection)
        {
            AddedConnections.Add(new ConnectionUndoData(elementId, connection));
        }

        public void AddRemovedConnection(object elementId, ConnectionInfo connection)
        {
            RemovedConnections.Add(new ConnectionUndoData(elementId, connection));
        }
    }

    /// <summary>A drag that copies blocks: the target section, the copied blocks, the connection of the first copy and where it goes.</summary>
    public class DragCopyActionData
    {
        public DragCopyActionData(int sectionIndex, IList blocks, ConnectionInfo connectionData, Point? primaryElementPosition)
        {
            SectionIndex = sectionIndex;
            Blocks = blocks;
            ConnectionData = connectionData;
            PrimaryElementPosition = primaryElementPosition;
        }

        public int SectionIndex { get; }

        public IList Blocks { get; }

        public ConnectionInfo ConnectionData { get; }

        public Point? PrimaryElementPosition { get; }
    }
}
