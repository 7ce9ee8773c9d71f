/*
 * Fixed snapshot of an object's size, top-left corner, margin, angle and extra handle points. It
 * also holds a rotation center that the constructor computes once.
 */
using System.Collections.Generic;
using System.Windows;

using BRASANO.MiviTia.Interfaces;

namespace BRASANO.MiviTia.Models
{
    public class ObjectLocation : IObjectLocation
    {
        public ObjectLocation(int width, int height, TopLeft topLeft, Margin margin, int angle, IList<Handle> additionalLocations)
        {
            this.Width = width;
            this.Height = height;
            this.TopLeft = topLeft;
            this.Margin = margin;
            this.Angle = angle;
            // Both halves use integer division: a top-left of (10, 20) with size 101 × 50 gives a
            // center of (60, 45).
            this.RotateCenter = new Point(topLeft.X + width / 2, topLeft.Y + height / 2);
            this.AdditionalLocations = additionalLocations;
        }

        public IList<Handle> AdditionalLocations { get; private set; }

        public int Angle { get; private set; }
        public int Height { get; private set; }
        public Margin Margin { get; private set; }

        public Point RotateCenter { get; private set; }

        public TopLeft TopLeft { get; private set; }
        public int Width { get; private set; }
    }
}
