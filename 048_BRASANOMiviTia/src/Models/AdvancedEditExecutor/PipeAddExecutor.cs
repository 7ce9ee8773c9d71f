/*
 * Draws a new pipe point by point. The first left-button release adds the object to the editor,
 * fixes the root at the snapped, unrotated click position, adds a trailing point and creates an
 * AddCommand. Mouse moves then drag the trailing point, and each further left release fixes
 * another point. A right release, once Commands holds more than two entries, deletes the trailing
 * point and reports Edited, so the manager calls Commit to push the command and select the root
 * handle. Edits go to a private clone of "Path;Data", and Update writes a rescaled clone back to
 * the model after each change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Models.MouseBehavior;

#pragma warning disable 1591
namespace BRASANO.MiviTia.Models.AdvancedEditExecutor
{
    /// <summary>
    /// PipeAddExecutor
    /// </summary>
    public class PipeAddExecutor : AdvancedEditExecutor
    {
        #region Constructors

        /// <summary>
        /// Value is a separate clone, so the model's own Data object is never changed; Update
        /// assigns new clones instead.
        /// </summary>
        public PipeAddExecutor(IPropertyObject model)
        {
            this.Model = model;
            if (Model.Properties["Path;Data"] is IPropertyValue value)
            {
                this.Value = value.Clone() as IPipePointsValue;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The root element, whose Left and Top are given to AddPoint as the base of every new
        /// point.
        /// </summary>
        private IPipePointsElement BasedElement { get; set; }

        private IPipePointsElement CurrentElement { get; set; }

        private IGraphicObjectViewModel GraphicObject { get; set; }

        /// <summary>
        /// Snapped, unrotated position of the first click. Every point's MovedX and MovedY are
        /// offsets from it.
        /// </summary>
        private Point RootClickPoint { get; set; }

        private IPipePointsValue Value { get; set; }

        #endregion

        #region IAdvancedEditExecutor

        public override void ClickMouseButton(Point point, IHostContainer hostContainer, MouseButtonContext context)
        {
            // Only button releases change State; presses leave it untouched.
            if (context.State == MouseButtonState.Released)
            {
                if (context.Button == MouseButton.Left)
                {
                    this.State = ClickMouseLeftButton(point, hostContainer);
                }
                else if (context.Button == MouseButton.Right)
                {
                    this.State = ClickMouseRightButton(point, hostContainer);
                }
                else
                {
                    this.State = AdvancedEditState.Canceled;
                }
            }
        }

        public override void Commit(IHostContainer hostContainer)
        {
            // Does nothing before the first click creates the command, or when no stack was set.
            if (UndoRedoStack != null && Command != null)
            {
                int id = Value.GetHandleId(Value.Root);
                var parameter = new MouseBehaviorStateParameter { HandleIndex = id };
                var layer = new SelectLayer(GraphicObject, false);
                // State reads Editing only during the DropSelectAdditionalHandle call and Edited
                // after it.
                this.State = AdvancedEditState.Editing;
                hostContainer.Editor.DropSelectAdditionalHandle(new List<ISelectLayer> { layer }, parameter);
                this.State = AdvancedEditState.Edited;
                // The AddCommand reaches the stack only here. If the edit is canceled instead, the
                // base Rollback pushes it, undoes it and pops it off the redo stack.
                UndoRedoStack.Push(Command);
            }
        }

        public override void MoveMouse(Point point, IHostContainer hostContainer)
        {
            // Moves before the first click, or after the edit ends, are ignored.
            if (this.State == AdvancedEditState.Editing)
            {
                // Snap first, then undo ancestor rotations, so the offset uses the same frame as
                // RootClickPoint. Example: a root at (100,50) and a snapped, unrotated cursor at
                // (130,70) give MovedX 30 and MovedY 20.
                Point currentPoint = CalculateSnapPoint(point, hostContainer);
                currentPoint = CalculateCoordinateWithoutRotation(currentPoint, hostContainer, GraphicObject);

                CurrentElement.MovedX = currentPoint.X - this.RootClickPoint.X;
                CurrentElement.MovedY = currentPoint.Y - this.RootClickPoint.Y;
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
            
            // Canceled here means no pipe exists yet, so this click creates it.
            if (this.State == AdvancedEditState.Canceled)
            {
                GraphicObject = hostContainer.Editor.AddObject(this.Model, false);
                var snapPoint = CalculateSnapPoint(point, hostContainer);
                this.RootClickPoint = CalculateCoordinateWithoutRotation(snapPoint, hostContainer, GraphicObject);
                // Places the new object at the root point with zero width and height.
                hostContainer.Editor.ArrangeAddedObject(this.RootClickPoint, hostContainer.ScreenX, hostContainer.ScreenY, 0, 0);
                int id = 0;
                // Cuts off any chain after the root and zeroes its core coordinates, so the path
                // starts as a single root point.
                Value.Root.Next = null;
                Value.Root.CoreX = 0;
                Value.Root.CoreY = 0;
                this.BasedElement = Value.Root;

                id = Value.GetHandleId(Value.Root);
                // The point added after the root follows the cursor and starts at the root's Left
                // and Top.
                CurrentElement = Value.AddPoint(id, BasedElement.Left, BasedElement.Top);
                Update(GraphicObject);
                
                // Created once, on the first click. Both Commit and Rollback do nothing while this
                // is null.
                Command = new AddCommand(this.Model, hostContainer.Editor.ActiveContainer.Model, hostContainer.Editor.SelectedObjVM);
                response = AdvancedEditState.Editing;
            }
            else if (this.State == AdvancedEditState.Editing)
            {
                // Unlike MoveMouse, this point is not snapped, only unrotated.
                var value = CalculateCoordinateWithoutRotation(point, hostContainer, GraphicObject);
                int id = Value.GetHandleId(CurrentElement);
                // The point that was following the cursor stays where the last move left it. A new
                // trailing point is added after it and placed at this click.
                CurrentElement = Value.AddPoint(id, BasedElement.Left, BasedElement.Top);
                CurrentElement.MovedX = value.X - this.RootClickPoint.X;
                CurrentElement.MovedY = value.Y - this.RootClickPoint.Y;
                Update(GraphicObject);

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
                // With two or fewer entries the result is Canceled, and the manager then rolls the
                // whole addition back.
                if (Value.Commands.Length > 2)
                {
                    int id = Value.GetHandleId(CurrentElement);
                    // Removes the trailing point that followed the cursor, so the pipe ends at the
                    // last clicked point.
                    Value.DeletePoint(id, true);
                    Update(GraphicObject);
                    response = AdvancedEditState.Edited;
                }
            }
            return response;
        }

        /// <summary>
        /// 갱신
        /// </summary>
        /// <param name="obj">ObjectViewModel</param>
        private void Update(IGraphicObjectViewModel obj)
        {
            if (obj != null)
            {
                // Both properties must hold boxed ints, or the unboxing cast throws.
                int width = (int)Model.Properties["Path;Width"];
                int height = (int)Model.Properties["Path;Height"];
                double objWidth = obj.ActualWidth;
                double objHeight = obj.ActualHeight;
                // Scales from displayed size to model size. Example: model width 200 on an object
                // 400 wide gives 0.5. A displayed size of zero gives 0 for that axis.
                double xFactor = objWidth != 0 ? width / objWidth : 0;
                double yFactor = objHeight != 0 ? height / objHeight : 0;

                // Scaling a fresh clone keeps Value in displayed units for later edits.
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
