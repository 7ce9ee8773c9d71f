using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Domain.Core.Scripting
{
    /// <summary>A link from one connection point (and part) of a block to a point (and part) of its target block.</summary>
    public class ScriptBlockConnection
    {
        /// <summary>The unique id of the block the connection leads to.</summary>
        public Guid Target { get; set; }

        /// <summary>The index of the connection point on the block that holds the connection.</summary>
        public int Point { get; set; }

        /// <summary>The index of the connection point on the target block.</summary>
        public int TargetPoint { get; set; }

        /// <summary>The part of the block the point belongs to; empty for the block itself.</summary>
        public string Part { get; set; }

        /// <summary>The part of the target block the target point belongs to; empty for the block itself.</summary>
        public string TargetPart { get; set; }
    }

    /// <summary>The connections of one block.</summary>
    public interface IConnectionsCollection : IReadOnlyCollection<ScriptBlockConnection>
    {
        /// <summary>The connection on the point <paramref name="pointIndex"/>; null when the point is free.</summary>
        ScriptBlockConnection GetByPointIndex(int pointIndex);
    }

    /// <summary>The connections of one block, in the order they were made.</summary>
    public class ConnectionsCollection : Collection<ScriptBlockConnection>, IConnectionsCollection
    {
        public ScriptBlockConnection GetByPointIndex(int pointIndex)
        {
            return this.FirstOrDefault(c => c.Point == pointIndex);
        }
    }

    /// <summary>An item of a screen's script that connects to other items (a script block).</summary>
    public class ScreenItemWithConnections : PropertyObject
    {
        public IConnectionsCollection Connections { get; set; } = new ConnectionsCollection();
    }

    /// <summary>The side of a block a connection point sits on.</summary>
    public enum ConnectionPointPosition
    {
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>A point where a block of a definition can be connected.</summary>
    public class ConnectionPoint
    {
        public ConnectionPointPosition Position { get; set; }

        /// <summary>The distance of the point from the start of its side.</summary>
        public double Margin { get; set; }

        /// <summary>Whether the point takes a block in (true) or plugs into another block (false).</summary>
        public bool Inward { get; set; }
    }

    /// <summary>The connection points of a kind of block, in their index order.</summary>
    public class ConnectionPointCollection : List<ConnectionPoint>
    {
    }
}
