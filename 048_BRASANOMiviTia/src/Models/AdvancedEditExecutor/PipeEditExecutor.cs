/*
 * Adds points or a branch to an existing pipe. The constructor snapshots the model's Data and
 * Commands as the undo baseline and clones Data as the working value. The first MouseMove does the
 * setup: it reads "StateParameter", "OperationKey" and "HandleIndex" from Parameters, inserts the
 * new element, builds an AdditionalHandlerCommand and switches to Editing. Later moves drag the
 * current element, and left releases fix it and add another. A right release that leaves enough
 * new points deletes the trailing one and reports Edited. Commit then rebuilds the command from
 * the final values, pushes it and selects the root handle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Models;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Models.MouseBehavior;

#pragma warning disable 1591
namespace BRASANO.MiviTia.Models.AdvancedEditExecutor
{
    /// <summary>
    /// PipeEditExecutor
    /// </summary>
    public class PipeEditExecutor : AdvancedEditExecutor
    {
        #region Constructors

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="obj">ObjectViewModel</param>
        /// <param name="parameters">실행 변수들</param>
        public PipeEditExecutor(IGraphicObjectViewModel obj, IDictionary<string, object> parameters)
        {
            // obj is read without a null check, so it must be non-null.
            this.Model = obj.Model;
            // Both snapshots are clones taken before any change. They serve as OldValue in the
            // undo commands, and OriginalData is also the point-count baseline for right clicks.
            this.OriginalData = ((IPropertyValue)(Model.Properties["Path;Data"])).Clone();
            // First throws InvalidOperationException if the model has no Path property or Path has
            // no Commands child.
            this.OriginalCommands = this.Model.Properties.First(x => x.Name.Equals("Path")).Children.First(x => x.Name.Equals("Commands")).Value.Clone();
            if (Model.Properties["Path;Data"] is IPropertyValue value)
            {
                // Working copy kept apart from OriginalData, so the baseline stays unchanged while
                // points are added.
                this.Value = value.Clone() as IPipePointsValue;
            }
            this.GraphicObject = obj;
            this.Parameters = parameters;
        }
        
        #endregion
        
        #region Properties

        private IPipePointsElement CurrentElement { get; set; }

        private IGraphicObjectViewModel GraphicObject { get; set; }

        private IPropertyValue OriginalCommands { get; set; }
        
        private IPropertyValue OriginalData { get; set; }

        private IDictionary<string, object> Parameters { get; set; }
   
        /// <summary>
        /// Read from Parameters on the first move. Its ClickPoint is the origin for a new branch.
        /// </summary>
        private IMouseBehaviorStateParameter StateParameter { get; set; }

        private IPipePointsValue Value { get; set; }
        
        /// <summary>
        /// Starts empty so that Equals calls before the first move do not fail on null.
        /// </summary>
        private string OperationKey { get; set; } = string.Empty;

        #endregion

        #region IAdvancedEditExecutor

        public override void ClickMouseButton(Point point, IHostContainer hostContainer, MouseButtonContext context)
        {
            // Only button releases change State; presses leave it untouched.
            if (context.State == MouseButtonState.Released)
            {
                if (context.Button == MouseButton.Left)
                {
                    State = ClickMouseLeftButton(point, hostContainer);
                }
                else if (context.Button == MouseButton.Right)
                {
                    State = ClickMouseRightButton(point, hostContainer);
                }
                else
                {
                    State = AdvancedEditState.Canceled;
                }
            }
        }

        public override void Commit(IHostContainer hostContainer)
        {
            // A command exists only after the first move. It is rebuilt because Update has since
            // replaced the model's Data and Commands objects, so the first-move NewValue is out of
            // date.
            if (Command != null)
            {
                Command = CreateCommand(hostContainer);
                // Pushed only when a stack was set.
                this.UndoRedoStack?.Push(Command);
            }

            // Runs even when no command was made, dropping the selection onto the root's handle.
            int id = Value.GetHandleId(Value.Root);
            var parameter = new MouseBehaviorStateParameter { HandleIndex = id };
            var layer = new SelectLayer(GraphicObject, false);
            hostContainer.Editor.DropSelectAdditionalHandle(new List<ISelectLayer> { layer }, parameter);
        }

        public override void MoveMouse(Point point, IHostContainer hostContainer)
        {
            // Canceled here means setup has not run yet. This block runs once and ends by setting
            // Editing.
            if (State == AdvancedEditState.Canceled)
            {
                // Scales from model size to displayed size, the inverse of Update, so Value is
                // edited in displayed units. Example: Width 200 shown 400 wide gives 2, and
                // Update's 0.5 maps it back. A model size of zero gives 0.
                int width = (int)Model.Properties["Path;Width"];
                int height = (int)Model.Properties["Path;Height"];
                double objWidth = GraphicObject.ActualWidth;
                double objHeight = GraphicObject.ActualHeight;
                double xFactor = width != 0 ? objWidth / width : 0;
                double yFactor = height != 0 ? objHeight / height : 0;
                Value.Scale(xFactor, yFactor);

                // Each entry must exist and hold the cast type, or this throws.
                StateParameter = (IMouseBehaviorStateParameter)Parameters["StateParameter"];
                OperationKey = (string)Parameters["OperationKey"];
                int handleIndex = (int)Parameters["HandleIndex"];
                // Add operations insert a point after the handle at 0,0. The Editing block below
                // moves it to the cursor in the same call.
                if (OperationKey.Equals("ADD_POINT") || OperationKey.Equals("ADD_POINT_CONTINUOUSLY"))
                {
                    CurrentElement = Value.AddPoint(handleIndex, 0, 0);
                }
                else
                {
                    // A branch starts at the original click, relative to the object's top-left.
                    // The snapped point is used if it still hits the path, otherwise the raw
                    // click.
                    var snapPoint = CalculateSnapPoint(StateParameter.ClickPoint, hostContainer);
                    var value = CalculateCoordinateWithoutRotation(snapPoint, hostContainer, GraphicObject, false);
                    
                    if (!Value.IsHit(value))
                    {
                        value = CalculateCoordinateWithoutRotation(StateParameter.ClickPoint, hostContainer, GraphicObject, false);
                    }
                    CurrentElement = Value.AddBranch(handleIndex, value.X, value.Y);
                    // AddBranch returns the element that owns the branch. Its Branch element is
                    // the one that follows the cursor.
                    CurrentElement = CurrentElement.Branch;
                }
                Update(GraphicObject);

                // Built with the original values as OldValue and the values after this first
                // Update as NewValue. Commit replaces it with a command built from the final
                // values.
                string operationName = hostContainer.Editor.LocalizeOperationName(GraphicObject, OperationKey);
                List<UndoableCommand> commands = new List<UndoableCommand>();
                var curPath = Model.Properties["Path;Data"] as IPropertyValue;
                var propData = Model.Properties.First(x => x.Name.Equals("Path")).Children.First(x => x.Name.Equals("Data"));
                // If the editor has no factory, both property commands are skipped and the command
                // wraps an empty list.
                if (hostContainer.Editor.CreateUndoableCommand != null)
                {
                    var commandArgs = new UndoableCommandArgs
                    {
                        Type = "CommonUpdatePropertyCommand",
                        PropertyObject = Model,
                        Property = propData,
                        OldValue = OriginalData,
                        NewValue = curPath,
                    };
                    commands.Add(hostContainer.Editor.CreateUndoableCommand(commandArgs));
                }

                var curCommands = Model.Properties["Path;Commands"] as IPropertyValue;
                var propCommands = Model.Properties.First(x => x.Name.Equals("Path")).Children.First(x => x.Name.Equals("Commands"));
                if (hostContainer.Editor.CreateUndoableCommand != null)
                {
                    var commandArgs = new UndoableCommandArgs
                    {
                        Type = "CommonUpdatePropertyCommand",
                        PropertyObject = Model,
                        Property = propCommands,
                        OldValue = OriginalCommands,
                        NewValue = curCommands,
                    };
                    commands.Add(hostContainer.Editor.CreateUndoableCommand(commandArgs));
                }

                // Setting Command here lets Rollback restore the original path if the edit is
                // canceled.
                Command = new AdditionalHandlerCommand(commands, hostContainer.Editor.SelectedObjVM)
                {
                    Description = operationName
                };
                this.State = AdvancedEditState.Editing;
            }

            // Also runs right after setup, so the new element jumps to the cursor on that same
            // move.
            if (State == AdvancedEditState.Editing)
            {
                Point currentPoint = CalculateSnapPoint(point, hostContainer);
                currentPoint = CalculateCoordinateWithoutRotation(currentPoint, hostContainer, GraphicObject, false);
                
                // The offset is the object-relative point itself; no root point is subtracted,
                // unlike in PipeAddExecutor.
                CurrentElement.MovedX = currentPoint.X;
                CurrentElement.MovedY = currentPoint.Y;
                Update(GraphicObject);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 마우스 왼쪽 버튼 클릭
        /// </summary>
        /// <param name="point">위치</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <returns>상태</returns>
        private AdvancedEditState ClickMouseLeftButton(Point point, IHostContainer hostContainer)
        {
            AdvancedEditState response = AdvancedEditState.Canceled;

            // Before setup, a left release stays Canceled, which makes the manager clear the
            // executor.
            if (State == AdvancedEditState.Canceled)
            {
                response = this.State;
            }
            else if (State == AdvancedEditState.Editing)
            {
                // The current element's position is read before adding. The new point starts there
                // and only follows the cursor from the next move.
                int id = Value.GetHandleId(CurrentElement);
                int x = CurrentElement.Left;
                int y = CurrentElement.Top;

                this.CurrentElement = Value.AddPoint(id, 0, 0);
                this.CurrentElement.MovedX = x;
                this.CurrentElement.MovedY = y;
                this.Update(GraphicObject);

                response = AdvancedEditState.Editing;
            }

            return response;
        }
        
        /// <summary>
        /// 마우스 오른쪽 버튼 클릭
        /// </summary>
        /// <param name="point">위치</param>
        /// <param name="hostContainer">HostContainer</param>
        /// <returns>상태</returns>
        private AdvancedEditState ClickMouseRightButton(Point point, IHostContainer hostContainer)
        {
            AdvancedEditState response = AdvancedEditState.Canceled;
            if (this.State == AdvancedEditState.Editing)
            {
                // 포인트 혹은 분기 노드 생성 시에만 우클릭 지원
                int cmd_len = OperationKey.Equals("ADD_BRANCH") ? 2 : 1;
                // Requires more new entries than the minimum, so the trailing point can be dropped
                // and something still remains. Example: a path with 5 original entries needs at
                // least 8 for ADD_BRANCH or 7 otherwise. With fewer, Canceled makes the manager
                // roll back.
                if (Value.Commands.Length - ((IPipePointsValue)OriginalData).Commands.Length > cmd_len)
                {
                    int id = Value.GetHandleId(CurrentElement);
                    // Removes the trailing point, and Edited then lets the manager call Commit.
                    Value.DeletePoint(id, true);
                    Update(GraphicObject);
                    response = AdvancedEditState.Edited;
                }
            }
            return response;
        }
        
        /// <summary>
        /// 현재 속성 값으로 명령 생성
        /// </summary>
        /// <param name="hostContainer">HostContainer</param>
        /// <returns>명령</returns>
        private AdditionalHandlerCommand CreateCommand(IHostContainer hostContainer)
        {
            // Uses the OperationKey stored on the first move.
            string operationName = hostContainer.Editor.LocalizeOperationName(GraphicObject, OperationKey);
            List<UndoableCommand> commands = new List<UndoableCommand>();
            // With no factory, the returned command wraps an empty list.
            if (hostContainer.Editor.CreateUndoableCommand != null)
            {
                var propData = Model.Properties.First(x => x.Name.Equals("Path")).Children.First(x => x.Name.Equals("Data"));
                // NewValue reads the current Data object, which the last Update put in place.
                commands.Add(hostContainer.Editor.CreateUndoableCommand(new UndoableCommandArgs
                {
                    Type = "CommonUpdatePropertyCommand",
                    PropertyObject = Model,
                    Property = propData,
                    OldValue = OriginalData,
                    NewValue = Model.Properties["Path;Data"] as IPropertyValue,
                }));

                var propCommands = Model.Properties.First(x => x.Name.Equals("Path")).Children.First(x => x.Name.Equals("Commands"));
                commands.Add(hostContainer.Editor.CreateUndoableCommand(new UndoableCommandArgs
                {
                    Type = "CommonUpdatePropertyCommand",
                    PropertyObject = Model,
                    Property = propCommands,
                    OldValue = OriginalCommands,
                    NewValue = Model.Properties["Path;Commands"] as IPropertyValue,
                }));
            }

            return new AdditionalHandlerCommand(commands, hostContainer.Editor.SelectedObjVM)
            {
                Description = operationName
            };
        }

        /// <summary>
        /// 갱신
        /// </summary>
        /// <param name="obj">ObjectViewModel</param>
        private void Update(IGraphicObjectViewModel obj)
        {
            if (obj != null)
            {
                // Both properties must hold boxed ints. The factors map displayed size back to
                // model size, the inverse of the scaling on the first move, and a displayed size
                // of zero gives 0.
                int width = (int)Model.Properties["Path;Width"];
                int height = (int)Model.Properties["Path;Height"];
                double objWidth = obj.ActualWidth;
                double objHeight = obj.ActualHeight;
                double xFactor = objWidth != 0 ? width / objWidth : 0;
                double yFactor = objHeight != 0 ? height / objHeight : 0;

                // Scaling a fresh clone keeps Value in displayed units for later moves.
                if ((Value as IPropertyValue)?.Clone() is IPipePointsValue value)
                {
                    value.Scale(xFactor, yFactor);
                    Model.Properties["Path;Commands"] = value.Commands;
                    Model.Properties["Path;Data"] = value;
                }
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
