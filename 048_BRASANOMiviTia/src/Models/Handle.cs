/*
 * A movable point with an id, integer X and Y coordinates, a parent id, a visibility flag and an
 * optional color. The constructors chain, so each longer overload first runs the shorter one and
 * gets its defaults: ParentId -1, visible and no color. It then overrides one more value.
 */
using System.Windows.Media;

namespace BRASANO.MiviTia.Models
{
    public class Handle
    {
        public Handle(int id, int pointX, int pointY)
        {
            this.Id = id;
            this.X = pointX;
            this.Y = pointY;
            this.ParentId = -1;
            this.IsVisible = true;
            this.PointColor = null;
        }

        public Handle(int id, int pointX, int pointY, int parentId)
            : this(id, pointX, pointY)
        {
            this.ParentId = parentId;
        }

        public Handle(int id, int pointX, int pointY, int parentId, bool isVisible)
            : this(id, pointX, pointY, parentId)
        {
            this.IsVisible = isVisible;
        }

        public Handle(int id, int pointX, int pointY, int parentId, bool isVisible, Color? branchColor)
            : this(id, pointX, pointY, parentId, isVisible)
        {
            // A null argument keeps the null color already set by the constructor chain.
            if (branchColor != null)
            {
                this.PointColor = branchColor;
            }
        }

        public int Id { get; set; }

        public bool IsVisible { get; set; }

        public int ParentId { get; set; }

        public Color? PointColor { get; private set; }

        public int X { get; set; }

        public int Y { get; set; }

        /// <summary>
        /// Builds the copy through the four-argument constructor, so it carries the id, the
        /// coordinates and the parent id.
        /// </summary>
        public Handle Clone()
        {
            return new Handle(Id, X, Y, ParentId);
        }
    }
}
