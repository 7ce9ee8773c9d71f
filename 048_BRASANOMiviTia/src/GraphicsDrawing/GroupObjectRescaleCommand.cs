/*
 * Builds and replays an undoable rescale of a group object. After a group's size changes, it
 * refits the group to the bounding box of its children and moves the children so that box starts
 * at zero. It also rewrites the stored original-position collections that hold each object's
 * geometry divided by the scale. The first redo starts at the group and moves up through each
 * parent that has a _GroupOriginalPosition collection; every property change is applied as it is
 * made and collected into one composite command, which later redos and undos replay. A command
 * merged in backward is replayed before that composite and undone after it, and both directions
 * flag the whole top group as rescaling while they run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.ScriptServices.Services;
using Bellero.SharedInterfaces.Extensions;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.GraphicsDrawing
{
    public class GroupObjectRescaleCommand : UndoableCommand
    {
        private readonly IPropertyObject graphicObj;
        /// <summary>
        /// Null until the first redo produces at least one change; once set, redo replays it
        /// instead of computing the rescale again.
        /// </summary>
        private UndoableCommand internalCommand;
        /// <summary>
        /// Set only by BackwardMergeWith; a second merge replaces the first, so at most one
        /// predecessor is held.
        /// </summary>
        private UndoableCommand previousCommand;
        private readonly IScreenViewModel screen;

        public GroupObjectRescaleCommand(
            IPropertyObject group,
            IScreenViewModel screen
        )
        {
            Description = "Scale" + group.Name;
            graphicObj = group;
            this.screen = screen;

            // forward commands must be empty
            previousCommand = null;
            internalCommand = null;
        }

        public bool ExistInternalCommand => internalCommand != null;

        public override bool BackwardMergeWith(UndoableCommand cmd)
        {
            // Merging is refused until this command has recorded changes; the merged command's
            // description then replaces this one.
            if (cmd == null || internalCommand == null)
                return false;
            previousCommand = cmd;
            Description = cmd.Description;
            return true;
        }

        protected override void ConcreteRedo()
        {
            SetRescalingState(true);
            // restore command if exists
            if (internalCommand != null)
            {
                // redo previous rescale
                previousCommand?.Redo(false);
                // redo current rescale
                internalCommand.Redo(false);
            }
            else
            {
                // Each sub-command is already applied when MakeCommands creates it, so building
                // the list performs the rescale; if nothing changed, internalCommand stays null
                // and the next redo computes again.
                var commands = new List<UndoableCommand>();
                MakeCommands(graphicObj, commands);
                if (commands.Any())
                    internalCommand = new CompositeCommand(commands);
            }

            SetRescalingState(false);
        }

        protected override void ConcreteUndo()
        {
            SetRescalingState(true);
            // Reverse of the redo order: this command's changes are undone before the merged
            // predecessor's.
            internalCommand?.Undo(false);
            previousCommand?.Undo(false);
            SetRescalingState(false);
        }

        /// <summary>
        /// Returns the four corners of the rectangle at (left, top) with the given size, rotated by
        /// angle degrees about the point (width/2, height/2) as given, not offset by left and top;
        /// callers use only the minimum X and Y of the result.
        /// </summary>
        private static IList<Point> RotatedObjectPoints(
            double left,
            double top,
            double width,
            double height,
            double angle)
        {
            var pt = new RotateTransform(angle, width/ 2, height / 2);
            return new List<Point>
            {
                pt.Transform(new Point(left, top)),
                pt.Transform(new Point(left + width, top)),
                pt.Transform(new Point(left + width, top + height)),
                pt.Transform(new Point(left, top + height))
            };
        }

        /// <summary>
        /// Resizes the group to the children's bounding box and moves its Location; at angle 0 the
        /// move is (minX, minY), which cancels the (-minX, -minY) shift Rescale then applies to the
        /// children.
        /// </summary>
        private void AdjustGroup(
          IPropertyObject container,
          int minX,
          int minY,
          int maxX,
          int maxY,
          double scaleX,
          double scaleY,
          IList<UndoableCommand> commands)
        {
            // The cast expects Angle to hold a boxed int, in degrees as RotateTransform takes it.
            var angle = (int)container.Properties["Angle"];
            var size = ObjectSize(container);
            var width = (int)size.Width;
            var height = (int)size.Height;
            // The new size is the bounding box; offsetX and offsetY are how far its right and
            // bottom edges lie past the old right and bottom edges, negative when inside.
            var minusWidth = maxX - minX;
            var minusHeight = maxY - minY;
            var offsetX = maxX - width;
            var offsetY = maxY - height;
            // Example: angle 0, width 120, height 70, children box (10,5)-(110,65) gives Width
            // 100, Height 60, offsetX -10, offsetY -5, and the Location moves by (10, 5).
            ChangeIntProperty(commands, container, container.Properties, "Width", (minusWidth).ToInt());
            ChangeIntProperty(commands, container, container.Properties, "Height", (minusHeight).ToInt());
            var org = container.Properties["_GroupOriginalPosition"] as IPropertyCollectionCore;
            // The stored unscaled size is the new size divided by the current scale, so the ratio
            // between them is kept.
            ChangeOriginalPositionProperty(commands, container, "_GroupOriginalPosition", "Width", (minusWidth / scaleX).ToInt());
            ChangeOriginalPositionProperty(commands, container, "_GroupOriginalPosition", "Height", (minusHeight / scaleY).ToInt());
            // The four rotated unit directions, clamped with Math.Max(0, ...), weight which box
            // edges move the group's origin at this angle.
            var trans = new RotateTransform(angle,0,0);
            var leftTop = trans.Transform(new Point(1,0));
            var rightBottom = trans.Transform(new Point(0,1));
            var rightTop = trans.Transform(new Point(-1,0));
            var leftBottom = trans.Transform(new Point(0,-1));
            // At 0 degrees only leftTop=(1,0) and rightBottom=(0,1) have positive parts, so
            // deltaX=minX and deltaY=minY; at 180 degrees only rightTop=(1,0) and leftBottom=(0,1)
            // do, so deltaX=-offsetX and deltaY=-offsetY.
            var deltaX = minX * Math.Max(0,leftTop.X) + minY * Math.Max(0, rightBottom.X) - offsetX * Math.Max(0,rightTop.X) - offsetY * Math.Max(0, leftBottom.X);
            var deltaY = minX * Math.Max(0, leftTop.Y) + minY * Math.Max(0, rightBottom.Y) - offsetX * Math.Max(0, rightTop.Y) - offsetY * Math.Max(0, leftBottom.Y);
            // Without a Location collection left and top stay 0 and the Left/Top changes below are
            // skipped, as ChangeIntProperty ignores a null target.
            double left = 0;
            double top = 0;
            var loc = container.Properties["Location"] as IPropertyCollectionCore;
            if (loc != null)
            {
                left += ((int?)loc["Left"] ?? 0) + deltaX;
                top += ((int?)loc["Top"] ?? 0) + deltaY;
            }
            // The difference between the top-left points of the rotated old-size and new-size
            // rectangles is added to the location; at angle 0 both are (left, top), so the
            // adjustment is zero.
            var rotatedOrig = RotatedObjectPoints(left, top, width, height, angle);
            Point origLefttop = new Point(rotatedOrig.Min(p => p.X), rotatedOrig.Min(p => p.Y));
            var rotated = RotatedObjectPoints(left, top, minusWidth, minusHeight, angle);
            Point lefttop = new Point(rotated.Min(p => p.X), rotated.Min(p => p.Y));
            var adjustX = origLefttop.X - lefttop.X;
            var adjustY = origLefttop.Y - lefttop.Y;
            ChangeIntProperty(commands, container, loc, "Left", (left + adjustX).ToInt());
            ChangeIntProperty(commands, container, loc, "Top", (top + adjustY).ToInt());
            // The group's unscaled position moves by the same total shift divided by the scale; a
            // missing _GroupOriginalPosition member counts as 0 through Convert.ToInt32(null).
            ChangeOriginalPositionProperty(commands, container, "_GroupOriginalPosition", "Left", (Convert.ToInt32(org?["Left"], CultureInfo.CurrentCulture) + (deltaX + adjustX) / scaleX).ToInt());
            ChangeOriginalPositionProperty(commands, container, "_GroupOriginalPosition", "Top", (Convert.ToInt32(org?["Top"], CultureInfo.CurrentCulture) + (deltaY + adjustY) / scaleY).ToInt());
        }

        /// <summary>
        /// Records a change of one integer property in target as an UpdatePropertyCommand and
        /// applies it at once, so later reads in the same pass see the new value.
        /// </summary>
        private void ChangeIntProperty(
            IList<UndoableCommand> commands,
            IPropertyObject obj,
            IPropertyCollectionCore target,
            string propName,
            int newValue)
        {
            if (target == null)
                return;

            if (target[propName] == null)
            {
                ChangeNullToIntProperty(commands, obj, target, propName, newValue);
                return;
            }

            // Equals on the boxed stored value matches only a stored int with the same value.
            if (target[propName].Equals(newValue))
                return;

            // First throws if no member of target has this name.
            var property = target.First(x => x.Name == propName);
            var oldValue = property.Value;
            // The value object comes from the global script function GetIntValue; if the global
            // table lacks it, the command gets null as its new value.
            var newPropVal = GetIntValue(ScriptAccessService.Instance.GetGlobal(""), newValue);

            var command = new UpdatePropertyCommand(
                obj,
                property,
                oldValue,
                newPropVal);
            // Applied now, since the composite built from this list is replayed only after an
            // undo.
            command.Redo(false);
            commands.Add(command);
        }

        /// <summary>
        /// Same as ChangeIntProperty but records null as the old value, so undoing it puts null
        /// back.
        /// </summary>
        private void ChangeNullToIntProperty(
            IList<UndoableCommand> commands,
            IPropertyObject obj,
            IPropertyCollectionCore target,
            string propName,
            int newValue)
        {
            var property = target.First(x => x.Name == propName);
            var newPropVal = GetIntValue(ScriptAccessService.Instance.GetGlobal(""), newValue);
            var command = new UpdatePropertyCommand(
                obj,
                property,
                null,
                newPropVal);
            command.Redo(false);
            commands.Add(command);
        }

        /// <summary>
        /// Changes one member of a nested collection such as _OriginalPosition, addressed by the
        /// dotted path target.propName, through an UpdateGroupObjectPropertyCommand that is applied
        /// and recorded at once.
        /// </summary>
        private void ChangeOriginalPositionProperty(
            IList<UndoableCommand> commands,
            IPropertyObject obj,
            string target,
            string propName,
            int newValue)
        {
            var names = target + "." + propName;
            var property = obj.FindProperty(names);

            if (property == null || property.Value.Equals(newValue))
                return;

            // The leaf holds a clone while the parent collection's member is written, then gets
            // its old value back, so the write happens while newVal is installed and the command
            // receives both objects.
            var oldVal = property.Value;
            property.Value = null;
            var newVal = oldVal.Clone();
            property.Value = newVal;
            // If target does not resolve to a collection, nothing is written and the command is
            // still built and redone with the clone.
            var pro = obj.FindProperty(target)?.Value as IPropertyCollectionCore;
            if (pro != null)
            {
                pro[propName] = newValue;
            }

            property.Value = oldVal;

            var command = new UpdateGroupObjectPropertyCommand(
                obj,
                target + "." + propName,
                oldVal,
                newVal);
            command.Redo(false);
            commands.Add(command);
        }

        /// <summary>
        /// Bounding box of the direct children from each child's Location and ObjectSize, returned
        /// as (left, top, right, bottom); a child without Location counts as at (0, 0).
        /// </summary>
        private Tuple<int, int, int, int> ContainerRect(IPropertyObject container)
        {
            int? minX = null;
            int? minY = null;
            // The maxima start at 2, so right and bottom are never below 2; with no children the
            // result is (0, 0, 2, 2).
            int? maxX = 2;
            int? maxY = 2;

            container.PropertyObjects.ForEach(x =>
            {
                var loc = x.Properties["Location"] as IPropertyCollectionCore;
                var left = Convert.ToInt32(loc?["Left"], CultureInfo.CurrentCulture);
                SetMinValue(ref minX, left);
                var top = Convert.ToInt32(loc?["Top"], CultureInfo.CurrentCulture);
                SetMinValue(ref minY, top);
                var size = ObjectSize(x);
                var right = left + (int)size.Width;
                SetMaxValue(ref maxX, right);
                var bottom = top + (int)size.Height;
                SetMaxValue(ref maxY, bottom);
            });

            return new Tuple<int, int, int, int>(minX.GetValueOrDefault(),
                minY.GetValueOrDefault(),
                maxX.GetValueOrDefault(),
                maxY.GetValueOrDefault());
        }

        /// <summary>
        /// Current size over the size stored in _GroupOriginalPosition, e.g. 200x100 over 100x50
        /// gives (2, 2); division is in double, so a missing or zero stored size gives infinity or
        /// NaN rather than an exception.
        /// </summary>
        private Tuple<double, double> ContainerScale(IPropertyObject obj)
        {
            var size = ObjectSize(obj);
            var org = obj.Properties["_GroupOriginalPosition"] as IPropertyCollectionCore;
            var origWidth = Convert.ToDouble(org?["Width"], CultureInfo.CurrentCulture);
            var scaleX = size.Width / origWidth;
            var origHeight = Convert.ToDouble(org?["Height"], CultureInfo.CurrentCulture);
            var scaleY = size.Height / origHeight;

            return new Tuple<double, double>(scaleX, scaleY);
        }

        /// <summary>
        /// Returns null when there is no script table or it lacks GetIntValue.
        /// </summary>
        private IPropertyValue GetIntValue(IScriptTable script, int value)
        {
            if (script != null && script.ContainsKey("GetIntValue"))
            {
                return script.Invoke("GetIntValue", value)
                    .ToValue<IPropertyValue>();
            }

            return null;
        }

        /// <summary>
        /// Rescales one container, rewrites each child's original position, then repeats for the
        /// parent; the recursion stops at the first ancestor without a _GroupOriginalPosition
        /// collection.
        /// </summary>
        private void MakeCommands(IPropertyObject container, IList<UndoableCommand> commands)
        {
            if (!(container.Properties["_GroupOriginalPosition"] is IPropertyCollectionCore))
                return;

            var rect = ContainerRect(container); // left, top, right, bottom
            // Read before Rescale, because AdjustGroup overwrites the Width and Height this ratio
            // is taken from.
            var scale = ContainerScale(container); // X, Y
            Rescale(container, rect.Item1, rect.Item2, rect.Item3, rect.Item4, scale.Item1, scale.Item2, commands);

            container.PropertyObjects.ForEach(x =>
            {
                SetOriginalPosition(container, x, commands);
            });

            MakeCommands(container.Parent, commands);
        }

        /// <summary>
        /// Reads a size property, falling back to the Desired entry for that type in the script's
        /// Settings mapping and then to defaultSize; negative results become 0.
        /// </summary>
        private int ObjectLength(IPropertyObject obj, string type, int defaultSize)
        {
            object length = obj.Properties[type];

            // check setting value
            if (length == null)
            {
                var settings = ((dynamic)obj.Script)["Settings"].Mapping() as IDictionary<string, object>;
                // If Settings maps to no dictionary, length stays null and converts to 0.
                if (settings != null)
                {
                    if (!settings.TryGetValue("Desired" + type, out length))
                        length = defaultSize;
                }
            }

            var result = Convert.ToInt32(length, CultureInfo.CurrentCulture);
            return result <= 0 ? 0 : result;
        }

        private Size ObjectSize(IPropertyObject obj)
        {
            // Without a Width or Height property or a Settings entry, the size is 100 by 50.
            var width = ObjectLength(obj, "Width", 100);
            var height = ObjectLength(obj, "Height", 50);
            return new Size(width, height);
        }

        /// <summary>
        /// Refits the container, then for each child stores its unscaled geometry and moves it so
        /// the children's box starts at (0, 0).
        /// </summary>
        private void Rescale(IPropertyObject container, int minX, int minY, int maxX, int maxY,
            double scaleX, double scaleY, IList<UndoableCommand> cmds)
        {
            AdjustGroup(container, minX, minY, maxX, maxY, scaleX, scaleY, cmds);

            container.PropertyObjects.ForEach(x =>
            {
                var loc = x.Properties["Location"] as IPropertyCollectionCore;
                // change original left, top and find the difference with parent between original left and left
                var orgLeft = Convert.ToInt32(loc?["Left"], CultureInfo.CurrentCulture);
                var orgTop = Convert.ToInt32(loc?["Top"], CultureInfo.CurrentCulture);
                ChangeOriginalPositionProperty(cmds, x, "_OriginalPosition", "Left", (orgLeft / scaleX).ToInt());
                ChangeOriginalPositionProperty(cmds, x, "_OriginalPosition", "Top", (orgTop / scaleY).ToInt());

                var size = ObjectSize(x);
                ChangeOriginalPositionProperty(cmds, x, "_OriginalPosition", "Width", (size.Width / scaleX).ToInt());
                ChangeOriginalPositionProperty(cmds, x, "_OriginalPosition", "Height", (size.Height / scaleY).ToInt());

                // Example: orgLeft 30, minX 10, scaleX 2 sets original Left to 15 above, Location
                // Left to 20 here, and original Left to 15 - 5 = 10 below, which is 20 / 2.
                var left = orgLeft - minX;
                var top = orgTop - minY;
                ChangeIntProperty(cmds, x, loc, "Left", left);
                ChangeIntProperty(cmds, x, loc, "Top", top);

                // Reads back the values written just above; this relies on each change being
                // applied as soon as it is recorded.
                var orgPosHolder = x.Properties["_OriginalPosition"] as IPropertyCollectionCore;
                ChangeOriginalPositionProperty(cmds, x, "_OriginalPosition", "Left",
                    (Convert.ToInt32(orgPosHolder?["Left"], CultureInfo.CurrentCulture) - minX / scaleX).ToInt());
                ChangeOriginalPositionProperty(cmds, x, "_OriginalPosition", "Top",
                    (Convert.ToInt32(orgPosHolder?["Top"], CultureInfo.CurrentCulture) - minY / scaleY).ToInt());
            });

            // The container's own _OriginalPosition moves by the box offset and takes the box
            // size, both divided by the scale.
            var orgHolder = container.Properties["_OriginalPosition"] as IPropertyCollectionCore;
            if (orgHolder != null)
            {
                ChangeOriginalPositionProperty(cmds, container, "_OriginalPosition", "Left", ((int)orgHolder["Left"] + minX / scaleX).ToInt());
                ChangeOriginalPositionProperty(cmds, container, "_OriginalPosition", "Width", ((maxX - minX) / scaleX).ToInt());
                ChangeOriginalPositionProperty(cmds, container, "_OriginalPosition", "Top", ((int)orgHolder["Top"] + minY / scaleY).ToInt());
                ChangeOriginalPositionProperty(cmds, container, "_OriginalPosition", "Height", ((maxY - minY) / scaleY).ToInt());
            }
        }

        private void SetMaxValue(ref int? max, int value)
        {
            // A null maximum is replaced by the first value.
            if (!max.HasValue || max < value)
            {
                max = value;
            }
        }

        private void SetMinValue(ref int? min, int value)
        {
            // A null minimum is replaced by the first value.
            if (!min.HasValue || min > value)
            {
                min = value;
            }
        }

        /// <summary>
        /// Recomputes each child's unscaled Left, Top, Width and Height from its current Location
        /// and size; it does nothing for a container without _GroupOriginalPosition or a child
        /// without _OriginalPosition.
        /// </summary>
        private void SetOriginalPosition(IPropertyObject container, IPropertyObject child, IList<UndoableCommand> cmds)
        {
            var org = container.Properties["_GroupOriginalPosition"] as IPropertyCollectionCore;
            if (org == null)
                return;

            if (!(child.Properties["_OriginalPosition"] is IPropertyCollectionCore))
                return;

            // find new scale ratio because this object can be manipulated after manipulating group
            var origWidth = (int)org["Width"];
            // The int casts expect boxed ints; the double cast keeps the ratio fractional, e.g.
            // 150 / (double)100 = 1.5.
            var scaleX = (int)container.Properties["Width"] / (double)origWidth;
            var origHeight = (int)org["Height"];
            var scaleY = (int)container.Properties["Height"] / (double)origHeight;

            var loc = child.Properties["Location"] as IPropertyCollectionCore;
            var size = ObjectSize(child);
            ChangeOriginalPositionProperty(cmds, child, "_OriginalPosition", "Left", (Convert.ToInt32(loc?["Left"], CultureInfo.CurrentCulture) / scaleX).ToInt());
            ChangeOriginalPositionProperty(cmds, child, "_OriginalPosition", "Top", (Convert.ToInt32(loc?["Top"], CultureInfo.CurrentCulture) / scaleY).ToInt());
            ChangeOriginalPositionProperty(cmds, child, "_OriginalPosition", "Width", (size.Width / scaleX).ToInt());
            ChangeOriginalPositionProperty(cmds, child, "_OriginalPosition", "Height", (size.Height / scaleY).ToInt());
        }

        /// <summary>
        /// Sets the flag on the topmost group that contains this object and on all its descendants,
        /// not only on this group.
        /// </summary>
        private void SetRescalingState(bool rescaling)
        {
            var group = GraphicObjectHelper.FindViewModel(screen, graphicObj);
            GraphicObjectHelper.SetRescalingState(GraphicObjectHelper.GetTopGroupObject(group).DescendantsAndSelf(), rescaling);
        }
    }
}
