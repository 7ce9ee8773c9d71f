/*
 * A snapping point on a script block: a 10 by 10 hit square around a point, an area id, a plus or
 * minus polarity, the block it is linked to, and an optional check on which blocks may attach.
 * Connectable decides whether two connectors snap, by their area ids, polarity, link state and
 * whether their inflated squares overlap. Offset makes a moved copy, and UpdatePosition moves the
 * square in place.
 */
using System;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Models
{
    public class Connector
    {
        private const int HIT_RADIUS = 5;
        private Func<AbstractBlock, bool> validateBlock;

        public Connector(ConnectAreaId areaId, bool isPlus, Point point)
        {
            AreaId = areaId;
            IsPlus = isPlus;
            // The square is centred on the point. For example, (20, 40) gives Rect(15, 35, 10,
            // 10).
            Area = new Rect(point.X - HIT_RADIUS, point.Y - HIT_RADIUS, HIT_RADIUS * 2, HIT_RADIUS * 2);
        }

        public Connector(ConnectAreaId areaId, bool isPlus, Point point, Func<AbstractBlock, bool> func)
        {
            AreaId = areaId;
            IsPlus = isPlus;
            Area = new Rect(point.X - HIT_RADIUS, point.Y - HIT_RADIUS, HIT_RADIUS * 2, HIT_RADIUS * 2);
            validateBlock = func;
        }

        public Rect Area { get; private set; }

        public ConnectAreaId AreaId { get; private set; }

        public AbstractBlock ConnectedBlock { get; set; }

        public bool IsConnected
        {
            get { return ConnectedBlock != null; }
        }

        public bool IsPlus { get; private set; }

        public static Connector Offset(Connector source, double pointX, double pointY)
        {
            // Adding 5 back recovers the centre before shifting, and the copy keeps the link and
            // the check. For example, a centre of (20, 40) offset by (100, 0) becomes (120, 40).
            return new Connector(source.AreaId, source.IsPlus, new Point(source.Area.Left + 5 + pointX, source.Area.Top + 5 + pointY))
            {
                ConnectedBlock = source.ConnectedBlock,
                validateBlock = source.validateBlock
            };
        }

        public bool Connectable(Connector target)
        {
            // Connectors of the same polarity never snap.
            if (IsPlus == target.IsPlus) return false;

            if ((AreaId == ConnectAreaId.Top && target.AreaId == ConnectAreaId.Bottom) ||
                (AreaId == ConnectAreaId.Bottom && target.AreaId == ConnectAreaId.Top))
            {
                // Top and Bottom pair even when already connected. Each square is inflated by 2,
                // so edges up to 4 apart still count as touching.
                return !Rect.Intersect(Rect.Inflate(Area, 2, 2), Rect.Inflate(target.Area, 2, 2)).IsEmpty;
            }

            //BlockとParameterPlaceHolder(If文の入れ子)を繋げる箇所
            if ((AreaId == ConnectAreaId.Top && target.AreaId == ConnectAreaId.ParameterBottom) && !IsConnected && !target.IsConnected)
            {
                return !Rect.Intersect(Rect.Inflate(Area, 2, 2), Rect.Inflate(target.Area, 2, 2)).IsEmpty;
            }

            // This relies on ConnectAreaId order: every id at or after Left is a side connector,
            // and side connectors snap only when both are free.
            if (AreaId >= ConnectAreaId.Left && target.AreaId >= ConnectAreaId.Left && !IsConnected && !target.IsConnected)
            {
                return !Rect.Intersect(Rect.Inflate(Area, 2, 2), Rect.Inflate(target.Area, 2, 2)).IsEmpty;
            }

            return false;
        }

        public bool InvalidBlock(AbstractBlock target)
        {
            // With no check, every block is accepted.
            if (validateBlock == null || validateBlock(target)) return false;

            // A rejected block is nudged 10 right and 10 down as a side effect, in addition to
            // returning true.
            target.Left += 10;
            target.Top += 10;
            return true;
        }

        public void UpdatePosition(Point point)
        {
            // The same 10 by 10 square as the constructors, centred on the new point.
            Area = new Rect(point.X - HIT_RADIUS, point.Y - HIT_RADIUS, 10, 10);
        }
    }
}
