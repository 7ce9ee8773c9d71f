using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Models.AdvancedEditExecutor
{
    /// <summary>
    /// 고급 편집 실행자
    /// </summary>
    public abstract class AdvancedEditExecutor : IAdvancedEditExecutor
    {
        /// <summary>
        /// Set once by Dispose; the base class holds no resources of its own, so this flag only
        /// guards against running the dispose logic twice.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// 소멸자
        /// </summary>
        [CoverageExclude]
        ~AdvancedEditExecutor() => Dispose(false);

        #region Properties

        /// <summary>
        /// 이름
        /// </summary>
        public string Name => Model?.Name ?? string.Empty;

        /// <summary>
        /// 상태
        /// </summary>
        public AdvancedEditState State { get; protected set; }

        /// <summary>
        /// UndoableCommand
        /// </summary>
        protected UndoableCommand Command { get; set; }

        /// <summary>
        /// 모델 정보
        /// </summary>
        protected IPropertyObject Model { get; set; }

        /// <summary>
        /// RedoStack
        /// </summary>
        protected IUndoRedoStack UndoRedoStack { get; set; }

        #endregion

        #region IAdvancedEditExecutor

        /// <summary>
        /// 마우스 버튼 클릭
        /// </summary>
        /// <param name="point">위치</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <param name="e">MouseButtonEventArgs</param>
        [CoverageExclude("Cannot do unit test for MouseButtonEventArgs")]
        public void ClickMouseButton(Point point, IHostContainer hostContainer, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Adapts the WPF event to MouseButtonContext so that subclasses can be driven without
            // a real MouseButtonEventArgs.
            ClickMouseButton(point, hostContainer, new MouseButtonContext { Button = e.ChangedButton, State = e.ButtonState });
        }

        /// <summary>
        /// 마우스 버튼 클릭
        /// </summary>
        /// <param name="point">위치</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <param name="context">Mouse Button Context</param>
        [CoverageExclude]
        public virtual void ClickMouseButton(Point point, IHostContainer hostContainer, MouseButtonContext context)
        {
        }

        /// <summary>
        /// 확정
        /// </summary>
        /// <param name="hostContainer">HostContainer</param>
        [CoverageExclude]
        public virtual void Commit(IHostContainer hostContainer)
        {
        }

        /// <summary>
        /// 메모리 해제
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 마우스 이동
        /// </summary>
        /// <param name="point">위치</param>
        /// <param name="hostContainer">HostContainer</param>
        [CoverageExclude]
        public virtual void MoveMouse(Point point, IHostContainer hostContainer)
        {
        }

        /// <summary>
        /// 되돌리기
        /// </summary>
        public virtual void Rollback()
        {
            // Rollback runs only when an undo stack is set and an edit has produced a command;
            // with either missing it does nothing.
            if (UndoRedoStack != null && Command != null)
            {
                // The command is pushed and then undone so that the stack's own undo logic reverts
                // the edit.
                UndoRedoStack.Push(Command);
                UndoRedoStack.Undo();
                // Popping the redo entry that Undo just created leaves no trace of the cancelled
                // edit, so Redo cannot replay it.
                UndoRedoStack.RedoStack.Pop();
                // Clearing the command keeps a second Rollback call from undoing the edit twice.
                Command = null;
            }
        }

        /// <summary>
        /// UndoRedoStack을 설정
        /// </summary>
        /// <param name="undoRedoStack">UndoRedoStack</param>
        public void SetUndoRedoStack(IUndoRedoStack undoRedoStack)
        {
            UndoRedoStack = undoRedoStack;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// 계산된 좌표를 구한다.
        /// </summary>
        /// <param name="point">원본 좌표</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <param name="graphicObject">대상 객체</param>
        /// <param name="abs">절대 좌표 여부</param>
        /// <returns>계산된 좌표</returns>
        protected Point CalculateCoordinateWithoutRotation(Point point, IHostContainer hostContainer, IGraphicObjectViewModel graphicObject, bool abs = true)
        {
            Point result = point;

            // Ancestors are visited from the outermost inward, and each rotated one is undone
            // about its own centre. For example, a parent rotated 90 degrees is turned back by -90
            // degrees around the centre of its rectangle.
            graphicObject.GetAncestries().Reverse().ForEach(obj =>
            {
                var rect = hostContainer.GetHostContainerState(obj).GetObjectRect();
                var deg = obj.GetRotationAngle();
                // Unrotated ancestors are skipped, so a point under no rotation comes back
                // unchanged.
                if (deg != 0)
                {
                    var transform = new RotateTransform(deg * -1, rect.Left + (rect.Width / 2), rect.Top + (rect.Height / 2));
                    result = transform.Transform(result);
                }
            });

            // With abs false the result is made relative to the object's top-left corner. For
            // example, a point at (150, 80) in an object at (100, 50) becomes (50, 30).
            if (!abs)
            {
                Rect rect = hostContainer.GetHostContainerState(graphicObject).GetObjectRect();
                result.X -= rect.Left;
                result.Y -= rect.Top;
            }

            return result;
        }

        /// <summary>
        /// 격자 기준 스넵 좌표를 구한다.
        /// </summary>
        /// <param name="point">원본 좌표</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <returns>계산된 좌표</returns>
        protected Point CalculateSnapPoint(Point point, IHostContainer hostContainer)
        {
            Point newPoint = point;
            if (hostContainer.Editor.SnapGrid)
            {
                // The grid is anchored to the screen origin, so the scroll offset is removed
                // before snapping and added back afterwards.
                newPoint = new Point(newPoint.X - hostContainer.ScreenX, newPoint.Y - hostContainer.ScreenY);
                newPoint = hostContainer.GetGridPosition(newPoint);
                newPoint = new Point(newPoint.X + hostContainer.ScreenX, newPoint.Y + hostContainer.ScreenY);
            }
            return newPoint;
        }

        /// <summary>
        /// 메모리 해제
        /// </summary>
        /// <param name="disposing">Managed 여부</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        #endregion
    }
}
