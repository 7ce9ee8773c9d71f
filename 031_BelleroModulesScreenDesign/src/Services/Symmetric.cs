/*
 * Computes the vertices of a regular polygon or a star inscribed in a width by height box.
 * SetPositions must run before the results are read: it resets the bounds to the box, clamps the
 * node count to 3 through 30, stores the point count in _pos_counter (doubled for a star) and
 * replaces Positions with a new collection. Both calculators read _pos_counter rather than their
 * nodes argument, start at the top center and step clockwise in screen coordinates, widening the
 * Min/Max bounds whenever a point lies outside them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Services
{
    public class Symmetric
    {
        // 最大有効数
        const int MaxCount = 30;
        // 最大有効半径指定(%)
        const int MaxRadius = 100;
        // 最小有効数
        const int MinCount = 3;
        // 最小有効半径指定(%)
        const int MinRadius = 0;
        // 円周率（小数点9桁まで）
        const double PI = 3.141592653;

        // 有効数
        int _pos_counter;
        // 座標
        PointCollection _positions;

        /// <summary>
        /// Bounds of the computed points, reset by SetPositions to 0,0 and width,height before each
        /// calculation.
        /// </summary>
        double maxX;
        double maxY;

        double minX;
        double minY;

        public Symmetric()
        {
            _positions = new PointCollection();
        }

        // X座標最大値
        public double MaxX
        {
            get
            {
                return this.maxX;
            }
        }

        // Y座標最大値
        public double MaxY
        {
            get
            {
                return this.maxY;
            }
        }

        // X座標最小値
        public double MinX
        {
            get
            {
                return this.minX;
            }
        }

        // Y座標最小値
        public double MinY
        {
            get
            {
                return this.minY;
            }
        }

        // 座標取得数
        public int PositionCounter
        {
            get
            {
                return _pos_counter;
            }
        }

        // 座標リスト
        public IList<Point> Positions
        {
            // SetPositions assigns a new collection, so a list obtained earlier keeps the old
            // points.
            get
            {
                return _positions;
            }
        }

        // 対象座標を計算する。
        public void SetPositions(double width, double height, int nodes, int radius, bool isStar)
        {
            minX = 0;
            minY = 0;
            maxX = width;
            maxY = height;

            if (isStar)
            {
                // A star needs an outer tip and an inner point per node, so 5 nodes give 10
                // points.
                _pos_counter = ForceToRange(nodes, MinCount, MaxCount) * 2;
                _positions = Calc_StarPositions(width, height, nodes, radius);
            }
            else
            {
                _pos_counter = ForceToRange(nodes, MinCount, MaxCount);
                _positions = Calc_NormalPositions(width, height, nodes, radius);
            }
        }

        // 正多角形を作る座標配列作成
        private PointCollection Calc_NormalPositions(double width, double height, int nodes, int radius)
        {
            PointCollection posi = new PointCollection();

            double half_width = width / 2;
            double half_height = height / 2;

            // Example: 4 nodes in a 100 by 50 box step 90 degrees and give about (50,0), (100,25),
            // (50,50) and (0,25).
            double rad_section = (2 * PI) / _pos_counter;

            double rad = 0;

            for (int n = 1; n <= _pos_counter; n++)
            {
                double X = (1 + Math.Sin(rad)) * half_width;
                double Y = (1 - Math.Cos((rad))) * half_height;

                if (X < minX) minX = X;
                else if (X > maxX) maxX = X;
                if (Y < minY) minY = Y;
                else if (Y > maxY) maxY = Y;

                rad += rad_section;

                Point p = new Point(X, Y);
                posi.Add(p);
            }

            return posi;
        }

        // 星を作る座標配列作成
        private PointCollection Calc_StarPositions(double width, double height, int nodes, int radius)
        {
            PointCollection posi = new PointCollection();

            double half_width = width / 2;
            double half_height = height / 2;

            double rad_section = (2 * PI) / _pos_counter;
            // The inner radius percentage is clamped to 0 through 100; 0 puts every inner point at
            // the box center.
            double mag = ((double)ForceToRange(radius, MinRadius, MaxRadius)) / 100;

            double rad = 0;

            for (int n = 1; n <= _pos_counter; n++)
            {
                double X;
                double Y;
                // Odd points are outer tips on the full ellipse and even points sit at mag of it;
                // with 5 nodes, radius 50 and a 100 by 100 box, the second point at 36 degrees
                // lands near (64.7, 29.8).
                if (n % 2 == 0)
                {
                    X = (1 + Math.Sin(rad) * mag) * half_width;
                    Y = (1 - Math.Cos((rad)) * mag) * half_height;
                }
                else
                {
                    X = (1 + Math.Sin(rad)) * half_width;
                    Y = (1 - Math.Cos((rad))) * half_height;
                }

                if (X < minX) minX = X;
                else if (X > maxX) maxX = X;
                if (Y < minY) minY = Y;
                else if (Y > maxY) maxY = Y;

                rad += rad_section;

                Point p = new Point(X, Y);
                posi.Add(p);
            }

            return posi;
        }

        // 値を指定の範囲内に制御する。
        private int ForceToRange(int num, int min, int max)
        {
            // For example, 40 with range 3 to 30 gives 30, and 1 gives 3.
            if (num < min)
            {
                return min;
            }
            else if (num > max)
            {
                return max;
            }

            return num;
        }
    }
}
