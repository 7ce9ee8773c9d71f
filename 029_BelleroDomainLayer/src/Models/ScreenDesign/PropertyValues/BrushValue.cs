using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    /// <summary>
    /// Represents a value of a brush property.
    /// </summary>
    [Serializable]
    public class BrushValue : IBrushValue, IGradientBrush, IEquatable<BrushValue>, INotifyPropertyChanged, IDisposable, IEnumerable<IProperty>
    {
        /// <summary>
        /// Raised when an error occurs while processing input from a UI component.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<ErrorIdentifierArgs> NotifyError;
                  
        #region Public properties

        /// <summary>
        /// Gets the draw back brush.
        /// </summary>
        [CoverageExclude]
        public Brush BackBrush
        {
            get
            {
                return BrushFactoryHelper.CreateBrush(this.Type, this.contents, this.IsColorIndex);
            }
        }

        /// <summary>
        /// Gets the draw back dash style.
        /// </summary>
        [CoverageExclude]
        public DashStyle BackPattern
        {
            get
            {
                return BrushFactoryHelper.GetBackPattern(this.Type, this.contents);
            }
        }

        /// <summary>
        /// Gets children of the property of the brush.
        /// </summary>
        public IEnumerable<IProperty> Children
        {
            // Contents is null only after disposal; empty children are returned then, so
            // enumeration does not fail.
            get { return this.contents ?? noBrushContents; }
        }

        /// <summary>
        /// Gets the brush color.
        /// </summary>
        public BrushValue Color => this.contents["Color"] as BrushValue;

        /// <summary>
        /// Gets the draw fore brush.
        /// </summary>
        public Brush ForeBrush
        {
            get
            {

                return BrushFactoryHelper.CreateBrush(this.Type, this.contents, this.IsColorIndex);
            }
        }

        /// <summary>
        /// Gets the draw fore dash style.
        /// </summary>
        public DashStyle ForePattern
        {
            get
            {
                return BrushFactoryHelper.GetPattern(this.Type, this.contents);
            }
        }

        /// <summary>
        /// Gets whether the brush is brush.
        /// </summary>
        public bool IsBrush => this.contents["Type"] != null;

        /// <summary>
        /// Gets whether the brush is color.
        /// </summary>
        public bool IsColor => this.Color != null;

        /// <summary>
        /// Gets whether the brush uses index of color.
        /// </summary>
        public bool IsColorIndex
        {
            get
            {
                // A nested Color brush takes precedence over the ColorIndexEnabled flag stored on
                // this brush.
                if (this.Color != null)
                {
                    return this.Color.IsColorIndex;
                }
                else if (this.contents["ColorIndexEnabled"] != null)
                {
                    return (bool)this.contents["ColorIndexEnabled"];
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets whether the brush is gradient.
        /// </summary>
        public bool IsGradient
        {
            get
            {
                return this.isGradient();
            }
        }

        /// <summary>
        /// Gets the type of the brush.
        /// </summary>
        public int Type
        {
            get
            {
                if (this.contents["Type"] != null)
                {
                    return (int)this.contents["Type"];
                }

                // With no Type stored, the brush is treated as solid, whereas a new instance
                // created from null contents starts as no brush.
                return BrushTypes.Solid;
            }
        }

        /// <summary>
        /// Gets the value of the brush.
        /// </summary>
        public int Value
        {
            get
            {
                // As with IsColorIndex, the nested Color decides first, and a missing value gives
                // 0.
                if (this.Color != null)
                {
                    return this.Color.Value;
                }
                else if (this.contents["Value"] != null)
                {
                    return (int)this.contents["Value"];
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Adds the specified item to the collection.
        /// </summary>
        /// <param name="item">The additional item.</param>
        public void Add(IProperty item)
        {
            if (item == null)
            {
                throw new ArgumentNullException();
            }

            this.contents.Add(item);
            // Refreshes the cache so that the added item is kept for the current type.
            this.InitializeContentsCasch();
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>Instance.</returns>
        public IPropertyValue Clone()
        {
            // The clone gets its own cache, built from the cloned contents only, so settings
            // cached for other types are not carried over.
            return new BrushValue(this.contents.Clone() as IPropertyCollectionValue);
        }

        /// <summary>
        /// Dispose resources on this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns whether identical this instance and <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">The compare object</param>
        /// <returns>The compared result.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as BrushValue);
        }

        /// <summary>
        /// Returns whether this instance is identical to <paramref name="other"/>.
        /// </summary>
        /// <param name="other">The compare object.</param>
        /// <returns>The compared result.</returns>
        public bool Equals(BrushValue other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality is by content. The hash code comes from the collection instance, so two
            // equal values can still hash differently.
            return this.contents.IsSame(other.contents);
        }

        /// <summary>
        /// Exclude mismatch contents.
        /// </summary>
        public void ExcludeMismatchContents()
        {
            if (this.contents == null)
            {
                return;
            }

            var brushTypeNameDic = new Dictionary<int, IList<string>>()
                                       {
                                           {
                                               BrushTypes.NoBrush, new List<string>() { "Type" }
                                           },
                                           {
                                               BrushTypes.Solid, new List<string>() { "Type", "Color" }
                                           },
                                           {
                                               BrushTypes.Blink, new List<string>() { "Type", "Speed", "Color1", "Color2" }
                                           },
                                           {
                                               BrushTypes.FillPattern, new List<string>() { "Type", "Pattern", "ForeColor", "BackColor" }
                                           },
                                           {
                                               BrushTypes.LinearGradient, new List<string>() { "Type", "ColorStops", "Angle", "Left", "Top", "Width", "Height", "IsLogicalMode", "StartPointX", "StartPointY", "EndPointX", "EndPointY" }
                                           },
                                           {
                                               BrushTypes.RadialGradient, new List<string>() { "Type", "ColorStops", "HorizontalCenter", "VerticalCenter", "Left", "Top", "Width", "Height", "IsLogicalMode", "StartPointX", "StartPointY", "EndPointX", "EndPointY" }
                                           }
                                       };

            // Unknown types are left untouched, because only the listed types have a known set of
            // property names.
            if (brushTypeNameDic.ContainsKey(this.Type))
            {
                var includeNames = brushTypeNameDic[this.Type];
                var excludes = new List<IProperty>();
                // The names to remove are collected first, so the collection is not changed while
                // it is being enumerated.
                this.contents.Where(x => !includeNames.Contains(x.Name)).ForEach(x => excludes.Add(x));
                foreach (var exclude in excludes)
                {
                    this.contents.Remove(exclude);
                }

                // Removed properties are disposed only after they have been taken out of contents.
                excludes.OfType<IDisposable>().ForEach(x => x.Dispose());
            }
        }

        /// <summary>
        /// Gets the color from raw value.
        /// </summary>
        /// <returns>The color value.</returns>
        public int GetColor()
        {
            // Black is the result when no Type is set or no colour can be found.
            Color targetColor = Colors.Black;

            var brushType = this.contents["Type"];
            if (brushType != null)
            {
                switch ((int)brushType)
                {
                    case BrushTypes.Solid:
                    case BrushTypes.FillPattern:
                    // Type 6 is treated like solid and hatch: the colour is the one given by a
                    // solid fore brush.
                    case 6:
                        if (this.ForeBrush is SolidColorBrush solidBrush)
                        {
                            targetColor = solidBrush.Color;
                            break;
                        }

                        targetColor = Colors.Black;
                        break;

                    case BrushTypes.RadialGradient:
                    case BrushTypes.LinearGradient:
                        // Assumes the factory returns a GradientBrush for both gradient types; any
                        // other brush type throws a null reference here.
                        GradientStop gradientStop = (this.ForeBrush as GradientBrush).GradientStops.FirstOrDefault();
                        if (gradientStop != null)
                        {
                            targetColor = gradientStop.Color;
                        }
                        else
                        {
                            targetColor = Colors.Black;
                        }

                        break;

                    default:
                        targetColor = Colors.Black;
                        break;
                }
            }

            // Packs the colour as ARGB into one int, alpha in the top byte: opaque red (A=255,
            // R=255, G=0, B=0) gives 0xFFFF0000, which is negative as a signed int because the
            // alpha bit lands in the sign bit.
            return (((targetColor.A << 24) | (targetColor.R << 16)) | (targetColor.G << 8)) | (targetColor.B);
        }

        /// <summary>
        /// Gets the content enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<IProperty> GetEnumerator()
        {
            // After disposal this returns null rather than an empty enumerator.
            return this.contents?.GetEnumerator();
        }

        /// <summary>
        /// Gets the content enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Throws once the instance is disposed, because contents is null by then.
            return this.contents.GetHashCode();
        }

        /// <summary>
        /// Returns save data dictionary.
        /// </summary>
        /// <returns>The Dictionary.</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            return this.contents.GetSaveDictionary();
        }

        /// <summary>
        /// Sets the specified color to target position.
        /// </summary>
        /// <param name="position">The target position.</param>
        /// <param name="color">The color.</param>
        public void SetColorStop(int position, Object color)
        {
            // The index is scaled by 100 to get the stored offset, so index 0 maps to offset 0 and
            // index 1 maps to offset 100; any other index produces an offset outside that span.
            var offsetInt = position * 100; /* convert index to position */

            var colorStops = this.contents["ColorStops"] as IListProperty;
            if (colorStops == null)
            {
                return;
            }

            // An empty stop list is replaced by building a whole new collection: a fresh
            // ColorStops list holding one stop is made, every other child is copied over, and the
            // result then takes the place of contents.
            if (colorStops.Count == 0)
            {
                var colorStopContents = new List<object>()
                                           {
                                               new Dictionary<string, object>() { { "Name", "Offset" }, { "Type", "Int" }, { "Default", offsetInt } },
                                               new Dictionary<string, object>() { { "Name", "Color" }, { "Type", "Color" }, { "Value", color } }
                                           };
                var structList = new List<object>()
                                               {
                                                   colorStopContents
                                               };
                var colorStopList = new List<object>()
                                               {
                                                   new Dictionary<string, object>() { { "Name", "ColorStops" }, { "Type", "StructList" }, { "SubType", "Struct" }, { "Value", structList } }
                                               };
                // The stop is built through the same property-definition format used elsewhere, so
                // it gets the usual Offset and Color structure.
                var value = Bellero.DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetStructElementValue(colorStopList) as IPropertyCollectionValue;
                if (value == null)
                {
                    return;
                }

                foreach (IProperty item in this.contents.Children)
                {
                    if (item.Name != "ColorStops")
                    {
                        value.Add(item);
                    }
                }

                // The handler is moved off before Clear and onto the new collection afterwards, so
                // clearing the old collection raises no changes here and the new collection is the
                // only one being watched.
                if (this.contents is PropertyCollectionCore oldCollectionCore)
                {
                    oldCollectionCore.NotifyError -= this.PropertiesCore_NotifyError;
                }

                this.contents.PropertyChanged -= this.OnItemPropertyChanged;
                this.contentsCache.Remove(this.Type);
                this.contents.Clear();
                this.contents = value;
                if (this.contents is PropertyCollectionCore newCollectionCore)
                {
                    newCollectionCore.NotifyError += this.PropertiesCore_NotifyError;
                }

                this.contents.PropertyChanged += this.OnItemPropertyChanged;
                this.InitializeContentsCasch();
                return;
            }

            IPropertyCollectionValue currentPosColor = null;
            // If several stops share the offset, the last one found is the one that gets the
            // colour.
            foreach (IPropertyCollectionValue subItem in colorStops)
            {
                if (((int)subItem["Offset"]) == offsetInt)
                {
                    currentPosColor = subItem;
                }
            }

            /* when there's no offset stop at target position */
            if (currentPosColor == null)
            {
                // Raising Count is what appends a new stop; the new stop sits at the end, and its
                // offset is set before its colour.
                colorStops.Count += 1;
                currentPosColor = colorStops[colorStops.Count - 1];
                currentPosColor["Offset"] = offsetInt;
            }

            currentPosColor["Color"] = color;
        }

        /// <summary>
        /// Sets the end point.
        /// </summary>
        /// <param name="positionX">The position x.</param>
        /// <param name="positionY">The position y.</param>
        public void SetEndPoint(int positionX, int positionY)
        {
            // Both coordinates must already exist; brush types without points ignore this call
            // instead of throwing.
            if (this.contents["EndPointX"] == null || this.contents["EndPointY"] == null)
            {
                return;
            }

            this.SetContents("EndPointX", positionX);
            this.SetContents("EndPointY", positionY);
        }

        /// <summary>
        /// Sets the start point.
        /// </summary>
        /// <param name="positionX">The position x.</param>
        /// <param name="positionY">The position y.</param>
        public void SetStartPoint(int positionX, int positionY)
        {
            if (this.contents["StartPointX"] == null || this.contents["StartPointY"] == null)
            {
                return;
            }

            this.SetContents("StartPointX", positionX);
            this.SetContents("StartPointY", positionY);
        }

        /// <summary>
        /// Changes have been made to the object via assignment to an index on the object using the "[]" accessor.
        /// </summary>
        /// <param name="type">The brush type.</param>
        /// <param name="data">Contents of the brush.</param>
        /// <param name="isNotify">This is a flag that controls the notification of the property changed.</param>
        private void SwitchContents(int type, IPropertyCollectionValue data, bool isNotify)
        {
            // The first time a type is seen, its cache entry is seeded with the current Type
            // property and the given data. The Type property is then removed from contents, so the
            // loop below never clears that shared instance out of the cache.
            if (this.contentsCache.ContainsKey(type) == false)
            {
                var typeProperty = this.Children.First(x => x.Name.Equals("Type"));
                var newContents = new PropertyCollectionCore(new IProperty[] { typeProperty }, false);
                if (data != null)
                {
                    data.ForEach(x => newContents.Add(x));
                }

                this.contentsCache.Add(type, newContents);
                this.contents.Remove(typeProperty);
            }

            // The handler is detached while contents is cleared and refilled, so these removals
            // and additions do not trigger type switching or point recalculation.
            this.contents.PropertyChanged -= this.OnItemPropertyChanged;
            // Contents is emptied in place rather than replaced, so the collection object keeps
            // its identity, along with the NotifyError subscription made in the constructor.
            while (this.contents.Count > 0)
            {
                var existCon = this.contents.First();
                if (existCon != null)
                {
                    this.contents.Remove(existCon);
                }
            }

            // The cached properties are added as the same instances, so edits made while this type
            // is active survive switching to another type and back.
            this.contentsCache[type].ForEach(x => this.contents.Add(x));
            this.contents.PropertyChanged += this.OnItemPropertyChanged;

            if (isNotify)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        /// <summary>
        /// Update brush value by position and size.
        /// </summary>
        /// <param name="positionX">Position of X.</param>
        /// <param name="positionY">Position of Y.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="isLogical">Is logical.</param>
        public void UpdateBySize(int positionX, int positionY, int width, int height, bool isLogical = true)
        {
            if (this.isGradient())
            {
                // Every one of these five properties has to be present, because SetContents casts
                // each current value and would fail on a missing one.
                if (this.contents["Left"] == null || this.contents["Top"] == null || this.contents["Width"] == null || this.contents["Height"] == null || this.contents["IsLogicalMode"] == null)
                {
                    return;
                }

                // The handler is detached so that layout updates neither recalculate the gradient
                // points nor notify listeners. The values are still written to the properties.
                this.contents.PropertyChanged -= this.OnItemPropertyChanged;
                this.SetContents("Left", positionX);
                this.SetContents("Top", positionY);
                this.SetContents("Width", width);
                this.SetContents("Height", height);
                this.SetContents("IsLogicalMode", isLogical);
                this.contents.PropertyChanged += this.OnItemPropertyChanged;
            }
        }

        /// <summary>
        /// Update brush's logical mode.
        /// </summary>
        /// <param name="isLogical">Is logical.</param>
        public void UpdateLogical(bool isLogical)
        {
            if (this.isGradient())
            {
                if (this.contents["Left"] == null || this.contents["Top"] == null || this.contents["Width"] == null || this.contents["Height"] == null || this.contents["IsLogicalMode"] == null)
                {
                    return;
                }

                this.SetContents("IsLogicalMode", isLogical);
            }
        }
        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Executes resource release processing.
        /// </summary>
        /// <param name="disposing">True: releasing encapsulated resources follow the designated processing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.contentsCache != null)
                {
                    // Each cached collection is detached and disposed; the cache holds the same
                    // property instances that were shown in contents.
                    this.contentsCache.Keys.ForEach((key) =>
                        {
                            var content = this.contentsCache[key];
                            content.PropertyChanged -= this.OnItemPropertyChanged;
                            content.Dispose();
                        });
                }

                // The error subscription made in the constructor is removed before the collection
                // is disposed.
                if (this.contents is PropertyCollectionCore columnCollectionCore)
                {
                    columnCollectionCore.NotifyError -= this.PropertiesCore_NotifyError;
                }
                if (this.contents != null)
                {
                    this.contents.PropertyChanged -= this.OnItemPropertyChanged;
                    this.contents.Dispose();
                    this.contents = null;
                }
            }                   
            // Set on the finaliser path as well, so a later Dispose call does nothing.
            this.disposed = true;
        }
        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Gets the default start and end points of the linear gradient.
        /// </summary>
        /// <returns>Return the positions of start and end points.</returns>
        private Tuple<Point, Point> GetLinearPointsValue()
        {
            Point startPoint;
            Point endPoint;
            if (this.contents != null && this.contents["Angle"] != null)
            {
                // The angle is turned into start and end points by the helper; DefaultAngle is
                // used when there is no Angle.
                GradientHelper.AngleToStartEndPoint((int)this.contents["Angle"], out startPoint, out endPoint);
            }
            else
            {
                GradientHelper.AngleToStartEndPoint(DefaultAngle, out startPoint, out endPoint);
            }

            return new Tuple<Point, Point>(startPoint, endPoint);
        }

        /// <summary>
        /// Gets the default start and end points of the radial gradient.
        /// </summary>
        /// <returns>Return the positions of start and end points.</returns>
        private Tuple<Point, Point> GetRadialPointsValue()
        {
            Point startPoint;
            if (this.contents != null && this.contents["HorizontalCenter"] != null && this.contents["VerticalCenter"] != null)
            {
                // The centre values are stored as ints, and they become the start point directly.
                startPoint = new Point((int)this.contents["HorizontalCenter"], (int)this.contents["VerticalCenter"]);
            }
            else
            {
                startPoint = new Point(DefaultHorizontalCenter, DefaultVerticalCenter);
            }

            // The end point goes to the far corner on the opposite side of the centre on each
            // axis, so a centre of (30, 70) gives an end point of (100, 0), and the default centre
            // (50, 50) gives (100, 100) because 50 counts as the lower half.
            Point endPoint = new Point(startPoint.X <= 50 ? 100 : 0, startPoint.Y <= 50 ? 100 : 0);
            return new Tuple<Point, Point>(startPoint, endPoint);
        }

        #endregion Private methods

        #region Private properties

        /// <summary>
        /// Gets or sets the property contents cache.
        /// </summary>
        private IDictionary<int, IPropertyCollectionValue> contentsCache = new Dictionary<int, IPropertyCollectionValue>();

        /// <summary>
        /// Initializes contents.
        /// </summary>
        private void InitializeContentsCasch()
        {
            // Synchronisation runs first so that a stray Color property is not copied into the
            // cache below.
            this.SynchronizeBrushValue();

            if (this.contents != null && this.IsBrush)
            {
                if (this.contentsCache.ContainsKey(this.Type) == false)
                {
                    // The cache entry is created empty and filled by the loop below.
                    this.contentsCache.Add(this.Type, new PropertyCollectionCore(false));
                }

                var cache = this.contentsCache[this.Type];

                // Merges contents into the cache for the current type without duplicates, so a
                // type that is later switched to again finds its properties there.
                foreach (var con in this.contents)
                {
                    if (!cache.Contains(con))
                    {
                        cache.Add(con);
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether to gradient brush.
        /// </summary>
        /// <returns>True: gradient.</returns>
        private bool isGradient()
        {
            var isGradientResult = false;
            if (this.contents != null)
            {
                var brushType = this.contents["Type"];
                if (brushType != null)
                {
                    switch ((int)brushType)
                    {
                        case BrushTypes.RadialGradient:
                        case BrushTypes.LinearGradient:
                            isGradientResult = true;
                            break;
                    }
                }
            }

            return isGradientResult;
        }

        /// <summary>
        /// Property change event handler.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e is PropertyChangedWithNameEventArgs args)
            {
                var typeProperty = sender as IProperty;
                if (typeProperty != null && typeProperty.Name == "Type")
                {
                    // A missing or non-integer old value counts as no brush, so a first assignment
                    // of the Type still goes through the switch.
                    this.UpdateType(typeProperty, (args.OldValue as IntValue)?.Value ?? BrushTypes.NoBrush);
                }

                // Property changes carrying the extended arguments report the inner property name,
                // so that name is used to recognise Angle and centre edits.
                this.PointsPropertyChange(args.ActualPropertyName);
            }
            else
            {
                this.PointsPropertyChange(e.PropertyName);
            }

            // The original sender is forwarded, not this instance, so listeners see which child
            // property changed.
            this.PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Updates the item by type property.
        /// </summary>
        /// <param name="typeProperty">The type property.</param>
        /// <param name="oldType">Value of old type.</param>
        private void UpdateType(IProperty typeProperty, int oldType)
        {
            var newType = (typeProperty.Value as IntValue)?.Value ?? BrushTypes.Solid;
            // Type values below no brush are ignored and leave the current contents as they are.
            if (newType < BrushTypes.NoBrush)
            {
                return;
            }

            // Setting the same type again does nothing: validation errors are not cleared and
            // contents are not switched.
            if (oldType == newType)
            {
                return;
            }

            /* Get the parent. */
            var parent = typeProperty.Parent;

            /* Clear all validation errors on the parent and its children. */
            this.ClearValidationErrors(parent);

            // A cached set for the new type is reused as it is. Only a type seen for the first
            // time gets contents built from the parent's default value.
            var newContents = this.GetCachedContents(newType);
            if (newContents == null)
            {
                /* Get the Column and its children (the structure of parent). */
                var propObj = (parent as Bellero.DomainLayer.Models.ScreenDesign.Properties.Property)?.GetPropertyObject();
                if (propObj != null)
                {
                    /* Get the default value of parent. */
                    var defaultValue = propObj.DefaultOf(typeProperty.Parent)?.Value as BrushValue;

                    /* Generate the contents corresponding to the new type. */
                    newContents = BrushHelper.CreateContents(newType, oldType, this, defaultValue);

                    /* Setup the parent to the contents. */
                    newContents?.ForEach(p => p.Parent = parent);

                    /* Reset data-bindings that have been cashed in the property manager. */
                    BrushHelper.RegisterValidationRules(propObj, newContents);
                }
            }

            // Notification is off because this runs inside a change handler, and that handler
            // raises PropertyChanged itself once it returns.
            this.SwitchContents(newType, newContents, false);

            /* Revalidate all data-bindings that are assigned to the parent and its children. */
            this.RevalidateBrushValue(parent);
        }

        /// <summary>
        /// Clears all validation errors of this property and its children.
        /// </summary>
        /// <param name="property">The parent of this brush value.</param>
        private void ClearValidationErrors(IProperty property)
        {
            if (property is IBindableProperty bindableProperty)
            {
                /* Clear all validation errors on this property. Here allows that a non-empty ErrorIdentifier key as argument like nameof(Dispose). */
                bindableProperty.AddError(new ErrorIdentifier(ErrorLevels.TemporaryConsistency, nameof(Dispose)));
            }

            // Recurses through the whole tree below the parent, so errors on nested stops are
            // cleared too.
            property.Children?.ForEach(ClearValidationErrors);
        }

        /// <summary>
        /// Revalidate all data-bindings that are assigned to the parent and its children.
        /// </summary>
        /// <param name="property">The parent of this brush value.</param>
        private void RevalidateBrushValue(IProperty property)
        {
            /* Call the Synchronize method of the IBinding interface. */
            if (property.Value is IBinding binding)
            {
                binding.Synchronize();
            }

            // Like the clearing step, this recurses over the whole subtree so every binding is
            // synchronised again after the switch.
            property.Children?.ForEach(RevalidateBrushValue);
        }

        /// <summary>
        /// Called when either the start position or end position property is changed.
        /// </summary>
        /// <param name="propertyName">The changed name.</param>
        private void PointsPropertyChange(string propertyName)
        {
            if (this.contents != null)
            {
                var brushType = this.contents["Type"];
                if (brushType != null)
                {
                    Tuple<Point, Point> points;

                    // Points are recomputed only when a radial centre or a linear angle changes.
                    // Edits to the points themselves fall to the default case, so they are not
                    // overwritten.
                    switch ((int)brushType)
                    {
                        case BrushTypes.RadialGradient when propertyName == "HorizontalCenter" || propertyName == "VerticalCenter":
                            points = this.GetRadialPointsValue();
                            break;
                        case BrushTypes.LinearGradient when propertyName == "Angle":
                            points = this.GetLinearPointsValue();
                            break;
                        default:
                            return;
                    }

                    this.UpdatePointsValue(points);
                }
            }
        }

        /// <summary>
        /// Sets the contents.
        /// </summary>
        /// <param name="propertyKeyName">Property key name.</param>
        /// <param name="param">Parameter value.</param>
        private void SetContents<T>(string propertyKeyName, T param) where T : struct
        {
            // Writes only when the value actually differs, so setting the same value raises no
            // change. The cast throws if the stored value is null or of another struct type.
            if (!((T)this.contents[propertyKeyName]).Equals(param))
            {
                this.contents[propertyKeyName] = param;
            }
        }

        /// <summary>
        /// Synchronizes the colot property between brush value and color stops.
        /// </summary>
        private void SynchronizeBrushValue()
        {
            var typeObj = this.contents["Type"];
            if (typeObj != null)
            {
                var type = (int)typeObj;
                // Only solid and no-brush keep a direct Color property; for every other type it is
                // removed both from contents and from that type's cache, so the colour comes from
                // the type's own colour properties.
                if (type != BrushTypes.Solid && type != BrushTypes.NoBrush)
                {
                    if (this.contents["Color"] != null)
                    {
                        /* Operation of Color property. */
                        this.contents.Remove(this.contents.Where(x => x.Name == "Color").First());
                    }

                    if (this.contentsCache.ContainsKey(type))
                    {
                        /* Operation of Color property. */
                        var existing = this.contentsCache[type];
                        if (existing["Color"] != null)
                        {
                            existing.Remove(existing["Color"] as IProperty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update points into value by value of each position.
        /// </summary>
        /// <param name="points">Position of Stroke.</param>
        private void UpdatePointsValue(Tuple<Point, Point> points)
        {
            if (this.contents != null)
            {
                if (this.contents["StartPointX"] != null && this.contents["StartPointY"] != null)
                {
                    // Coordinates are truncated to int before they are stored; each pair is
                    // updated only when both of its properties exist.
                    this.SetContents("StartPointX", (int)points.Item1.X);
                    this.SetContents("StartPointY", (int)points.Item1.Y);
                }

                if (this.contents["EndPointX"] != null && this.contents["EndPointY"] != null)
                {
                    this.SetContents("EndPointX", (int)points.Item2.X);
                    this.SetContents("EndPointY", (int)points.Item2.Y);
                }
            }
        }

       

        /// <summary>
        /// Returns a property that matches the specified key name from the cached property collection value.
        /// </summary>
        /// <param name="type">The brush type.</param>
        /// <returns>The property of matching the specified key name, or null if returns nothing.</returns>
        private IPropertyCollectionValue GetCachedContents(int type)
        {
            if (this.contentsCache != null && this.contentsCache.TryGetValue(type, out IPropertyCollectionValue children))
            {
                return children;
            }

            return null;
        }
        #endregion Private methods

        /// <summary>
        /// Initialize default properties.
        /// </summary>
        public BrushValue(IPropertyCollectionValue props = null)
        {
            this.contents = props;
            // A null collection becomes a collection holding only Type set to no brush, so the
            // indexers used throughout never see null contents.
            if (this.contents == null)
            {
                var type = new Bellero.DomainLayer.Models.ScreenDesign.Properties.Property(nameof(Type)) { Type = "Int", Value = new IntValue(BrushTypes.NoBrush) };
                this.contents = new PropertyCollectionCore(new List<IProperty>() { type }, false);
            }

            if (this.contents is PropertyCollectionCore columnCollectionCore)
            {
                columnCollectionCore.NotifyError += this.PropertiesCore_NotifyError;
            }
            this.contents.PropertyChanged += this.OnItemPropertyChanged;

            // Builds the cache for the initial type. The handlers are attached before this call,
            // so changes made during synchronisation are already observed.
            this.InitializeContentsCasch();
        }
        private void PropertiesCore_NotifyError(object sender, ErrorIdentifierArgs e)
        {
            this.NotifyError?.Invoke(sender, e);
        }
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="BrushValue"/> is reclaimed by garbage collection.
        /// </summary>
        ~BrushValue()
        {
            this.Dispose(false);
        }

        #region Public events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Public events

        #region Public fields
        /// <summary>
        /// Specifies the default value of AngleProperty property (Angle property of Gradient brush) for indicators.
        /// </summary>
        public static readonly int DefaultAngle = 0;

        /// <summary>
        /// Specifies the default value of GradientOriginHeightProperty (Height property of Gradient brush).
        /// </summary>
        public static readonly int DefaultHeight = 100;

        /// <summary>
        /// Specifies the default value of HorizontalCenterProperty (horizontal center of Radial Gradient brush).
        /// </summary>
        public static readonly int DefaultHorizontalCenter = 50;

        /// <summary>
        /// Specifies the default value of IsLogicalModeProperty.
        /// </summary>
        public static readonly bool DefaultIsLogicalMode = true;

        /// <summary>
        /// Specifies the default value of GradientOriginLeftProperty (Left property of Gradient brush).
        /// </summary>
        public static readonly int DefaultLeft = 0;

        /// <summary>
        /// Specifies the default value of GradientOriginTopProperty (Top property of Gradient brush).
        /// </summary>
        public static readonly int DefaultTop = 0;

        /// <summary>
        /// Specifies the default value of VerticalCenterProperty (vertical center of Radial Gradient brush).
        /// </summary>
        public static readonly int DefaultVerticalCenter = 50;

        /// <summary>
        /// Specifies the default value of GradientOriginWidthProperty (Width property of Gradient brush).
        /// </summary>
        public static readonly int DefaultWidth = 100;

        /// <summary>
        /// Specifies the default fill pattern of a pattern brush.
        /// </summary>
        public static readonly int DefaultPattern = 0;

        /// <summary>
        /// Specifies the default offset of the first colour stop of a gradient brush.
        /// </summary>
        public static readonly int DefaultOffset = 0;

        /// <summary>
        /// Specifies whether a colour is given by its index in the colour table by default.
        /// </summary>
        public static readonly bool DefaultColorIndexEnabled = false;

        /// <summary>
        /// Specifies the default colour value of a solid brush.
        /// </summary>
        public static readonly int DefaultSolidColorValue = 0;

        /// <summary>
        /// Specifies the default value of a colour.
        /// </summary>
        public static readonly int DefaultValue = 0;

        /// <summary>
        /// Specifies the default transparency of a colour.
        /// </summary>
        public static readonly int DefaultTransparency = 0;
        #endregion Public fields

        #region Private fields
        /// <summary>
        /// This is empty cotents.
        /// </summary>
        private static readonly IPropertyCollectionValue noBrushContents = new PropertyCollectionCore(false);

        /// <summary>
        /// Property contents of this brush.
        /// </summary>
        private IPropertyCollectionValue contents;

        /// <summary>
        /// A flag that indicates whether this instance has been discarded.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Gets or sets the specified property collection.
        /// </summary>
        /// <param name="lookup">Key value.</param>
        public object this[string lookup]
        {
            get
            {
                // Public members of this class, found by reflection, take priority over content
                // names, so a key such as Type or Color reads the wrapper property rather than the
                // raw content.
                var pi = this.GetType().GetProperty(lookup);
                if (pi != null)
                {
                    return pi.GetValue(this);
                }
                else
                {
                    return this.contents[lookup];
                }
            }

            set
            {
                /* At first, find in wrapper class properties. */
                var pi = this.GetType().GetProperty(lookup);
                if (pi != null)
                {
                    // Read-only wrapper properties silently ignore assignment; they never fall
                    // through to contents.
                    if (pi.CanWrite)
                    {
                        pi.SetValue(this, value);
                    }
                }
                else
                {
                    /* If not found, setup to the contents object. */
                    this.contents[lookup] = value;
                }
            }
        }

        #endregion Private fields
    }
}
