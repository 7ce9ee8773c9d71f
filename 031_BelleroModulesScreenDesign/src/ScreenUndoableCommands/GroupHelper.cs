/*
 * Static helpers that move screen objects into and out of groups and keep their positions
 * consistent. Values are built as descriptor dictionaries and turned into properties by the screen
 * operation's property factory. SetGroupLocation runs CalculateGroupRect and then
 * AdjustPropertyObjectsPosition, so a group's children end up stored relative to the group's
 * top-left corner. RetainPosition reverses that shift. RetainLayout and UpdateLayout go through
 * private extension accessors that read "Location;Left" style keys and apply the group's angle to
 * each child. The "original position" helpers save a Left/Top/Width/Height snapshot on an object.
 */
namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using global::Bellero.Infrastructure.Interfaces;
    using global::Bellero.SharedInterfaces.Interfaces;
    using global::BRASANO.MiviTia.Interfaces;

    public static class GroupHelper
    {
        #region Constants

        /// <summary>
        /// Name of the snapshot struct used when the group flag is true; members use the other
        /// name, so a group and its children each keep their own snapshot.
        /// </summary>
        private const string groupOriginalPositionPropertyName = "_GroupOriginalPosition";

        private const string originalPositionPropertyName = "_OriginalPosition";

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Fills in any missing Width or Height from the object's rendered size, so the child keeps
        /// its visible size inside the group. It then moves the model out of the group's parent
        /// collection and into the group.
        /// </summary>
        public static void AddChildToGroup(
            IPropertyObject group,
            IGraphicObjectViewModel obj,
            IScreenOperation screenOperation)
        {
            if (obj.Properties["Width"] == null)
            {
                obj.Properties["Width"] = CreateIntValue(obj.ActualWidth, screenOperation);
            }

            if (obj.Properties["Height"] == null)
            {
                obj.Properties["Height"] = CreateIntValue(obj.ActualHeight, screenOperation);
            }

            // The model must leave the parent's collection before it is added, or it would be
            // listed both beside the group and inside it.
            group.Parent?.PropertyObjects?.Remove(obj.Model);

            group.Add(obj.Model);
        }

        /// <summary>
        /// Adds a zeroed snapshot struct to the object and then fills it with the object's current
        /// location and size.
        /// </summary>
        public static void AddOriginalPositionProperty(
            IPropertyObject obj,
            IScreenOperation screenOperation,
            bool group = false)
        {
            IProperty value = GetDefaultOriginalPositionProperty(
                group ? groupOriginalPositionPropertyName : originalPositionPropertyName,
                screenOperation);
            obj.Properties.Add(value);
            if (value.Value is IPropertyCollectionCore originalPosition)
            {
                SetOriginalPositionProperty(obj, originalPosition, screenOperation);
            }
        }

        /// <summary>
        /// Subtracts the given offset from each object's Location, turning screen coordinates into
        /// coordinates relative to that offset. RetainPosition is the inverse step.
        /// </summary>
        public static void AdjustPropertyObjectsPosition(IEnumerable<IPropertyObject> objects, int left, int top)
        {
            foreach (IPropertyObject propertyObject in objects)
            {
                dynamic location = ((IPropertyCollectionCore)propertyObject.Properties)["Location"];
                location["Left"] -= left;
                location["Top"] -= top;
            }
        }

        /// <summary>
        /// Returns a Rect whose X and Y are the smallest Left and Top, and whose Width and Height
        /// arguments hold the largest right and bottom edges rather than sizes, which is why
        /// SetGroupLocation subtracts X and Y. Example: children at (10,20) sized 30x40 and at
        /// (50,5) sized 10x10 give Rect(10, 5, 60, 60).
        /// </summary>
        public static Rect CalculateGroupRect(
            IPropertyObject group,
            IEnumerable<IGraphicObjectViewModel> objects)
        {
            // An empty group gives an empty Rect even when objects is not empty.
            if (group.PropertyObjects.Count == 0)
            {
                return new Rect();
            }

            int? minLeft = null, minTop = null, maxRight = null, maxBottom = null;
            foreach (IGraphicObjectViewModel child in objects)
            {
                var location = child.Properties["Location"] as IPropertyCollectionCore;
                if (location != null)
                {
                    int left = (int)location["Left"];
                    SetMinValue(ref minLeft, left);
                    int top = (int)location["Top"];
                    SetMinValue(ref minTop, top);

                    // Picks the first view model with the same model, which is the child itself
                    // unless an earlier entry shares that model.
                    IGraphicObjectViewModel objectViewModel = objects.First(x => x.Model == child.Model);

                    #region Reading Width and Height: settings can be set at the final and logical object level only, so the following control is necessary to verify if the object "has settings", so it was a final object, in which case it reads the setting. If not, use instead of the current ActualWidth / Height, using standard settings to make the group bigger than necessary (risk that children, instead, move to the edge).

                    // An explicit Width setting wins; only when it is null is the rendered
                    // ActualWidth used.
                    int width = ((int?)child.Properties["Width"]) ?? objectViewModel.ActualWidth;
                    int nextOfRightEdge = (int)location["Left"] + width;
                    SetMaxValue(ref maxRight, nextOfRightEdge);

                    int height = ((int?)child.Properties["Height"]) ?? objectViewModel.ActualHeight;
                    int nextOfBottom = (int)location["Top"] + height;
                    SetMaxValue(ref maxBottom, nextOfBottom);

                    #endregion
                }
            }

            // Reached when no object had a Location, so there is no edge to measure.
            if (!minLeft.HasValue || !minTop.HasValue || !maxRight.HasValue || !maxBottom.HasValue)
            {
                return new Rect();
            }

            return new Rect(minLeft.Value, minTop.Value, maxRight.Value, maxBottom.Value);
        }

        /// <summary>
        /// Builds an Int descriptor, lets the factory create a property from it, and returns only
        /// that property's value for storing in another slot.
        /// </summary>
        public static IPropertyValue CreateIntValue(int value, IScreenOperation screenOperation)
        {
            var intProperty = new Dictionary<string, dynamic>
                                  {
                                      { "Name", "Property" }, 
                                      { "Type", "Int" }, 
                                      { "Value", value }
                                  };

            return screenOperation.FactoryAggregator.PropertyFactory.GetProperty(intProperty).Value;
        }

        /// <summary>
        /// Describes a Struct property with the given name and four Int members (Left, Top, Width,
        /// Height), all set to 0. It is wrapped in a "Properties" list, the shape
        /// GetPropertiesFromData reads, and the first property created is returned.
        /// </summary>
        public static IProperty GetDefaultOriginalPositionProperty(
            string propertyName,
            IScreenOperation screenOperation)
        {
            var left = new Dictionary<string, dynamic> { { "Name", "Left" }, { "Type", "Int" }, { "Value", 0 } };
            var top = new Dictionary<string, dynamic> { { "Name", "Top" }, { "Type", "Int" }, { "Value", 0 } };
            var width = new Dictionary<string, dynamic> { { "Name", "Width" }, { "Type", "Int" }, { "Value", 0 } };
            var height = new Dictionary<string, dynamic> { { "Name", "Height" }, { "Type", "Int" }, { "Value", 0 } };
            var origPositionProps = new List<dynamic> { left, top, width, height };
            var origPosition = new Dictionary<string, dynamic>
                                   {
                                       { "Name", propertyName }, { "Type", "Struct" }, { "Value", origPositionProps }
                                   };
            var propObj = new Dictionary<string, dynamic> { { "Properties", new List<dynamic> { origPosition } } };

            return screenOperation.FactoryAggregator.PropertyFactory.GetPropertiesFromData(propObj).First();
        }

        /// <summary>
        /// Empties the named snapshot struct and then clears its slot; the group flag chooses which
        /// snapshot is cleared. A null object is ignored.
        /// </summary>
        public static void RemoveOriginalPositionProperty(IPropertyObject obj, bool group = false)
        {
            string originalPosName = group ? groupOriginalPositionPropertyName : originalPositionPropertyName;

            // The members are first copied into a separate list so the struct is not changed while
            // it is being enumerated.
            var listToRemove = new List<IProperty>();
            if (obj != null)
            {
                var origPosition = (IPropertyCollectionValue)((IPropertyCollectionCore)obj.Properties)[originalPosName];
                foreach (IProperty p in origPosition)
                {
                    listToRemove.Add(p);
                }

                foreach (IProperty p in listToRemove)
                {
                    origPosition.Remove(p);
                }

                ((IPropertyCollectionCore)obj.Properties)[originalPosName] = null;
            }
        }

        /// <summary>
        /// Adds the group's Left and Top to the object's Location, turning group-relative
        /// coordinates back into screen coordinates. A null group value counts as 0, and an object
        /// without a Location is left unchanged.
        /// </summary>
        public static void RetainPosition(IPropertyObject obj, IPropertyCollectionCore groupLocation)
        {
            dynamic propObjLocation = ((IPropertyCollectionCore)obj.Properties)["Location"];
            if (propObjLocation == null)
            {
                return;
            }

            propObjLocation["Left"] += groupLocation["Left"] != null ? (int)groupLocation["Left"] : 0;
            propObjLocation["Top"] += groupLocation["Top"] != null ? (int)groupLocation["Top"] : 0;
        }

        /// <summary>
        /// With the example from CalculateGroupRect, the children move to (0,15) and (40,0), the
        /// group is placed at (10,5), and it is given a size of 50x55.
        /// </summary>
        public static void SetGroupLocation(
            IPropertyObject group,
            IEnumerable<IGraphicObjectViewModel> selectedObjects,
            IScreenOperation screenOperation)
        {
            Rect rect = CalculateGroupRect(group, selectedObjects);

            AdjustPropertyObjectsPosition(group.PropertyObjects, (int)rect.X, (int)rect.Y);

            if (group.Properties["Location"] is IPropertyCollectionCore location)
            {
                location["Left"] = (int)rect.X;
                location["Top"] = (int)rect.Y;
            }

            // A missing Width needs a new property value from the factory; an existing one only
            // has its value replaced.
            if (group.Properties["Width"] == null)
            {
                group.Properties["Width"] = CreateIntValue((int)rect.Width - (int)rect.X, screenOperation);
            }
            else
            {
                group.Properties["Width"] = (int)rect.Width - (int)rect.X;
            }

            if (group.Properties["Height"] == null)
            {
                group.Properties["Height"] = CreateIntValue((int)rect.Height - (int)rect.Y, screenOperation);
            }
            else
            {
                group.Properties["Height"] = (int)rect.Height - (int)rect.Y;
            }
        }

        /// <summary>
        /// A null max means no value has been seen yet, so the first value is always taken.
        /// </summary>
        public static void SetMaxValue(ref int? max, int value)
        {
            if (max == null || max < value)
            {
                max = value;
            }
        }

        /// <summary>
        /// A null min means no value has been seen yet, so the first value is always taken.
        /// </summary>
        public static void SetMinValue(ref int? min, int value)
        {
            if (min == null || min > value)
            {
                min = value;
            }
        }

        /// <summary>
        /// Copies Location into the snapshot when the object has one; otherwise the snapshot's Left
        /// and Top stay as they were. The size comes from the Width/Height settings if they exist,
        /// then from the matching selected view model's rendered size, and otherwise from the size
        /// already in the snapshot.
        /// </summary>
        public static void SetOriginalPositionProperty(
            IPropertyObject obj,
            IPropertyCollectionCore originalPosition,
            IScreenOperation screenOperation)
        {
            if (obj.Properties["Location"] is IPropertyCollectionCore location)
            {
                originalPosition["Left"] = location["Left"] ?? 0;
                originalPosition["Top"] = location["Top"] ?? 0;
            }

            int width = 0;
            int height = 0;

            // get width and height from selected object
            var selObj = screenOperation.ScreenInformation.SelectedObjects.FirstOrDefault(x => x.Model == obj);
            if (selObj != null)
            {
                width = (int?)obj.Properties["Width"] ?? selObj.ActualWidth;
                height = (int?)obj.Properties["Height"] ?? selObj.ActualHeight;
            }
            else
            {
                // fallback to original position size when something is wrong or the selection has just been made
                width = (int?)obj.Properties["Width"] ?? (int)originalPosition["Width"];
                height = (int?)obj.Properties["Height"] ?? (int)originalPosition["Height"];
            }

            originalPosition["Width"] = width;
            originalPosition["Height"] = height;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts a child from group-local to screen coordinates, including the group's rotation.
        /// The child's center is rotated about the group's local center by the group angle, and the
        /// child's position is shifted by that move plus the group origin. Example: group at
        /// (100,50), 200x100, angle 90; child at (0,0), 20x20. The center (10,10) rotates to
        /// (140,-40), so the child goes to (230,0) with its angle increased by 90.
        /// </summary>
        internal static void RetainLayout(IPropertyObject obj, IPropertyObject group)
        {
            int left = obj.Left();
            int top = obj.Top();

            // Rotate Center

            Point center = new Rect(
                   left,
                   top,
                   obj.Width(),
                   obj.Height()).Center();
            // The value is handed to RotateTransform, which reads it as degrees.
            int radians = group.Angle();
            Rect groupRect = new Rect(0, 0, group.Width(), group.Height());
            Point anchor = center.Rotate(radians,
                    groupRect.Center());

            // Layout

            // set the position Relative to the Group's origin
            // we will work on top of the value so we can keep the origin the same relative to other members
            double incrementLeft = anchor.X - center.X;
            double incrementTop = anchor.Y - center.Y;
            obj.SetLeft((int)(group.Left() + left + incrementLeft));
            obj.SetTop((int)(group.Top() + top + incrementTop));
            obj.SetAngle(obj.Angle() + radians);
        }

        /// <summary>
        /// Sizes the group to the union of all the given bounds. Each child found in graphicObjects
        /// gets its left and top set from its bounds, and the group's angle is subtracted from its
        /// angle. Children not in the list are left as they are. graphicObjects must not be empty,
        /// since Bounds uses Min and Max.
        /// </summary>
        internal static void UpdateLayout(IPropertyObject group, IEnumerable<GraphicObjectBounds> graphicObjects)
        {
            Rect groupboundsRect = Bounds(graphicObjects.Select(x => x.Bounds));

            group.SetWidth((int)groupboundsRect.Width);
            group.SetHeight((int)groupboundsRect.Height);
            foreach (var child in group.PropertyObjects)
            {
                var objBounds = graphicObjects.FirstOrDefault(i => i.Context.Model == child);
                if (objBounds != null)
                {
                    // When the bounds X equals the context's x, the group's Left is moved to the
                    // union's X and the child is stored relative to it. Otherwise the child is
                    // given the bounds X as it is.
                    if (objBounds.Bounds.X == objBounds.Context.x)
                    {
                        group.SetLeft((int)groupboundsRect.X);
                        child.SetLeft((int)(objBounds.Bounds.X - group.Left()));
                    }
                    else
                    {
                        child.SetLeft((int)objBounds.Bounds.X);
                    }

                    if (objBounds.Bounds.Y == objBounds.Context.y)
                    {
                        group.SetTop((int)groupboundsRect.Y);
                        child.SetTop((int)(objBounds.Bounds.Y - group.Top()));
                    }
                    else
                    {
                        child.SetTop((int)objBounds.Bounds.Y);
                    }

                    child.SetAngle(child.Angle() - group.Angle());
                }
            }
        }

        private static int Angle(this IPropertyObject obj)
        {
            var value = obj.Properties["Angle"] as int?; ;
            return value.HasValue ? (int)value : 0;
        }

        /// <summary>
        /// Enumerable.Min and Max throw on an empty sequence, so at least one rect is required.
        /// </summary>
        private static Rect Bounds(IEnumerable<Rect> rects)
        {
            var x = rects.Min(r => r.X);
            var y = rects.Min(r => r.Y);
            var right = rects.Max(r => r.Right);
            var bottom = rects.Max(r => r.Bottom);
            return new Rect(new Point(x, y), new Point(right, bottom));
        }

        private static Point Center(this Rect rect)
        {
            return new Point(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
        }

        /// <summary>
        /// A missing Height reads as 200, and a value of zero or less reads as 1, so rotation
        /// centers always have a positive size.
        /// </summary>
        private static int Height(this IPropertyObject propObj)
        {
            var value = propObj.Properties["Height"] as int?; ;
            if (value != null)
            {
                return (int)value > 0 ? (int)value : 1;
            }

            return 200;
        }

        private static int Left(this IPropertyObject propObj)
        {
            var value = propObj.Properties["Location;Left"] as int?; ;
            return value.HasValue ? (int)value : 0;
        }

        /// <summary>
        /// Rotates the point clockwise on screen, since y grows downward, by angle degrees about
        /// center.
        /// </summary>
        private static Point Rotate(this Point point, int angle, Point center)
        {
            var t = new RotateTransform(angle, center.X, center.Y);
            return t.Transform(point);
        }

        /// <summary>
        /// Brings any angle into the range 0 to 359. C# remainder keeps the sign of the dividend,
        /// so -30 becomes 360-30=330, 90 becomes 450 and then 90, and 400 skips the branch and
        /// gives 40.
        /// </summary>
        private static void SetAngle(this IPropertyObject propObj, int val)
        {
            if (val < 360)
            {
                val = 360 + (val % -360);
            }

            val %= 360;
            propObj.Properties["Angle"] = val;
        }

        private static void SetHeight(this IPropertyObject propObj, int val)
        {
            propObj.Properties["Height"] = val;
        }

        private static void SetLeft(this IPropertyObject propObj, int val)
        {
            propObj.Properties["Location;Left"] = val;
        }

        private static void SetTop(this IPropertyObject propObj, int val)
        {
            propObj.Properties["Location;Top"] = val;
        }

        private static void SetWidth(this IPropertyObject propObj, int val)
        {
            propObj.Properties["Width"] = val;
        }

        private static int Top(this IPropertyObject propObj)
        {
            var value = propObj.Properties["Location;Top"] as int?; ;
            return value.HasValue ? (int)value : 0;
        }

        /// <summary>
        /// A missing Width reads as 250, and a value of zero or less reads as 1.
        /// </summary>
        private static int Width(this IPropertyObject propObj)
        {
            var value = propObj.Properties["Width"] as int?; ;
            if (value != null)
            {
                return (int)value > 0 ? (int)value : 1;
            }

            return 250;
        }
        #endregion
    }
}
