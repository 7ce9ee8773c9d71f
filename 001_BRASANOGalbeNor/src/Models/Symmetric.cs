/*
 * Computes the vertices of a regular polygon or star inscribed in the ellipse that fills a
 * width-by-height box, plus integer minimum and maximum coordinates. Points start at top centre
 * and advance clockwise in screen coordinates, where y grows downward. For a star, outer and inner
 * points alternate, and the inner ones are pulled toward the centre by the inner-radius
 * percentage.
 */
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;

namespace BRASANO.GalbeNor.Models
{
    internal class Symmetric
    {
        #region - fields -

        #region - bound -
        private const int IR_MAX = 100;
        private const int IR_MIN = 0;
        private const int NODE_MAX = 30;
        private const int NODE_MIN = 3;

        #endregion - bound -

        #endregion - fields -

        #region - Properties -

        public int InnerRadius { get; private set; }
        public int MaxX { get; private set; }
        public int MaxY { get; private set; }
        public int MinX { get; private set; }
        public int MinY { get; private set; }
        public int PosCounter { get; private set; }
        public IList<Point> Positions { get; private set; }

        #endregion - Properties -

        /// <summary>
        /// The three entries must be present with exactly these types, since unboxing a missing or
        /// differently typed value throws.
        /// </summary>
        public Symmetric(int width, int height, IPropertyCollectionCore symmetric)
        {
            var starShape = (bool)symmetric["StarShape"];
            var numberOfNodes = (int)symmetric["NumberOfNodes"];
            InnerRadius = (int)symmetric["InnerRadius"];
            SetPostions(width, height, numberOfNodes, InnerRadius, starShape);

        }

        #region - private funcs -

        /// <summary>
        /// Clamps into min..max; for example, 45 with 3..30 gives 30, and 1 gives 3.
        /// </summary>
        private int forceToRange(int value, int min, int max)
        {
            if (value >= min)
            {
                if (value <= max)
                {
                    return value;
                }
                else
                {
                    return max;
                }
            }
            else
            {
                return min;
            }
        }

        private void SetPostions(int width, int height, int numberOfNodes, int innerRadius, bool starShape)
        {
            MinX = width;
            MinY = height;
            MaxX = 0;
            MaxY = 0;
            double x, y;

            // Node count is clamped, then doubled for a star, so there are between 3 and 60
            // points.
            PosCounter = forceToRange(numberOfNodes, NODE_MIN, NODE_MAX);
            if (starShape)
            {
                PosCounter *= 2;
            }
            Positions = new List<Point>();
            double halfX = width / 2.0;
            double halfY = height / 2.0;
            // Angle step between points; for 4 nodes it is a quarter turn.
            double fRad = 2 * Math.PI / PosCounter;
            // Inner radius is a percentage clamped to 0..100, so 50 places inner points halfway to
            // the centre.
            double ratio = forceToRange(innerRadius, 0, IR_MAX) / 100.0;
            double fa = 0.0;
            x = y = 0.0;
            // For example, a 100-by-100 box with 4 nodes and no star gives (50, 0), (100, 50),
            // (50, 100) and (0, 50), up to floating-point error.
            for (int i = 1; i <= PosCounter; i++)
            {
                if (starShape)
                {
                    // Odd counts, starting with the first at angle 0, are outer points; even
                    // counts are inner points.
                    if (i % 2 == 0)
                    {
                        x = (1 + Math.Sin(fa) * ratio) * halfX;
                        y = (1 - Math.Cos(fa) * ratio) * halfY;

                    }
                    else
                    {
                        x = (1 + Math.Sin(fa)) * halfX;
                        y = (1 - Math.Cos(fa)) * halfY;
                    }
                }
                else
                {
                    x = (1 + Math.Sin(fa)) * halfX;
                    y = (1 - Math.Cos(fa)) * halfY;
                }
                // Extremes are stored truncated to int, with Min starting at the box size and Max
                // at 0.
                if (MinX > x)
                {
                    MinX = (int)x;
                }
                else if (MaxX < x)
                {
                    MaxX = (int)x;
                }
                if (MinY > y)
                {
                    MinY = (int)y;
                }
                else if (MaxY < y)
                {
                    MaxY = (int)y;
                }
                fa += fRad;
                Positions.Add(new Point(x, y));
            }
        }

        #endregion - private funcs -

    }
}
