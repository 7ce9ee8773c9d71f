/*
 * Edits a pipe's point graph, whose nodes are IPipePointsElement reached from Root and addressed
 * by integer handle id. Points can be added, inserted, moved and deleted, and branches can be
 * added, copied, pasted, replicated, flipped, rotated and deleted, with CanX queries to check
 * first. The whole path can be scaled, translated and hit-tested, and it exposes its points and
 * drawing commands. DeletePoint and MovePoint default normalOperation to true, while Commit
 * defaults it to false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IPipePointsValue : IDisposable
    {
        bool CanPasteBranch { get; }

        string Commands { get; }

        int[] Points { get; }

        IPipePointsElement Root { get; }

        IPipePointsElement AddBranch(int handleId, double deltaX, double deltaY);

        IPipePointsElement AddPoint(int handleId, double deltaX, double deltaY);

        bool CanDeleteBranch(int handleId);

        bool CanDeletePoint(int handleId);

        bool CanMoveLine(int handleId);

        bool Commit(bool normalOperation = false);

        /// <summary>
        /// CopyBranch returns nothing and PasteBranch names no source, so the implementation must
        /// keep the copied branch between the two calls.
        /// </summary>
        void CopyBranch(int handleId);

        void DeleteBranch(int handleId);

        void DeletePoint(int handleId, bool normalOperation = true);

        IPipePointsElement FindByHandleId(int handleId);

        void FlipBranch(int handleId, bool isVerticalFlip);

        List<object> GetAdditionalPathCommands();

        int GetHandleId(IPipePointsElement element);

        IDictionary<string, object> GetLocation();

        IDictionary<int, Color> GetOptionalLineIdAndColors(int handleId);

        IPipePointsElement InsertPoint(int handleId, double deltaX, double deltaY);

        /// <summary>
        /// When callers omit the radius it defaults to 1.
        /// </summary>
        bool IsHit(Point point, double radius = 1);

        bool MoveLine(int handleId, double deltaX, double deltaY);

        bool MovePoint(int handleId, double deltaX, double deltaY, bool normalOperation = true);

        IPipePointsElement PasteBranch(double pastedPointX, double pastedPointY);

        void PrepareTransform(IPropertyCollection properties);

        void ReplicateBranch(int handleId);

        void RotateBranch(int handleId, bool isClockwise);

        void Scale(double widthRatio, double heightRatio);

        void Translate(double deltaX, double deltaY);
    }
}
