/*
 * Holds at most one edit executor at a time, passes mouse clicks and moves to it, and acts on the
 * state the executor reports after each event. Flash handles that state: Editing redraws the first
 * selected object, Edited commits and then clears the executor, and Canceled clears it and returns
 * the editor to Resizing selection mode. SetExecutor builds an executor from the "ExecutorName"
 * parameter and hands it the undo/redo stack stored earlier by SetUndoRedoStack. The stack must
 * therefore be set before the executor for the executor to receive it. Replacing the executor
 * through the Executor property disposes the old one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Models.AdvancedEditExecutor
{
    /// <summary>
    /// AdvancedEditManager
    /// </summary>
    public class AdvancedEditManager : IAdvancedEditManager
    {
        #region Members

        /// <summary>
        /// Null when no edit is in progress; State then reports Canceled.
        /// </summary>
        private IAdvancedEditExecutor _executor;
        /// <summary>
        /// Handed to each executor that SetExecutor creates. A later SetUndoRedoStack never reaches
        /// the current executor, because that method clears the executor first.
        /// </summary>
        private IUndoRedoStack _undoRedoStacks;

        #endregion

        #region Properties

        /// <summary>
        /// 집행자 존재 여부
        /// </summary>
        public bool HasExecutor => _executor != null;

        /// <summary>
        /// 이름
        /// </summary>
        public string Name => Executor?.Name ?? string.Empty;

        /// <summary>
        /// 상태
        /// </summary>
        public AdvancedEditState State => HasExecutor ? _executor.State : AdvancedEditState.Canceled;

        /// <summary>
        /// 집행자
        /// </summary>
        private IAdvancedEditExecutor Executor
        {
            get => _executor;
            set
            {
                // Every assignment disposes the outgoing executor, including assigning null.
                _executor?.Dispose();
                _executor = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 집행자를 초기화 한다.
        /// </summary>
        public void ClearExecutor()
        {
            // Rollback runs for Editing and Canceled. With no executor, State also reads Canceled,
            // but the null-conditional call then does nothing. An Edited executor is not rolled
            // back, because Flash commits it just before calling this.
            if (this.State == AdvancedEditState.Editing || this.State == AdvancedEditState.Canceled)
            {
                Executor?.Rollback();
            }
            Executor = null;
        }

        /// <summary>
        /// 마우스 버튼 클릭
        /// </summary>
        /// <param name="point">위치</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <param name="e">MouseButtonEventArgs</param>
        public AdvancedEditState ClickMouseButton(Point point, IHostContainer hostContainer, MouseButtonEventArgs e)
        {
            // With no executor the result stays Canceled, so Flash still resets the selection
            // mode.
            AdvancedEditState response = AdvancedEditState.Canceled;
            if (HasExecutor)
            {
                _executor.ClickMouseButton(point, hostContainer, e);
                response = _executor.State;
            }
            // The executor is passed as it was before Flash runs. Flash may commit and clear it,
            // so one click can both end the edit and drop the executor.
            Flash(response, hostContainer, _executor);
            return response;
        }

        /// <summary>
        /// 마우스 이동
        /// </summary>
        /// <param name="point">위치</param>
        /// <param name="hostContainer">HostContainer</param>
        public void MoveMouse(Point point, IHostContainer hostContainer)
        {
            AdvancedEditState response = AdvancedEditState.Canceled;
            if (HasExecutor)
            {
                // While the executor has not started (Canceled), the point is hit-tested against
                // the host visual with its drag-over callback before the executor sees the move.
                if (_executor.State == AdvancedEditState.Canceled && hostContainer is Visual visual)
                {
                    VisualTreeHelper.HitTest(visual, null, hostContainer.DragOverCallback, new PointHitTestParameters(point));
                }

                // If the executor is still Canceled after this move, Flash clears it. An executor
                // must switch itself to Editing on a move or it is discarded here.
                _executor.MoveMouse(point, hostContainer);
                response = _executor.State;
            }
            Flash(response, hostContainer, _executor);
        }
        
        /// <summary>
        /// 집행자를 설정
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="obj">ObjectViewModel</param>
        /// <param name="parameters">변수들</param>
        public void SetExecutor(IPropertyObject model, IGraphicObjectViewModel obj, IDictionary<string, object> parameters)
        {
            // CreateExecutor returns null for names it does not know. That null then replaces and
            // disposes any current executor.
            var executor = CreateExecutor(model, obj, parameters);
            executor?.SetUndoRedoStack(_undoRedoStacks);
            Executor = executor;
        }
 
        /// <summary>
        /// UndoRedoStack을 설정
        /// </summary>
        /// <param name="undoRedoStack">UndoRedoStack</param>
        public void SetUndoRedoStack(IUndoRedoStack undoRedoStack)
        {
            // Clearing first rolls back an Editing executor against the old stack before the new
            // stack is stored.
            ClearExecutor();
            _undoRedoStacks = undoRedoStack;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 상태에 따른 화면 갱신
        /// </summary>
        /// <param name="status">상태</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <param name="executor">실행자</param>
        private void Flash(AdvancedEditState status, IHostContainer hostContainer, IAdvancedEditExecutor executor)
        {
            // While editing, only the first selected object is redrawn, if any.
            if (status == AdvancedEditState.Editing)
            {
                hostContainer.Editor.SelectedObjects.FirstOrDefault()?.Draw();
            }
            else if (status == AdvancedEditState.Edited)
            {
                // Commit runs before ClearExecutor. The state is Edited here, so ClearExecutor
                // disposes the executor without a rollback.
                executor?.Commit(hostContainer);
                ClearExecutor();
                hostContainer.Editor.SelectedObjects.FirstOrDefault()?.Draw();
                hostContainer.Editor.CurrentSelectionMode = ObjectSelectionMode.Resizing;
            }
            else if (status == AdvancedEditState.Canceled)
            {
                // Rolls back any command the executor built, then disposes it.
                ClearExecutor();
                hostContainer.Editor.CurrentSelectionMode =  ObjectSelectionMode.Resizing;
            }
        }

        /// <summary>
        /// 집행자 생성
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="obj">ObjectViewModel</param>
        /// <param name="parameters">변수들</param>
        /// <returns>IAdvancedEditExecutor</returns>
        private IAdvancedEditExecutor CreateExecutor(IPropertyObject model, IGraphicObjectViewModel obj, IDictionary<string, object> parameters)
        {
            // The entry must exist and hold a string, or the lookup or the cast throws.
            // PipeAddExecutor receives only the model, while PipeEditExecutor receives the
            // existing view model and all parameters.
            switch ((string)parameters["ExecutorName"])
            {
                case "PipeAddExecutor":
                    return new PipeAddExecutor(model);
                case "PipeEditExecutor":
                    return new PipeEditExecutor(obj, parameters);
            }
            return null;
        }

        #endregion
    }
}
