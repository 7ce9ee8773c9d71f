/*
 * Turns loosely typed script drawing calls into calls on an IGraphic2D surface. setPen, setBrush
 * and setFont only store pen, fill and font in fields. Each draw method then pushes the stored
 * state into graphic, applies an optional fill level and draws one primitive, so state set once
 * carries over to every later draw until it is changed. Script tables and property collections are
 * normalised through PropertyCollection before their keys are read. Text given as a number instead
 * of a string is looked up as a language text id, and may be drawn with a temporary font clone for
 * the default language region.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.Models.DrawingUtilities;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

#pragma warning disable 1591

namespace BRASANO.GalbeNor.Models
{
    public sealed class GraphicRenderer : IDisposable
    {
        /// <summary>
        /// Shared by all instances. Only the image-failure path uses the black brush, default font
        /// and default layout, so error text looks the same whatever pen or font the script has
        /// set.
        /// </summary>
        private static readonly IBrush blackBrush = new BlackBrush();
        private static readonly IFont defaultFont = new Font();
        private static readonly ITextLayout defaultTextLayout = new TextLayout();
        /// <summary>
        /// Transparent substitute used when a script passes something that is not an IBrush, and as
        /// the fill for scale outlines and marker paths.
        /// </summary>
        private static readonly IBrush noBrush = new NoBrush();
        /// <summary>
        /// Pen state is written only by SetPenCore and read by the draw methods; until setPen is
        /// called, the border brush is null and the thickness is 0.
        /// </summary>
        private IBrush _border;
        private int _borderThickness;
        /// <summary>
        /// Current font, replaced by setFont and disposed by Dispose. drawText and
        /// drawMonospacedText also set its Vertical flag, which then stays set on it.
        /// </summary>
        private IFont _font = new Font();
        private IBrush _fill;
        private int _penLineJoin;
        private IPropertyCollectionCore _strokeArrow;
        private int _strokeCap;
        private bool disposed;
        /// <summary>
        /// Drawing surface supplied by the caller; Dispose does not dispose it.
        /// </summary>
        private IGraphic2D graphic;
        private ILanguageInfoProvider languageInfoProvider;

        public GraphicRenderer(IGraphic2D graphic, ILanguageInfoProvider _languageInfoProvider)
        {
            this.graphic = graphic;
            languageInfoProvider = _languageInfoProvider;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stroke only: uses the stored thickness, arrow style and cap with line join 0, and sets
        /// no brush.
        /// </summary>
        public void drawArc(int pointX, int pointY, int width, int height, int startAngle = 0, int endAngle = 0)
        {
            graphic.SetPen(_border, _borderThickness, _strokeArrow, _strokeCap, 0);
            graphic.DrawArc(pointX, pointY, width, height, startAngle, endAngle);
        }

        /// <summary>
        /// Unlike drawArc and drawLine, closed shapes drop the stored arrow style and cap, passing
        /// null and 2. The fill level is pushed after pen and brush, right before drawing.
        /// </summary>
        public void drawArch(int pointX, int pointY, int width, int height, int insideRadius = 0, int startAngle = 0, int endAngle = 0, object fillLevel = null)
        {
            graphic.SetPen(_border, _borderThickness, null, 2, 0);
            graphic.SetBrush(_fill);
            SetFillLevel(PropertyCollection(fillLevel));
            graphic.DrawArch(pointX, pointY, width, height, insideRadius, startAngle, endAngle);
        }

        public void drawDoughnut(int pointX, int pointY, int width, int height, int insideRadius = 0, object fillLevel = null)
        {
            graphic.SetBrush(_fill);
            graphic.SetPen(_border, _borderThickness, null, 2, 0);
            SetFillLevel(PropertyCollection(fillLevel));
            graphic.DrawDoughnut(pointX, pointY, width, height, insideRadius);
        }

        public void drawEllipse(int pointX, int pointY, int width, int height, object fillLevel = null)
        {
            graphic.SetPen(_border, _borderThickness, null, 2, 0);
            graphic.SetBrush(_fill);
            SetFillLevel(PropertyCollection(fillLevel));
            graphic.DrawEllipse(pointX, pointY, width, height);
        }

        /// <summary>
        /// Loads the file at path sized to the target box. On success, the fill level is applied,
        /// the box is adjusted by the image layout's proportional rules, and the image is drawn and
        /// then disposed. On failure, none of the stored pen or font is used: the error text for
        /// the result code is drawn in black with the default font and layout inside the same box.
        /// </summary>
        public void drawImage(int pointX, int pointY, int width, int height, string path, bool smooth, object imageLayout, object fillLevel)
        {
            int result;
            var image = ImageAccessor.GetImage(path, width, height, out result);

            if (image != null)
            {
                SetFillLevel(PropertyCollection(fillLevel));

                var rect = ImageAccessor.ApplyProportionalMode(image, PropertyCollection(imageLayout), pointX, pointY, width, height);

                int proportionalMode;
                // ProportionalMode falls back to 1 when the layout is missing, the key is absent
                // or its text is not an integer; for example, "2" gives 2 and null gives 1. Each
                // PropertyCollection call wraps a script table anew.
                if (!int.TryParse(PropertyCollection(imageLayout)?["ProportionalMode"]?.ToString(), out proportionalMode))
                {
                    proportionalMode = 1;
                }

                // The adjusted rectangle is truncated to ints, so an X of 10.7 becomes 10.
                graphic.DrawImageShared(image, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, false, smooth, proportionalMode);

                image.Dispose();
            }
            else
            {
                graphic.SetFont(defaultFont);
                graphic.SetPen(blackBrush, 1, null, 2, 0);
                var errorText = ImageAccessor.ErrorText(result);
                var textLayout = defaultTextLayout;
                graphic.DrawText(errorText, pointX, pointY, width, height, textLayout);
            }
        }

        public void drawLine(int startX, int startY, int endX, int endY)
        {
            graphic.SetPen(_border, _borderThickness, _strokeArrow, _strokeCap, 0);
            graphic.DrawLine(startX, startY, endX, endY);
        }

        /// <summary>
        /// Draws nothing unless pathData is an IPath. Coordinates are truncated to int, and pen,
        /// brush and drawing go through MarkerPathHelper with the marker type; the stored
        /// thickness, arrow and cap are not used.
        /// </summary>
        public void drawMarkerPath(double pointX, double pointY, int width, int height, object pathData, int markerType)
        {
            var scriptPath = pathData as IPath;
            if (scriptPath == null)
            {
                return;
            }

            Models.DrawingUtilities.MarkerPathHelper.SetPen(graphic, _border);
            Models.DrawingUtilities.MarkerPathHelper.SetBrush(graphic, _fill, noBrush, markerType);
            Models.DrawingUtilities.MarkerPathHelper.Draw(graphic, scriptPath, (int)pointX, (int)pointY, width, height, markerType);
        }

        /// <summary>
        /// Follows the same flow as drawText but draws through DrawTextEqualinterval with an extra
        /// 0 argument.
        /// </summary>
        public void drawMonospacedText(int pointX, int pointY, int width, int height, object textObj, IPropertyCollectionCore textOption)
        {
            var textLayout = new TextLayout(textOption);
            // A Direction of 1 marks the stored font as vertical; the flag stays on _font for
            // later calls.
            _font.Vertical = textLayout.Direction == 1;
            var text = textObj as string;

            IFont clonedFont = null;
            // A non-string textObj is unboxed as an int language text id, so a null or a boxed
            // non-int value throws. The font clone carries the default region's font type and is
            // made only when a language service exists.
            if (text == null)
            {
                if (languageInfoProvider.IsValid)
                {
                    clonedFont = _font.Clone() as IFont;
                    if (clonedFont != null)
                    {
                        clonedFont.SetType(languageInfoProvider.GetDefaultLanguageRegionFontType(), _font.Vertical);
                    }
                }
                text = languageInfoProvider.GetDefaultLanguageText((int)textObj);
            }

            graphic.SetFont(clonedFont ?? _font);
            // The text pen thickness is fixed at 1, whatever setPen stored.
            graphic.SetPen(_border, 1, null, 2, 0);
            graphic.DrawTextEqualinterval(text, pointX, pointY, width, height, 0, textLayout);

            // The clone lives only for this call and is disposed here; _font itself is unchanged
            // apart from Vertical.
            if (clonedFont != null)
            {
                clonedFont.Dispose();
            }
        }

        /// <summary>
        /// Accepts a ready PathScriptWrapper, or a property collection with Data, Commands, Width
        /// and Height plus optional MoveDx and MoveDy, which default to 0. Pen (including line
        /// join) and brush are pushed before the type check, so an unusable pathData returns with
        /// them already set on graphic.
        /// </summary>
        public void drawPath(double pointX, double pointY, int width, int height, object pathData, object fillRule = null, object fillLevel = null)
        {
            graphic.SetPen(_border, _borderThickness, _strokeArrow, _strokeCap, _penLineJoin);
            graphic.SetBrush(_fill);

            PathScriptWrapper path = null;
            if (pathData is PathScriptWrapper)
            {
                path = pathData as PathScriptWrapper;
            }
            else
            {
                var propertyCollection = PropertyCollection(pathData);
                if (propertyCollection == null)
                {
                    return;
                }

                var dx = propertyCollection["MoveDx"];
                var dy = propertyCollection["MoveDy"];
                path = new PathScriptWrapper(propertyCollection["Data"], propertyCollection["Commands"].ToString(), dx != null ? (int)dx : 0, dy != null ? (int)dy : 0);
                // Width and Height are unboxed without null checks and become the path's view box.
                path.SetViewBox((int)propertyCollection["Width"], (int)propertyCollection["Height"]);
            }

            // Only a boxed int fill rule is applied; with a passed-in wrapper, the rule is set on
            // the caller's own object.
            if (fillRule != null && fillRule is int)
            {
                path.SetFillRule((int)fillRule);
            }

            SetFillLevel(PropertyCollection(fillLevel));
            // The move offset is added after truncation: pointX 10.9 with MoveDx 5 draws at 15.
            graphic.DrawPath(path, (int)pointX + path.MoveDx, (int)pointY + path.MoveDy, width, height);
        }

        public void drawPie(int pointX, int pointY, int width, int height, int startAngle = 0, int endAngle = 0, object fillLevel = null)
        {
            graphic.SetBrush(_fill);
            graphic.SetPen(_border, _borderThickness, null, 2, 0);
            SetFillLevel(PropertyCollection(fillLevel));
            graphic.DrawPie(pointX, pointY, width, height, startAngle, endAngle);
        }

        /// <summary>
        /// A corner collection must supply TopLeft, TopRight, BottomRight, BottomLeft and Style as
        /// ints; without one, the rectangle gets zero radii and style 1.
        /// </summary>
        public void drawRect(int pointX, int pointY, int width, int height, object cornerRadius = null, object fillLevel = null)
        {
            graphic.SetPen(_border, _borderThickness, null, 2, 0);
            graphic.SetBrush(_fill);
            SetFillLevel(PropertyCollection(fillLevel));

            var cornerObj = PropertyCollection(cornerRadius);
            if (cornerObj != null)
            {
                // Style goes through CornerStyle, which swaps 1 and 2 before passing it on.
                graphic.DrawRectangle(pointX, pointY, width, height, (int)cornerObj["TopLeft"], (int)cornerObj["TopRight"], (int)cornerObj["BottomRight"], (int)cornerObj["BottomLeft"], CornerStyle((int)cornerObj["Style"]));
            }
            else
            {
                graphic.DrawRectangle(pointX, pointY, width, height, 0, 0, 0, 0, 1);
            }
        }

        /// <summary>
        /// Draws a scale outline and, when isScaleLabel is set, its text labels. _scaleAttribute
        /// must be an IScale or an IPropertyCollectionCore; it does not go through
        /// PropertyCollection, so a raw script table is not converted here.
        /// </summary>
        public void drawScale(
            int pointX, int pointY, int width, int height,
            object _scaleAttribute,
            int startAngle = 0, int endAngle = 0,
            bool isScaleLabel = false,
            IPropertyCollectionCore labelAttribute = null)
        {
            IScale scaleAttribute = null;
            var paddingScale = _scaleAttribute as BRASANO.GalbeNor.Interfaces.Models.IScale;
            if (paddingScale != null)
            {
                scaleAttribute = paddingScale;
            }
            else if (_scaleAttribute is IPropertyCollectionCore)
            {
                scaleAttribute = new Scale(_scaleAttribute);
            }

            graphic.SetBrush(noBrush);
            graphic.SetPen(_border, _borderThickness, null, 2, 0);

            // The throw comes after brush and pen were already set on graphic.
            if (scaleAttribute == null)
            {
                throw new InvalidOperationException("Scale Attribute is not initialized");
            }

            // A null path skips only the outline; labels are still drawn.
            var scaleValuePath = ScaleHelper.CreateScalePath(width, height, startAngle, endAngle, _borderThickness, scaleAttribute);
            if (scaleValuePath != null)
            {
                graphic.DrawPath(scaleValuePath, pointX, pointY, width, height);
            }

            if (isScaleLabel)
            {
                // Label text uses the TextColor brush at thickness 1; a null labelAttribute or a
                // non-brush value gives a null brush.
                graphic.SetPen(labelAttribute?["TextColor"] as IBrush, 1, null, 2, 0);
                var font = ScaleHelper.CreateLabelFont(labelAttribute);
                graphic.SetFont(font);
                var layout = ScaleHelper.CreateLabelTextLayout(labelAttribute);

                // Each label carries its own box, and all share the one font and layout made
                // above.
                foreach (var scaleLabel in ScaleHelper.CreateScaleLabels(width, height, startAngle, endAngle, scaleAttribute, labelAttribute))
                {
                    graphic.DrawText(scaleLabel.label, scaleLabel.x, scaleLabel.y, scaleLabel.width, scaleLabel.height, layout);
                }
            }
        }

        /// <summary>
        /// Nothing is drawn without symmetry settings; Symmetric computes the vertex positions and
        /// extents from the box size.
        /// </summary>
        public void drawSymPolygon(int pointX, int pointY, int width, int height, IPropertyCollectionCore symmetric = null, IPropertyCollectionCore fillLevel = null)
        {
            if (symmetric == null)
            {
                return;
            }

            var symparameter = new Symmetric(width, height, symmetric);
            graphic.SetBrush(_fill);
            graphic.SetPen(_border, _borderThickness, null, 2, 0);

            // The fill level here needs Enable to be true and also sets fill bounds from the
            // polygon's extents, which the other shapes do not do.
            if (fillLevel != null && (bool)fillLevel["Enable"])
            {
                SetFillLevel(fillLevel);
                graphic.SetFillPositonMinMax(symparameter.MinX, symparameter.MaxX, symparameter.MinY, symparameter.MaxY);
            }

            // Width and height are reduced by 1, so a 100 by 50 box is passed as 99 by 49; the
            // final flag is true when InnerRadius is 0.
            graphic.DrawConvexPolygon(pointX, pointY, width - 1, height - 1, symparameter.Positions, symparameter.PosCounter, symparameter.InnerRadius == 0);
        }

        /// <summary>
        /// Draws textObj with the stored font and border brush, using the layout built from
        /// textOption; a numeric id is handled as in drawMonospacedText.
        /// </summary>
        public void drawText(int pointX, int pointY, int width, int height, object textObj, IPropertyCollectionCore textOption)
        {
            var textLayout = new TextLayout(textOption);
            _font.Vertical = textLayout.Direction == 1;

            var text = textObj as string;

            IFont clonedFont = null;
            if (text == null)
            {
                if (languageInfoProvider.IsValid)
                {
                    clonedFont = _font.Clone() as IFont;
                    if (clonedFont != null)
                    {
                        clonedFont.SetType(languageInfoProvider.GetDefaultLanguageRegionFontType(), _font.Vertical);
                    }
                }
                text = languageInfoProvider.GetDefaultLanguageText((int)textObj);
            }

            graphic.SetFont(clonedFont ?? _font);
            graphic.SetPen(_border, 1, null, 2, 0);
            graphic.DrawText(text, pointX, pointY, width, height, textLayout);

            if (clonedFont != null)
            {
                clonedFont.Dispose();
            }
        }

        /// <summary>
        /// Any non-IBrush value, null included, sets the fill to the transparent brush.
        /// </summary>
        public void setBrush(object brush)
        {
            if (brush is IBrush)
                SetBrushCore(brush as IBrush);
            else
            {
                SetBrushCore(noBrush);
            }
        }

        /// <summary>
        /// Only stored; graphic sees the new font on the next drawText or drawMonospacedText call.
        /// </summary>
        public void setFont(IPropertyCollectionCore font)
        {
            _font = new Font(font);
        }

        public void setNewClip(int pointX, int pointY, int width, int height)
        {
            graphic.SetNewClip(pointX, pointY, width, height, 1);
        }

        /// <summary>
        /// Clamps thickness into minThickness to maxThickness, with null meaning 1: 12 with the
        /// defaults gives 9, and 0 gives 1. Max is applied last, so when min exceeds max, max wins
        /// (min 5, max 3 gives 3). thickness must be a boxed int for the unboxing cast to succeed.
        /// </summary>
        public void setPen(object brush, object thickness, object arrowStyle = null, int capStyle = 2, int minThickness = 1, int maxThickness = 9, int penLineJoin = 0)
        {
            var penThickness = (thickness == null) ? 1 : (int)thickness;
            if (penThickness < minThickness)
                penThickness = minThickness;
            if (penThickness > maxThickness)
                penThickness = maxThickness;

            var arrowStyleObj = PropertyCollection(arrowStyle);
            // A non-brush keeps thickness and line join but drops the arrow and resets the cap to
            // 2.
            if (brush is IBrush)
                SetPenCore(brush as IBrush, penThickness, arrowStyleObj, capStyle, penLineJoin);
            else
            {
                SetPenCore(noBrush, penThickness, null, 2, penLineJoin);
            }
        }

        /// <summary>
        /// Swaps style codes 1 and 2; any other value maps to 0.
        /// </summary>
        private int CornerStyle(int style)
        {
            switch (style)
            {
                case 2:
                    return 1;
                case 1:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Runs once; later calls return early. Only _font is disposed; graphic is left to its
        /// owner, and the language provider reference is cleared.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                _font.Dispose();
            }

            languageInfoProvider = null;
            disposed = true;
        }

        /// <summary>
        /// Normalises an argument to a property collection. A script table is wrapped in a new
        /// read-only PropertyTable on every call, existing collections are returned as they are,
        /// and anything else, null included, gives null, which callers treat as not supplied.
        /// </summary>
        private IPropertyCollectionCore PropertyCollection(object properties)
        {
            if (NeoLuaHelper.CheckLuaTable(properties))
            {
                return new PropertyTable(properties);
            }

            if (properties is IPropertyCollection)
            {
                return properties as IPropertyCollection;
            }

            if (properties is IPropertyCollectionCore)
            {
                return properties as IPropertyCollectionCore;
            }

            return null;
        }

        private void SetBrushCore(IBrush brush)
        {
            this._fill = brush;
        }

        /// <summary>
        /// Does nothing when no collection is given or Enable is false. Otherwise, the four fill
        /// values are unboxed as ints, and BackColor is passed as a brush, or as null if it is not
        /// one.
        /// </summary>
        private void SetFillLevel(IPropertyCollectionCore fillLevel)
        {
            if (fillLevel == null || !(bool)fillLevel["Enable"])
            {
                return;
            }

            graphic.SetFillLevel((int)fillLevel["HorizontalFill"], (int)fillLevel["HorizontalStartPoint"], (int)fillLevel["VerticalFill"], (int)fillLevel["VerticalStartPoint"], fillLevel["BackColor"] as IBrush);
        }

        /// <summary>
        /// Only stores the values; nothing reaches graphic until a draw method calls SetPen.
        /// </summary>
        private void SetPenCore(IBrush brush, int thickness, IPropertyCollectionCore arrowStyle = null, int capStyle = 2, int penLineJoin = 0)
        {
            this._border = brush;
            this._borderThickness = thickness;
            this._strokeArrow = arrowStyle;
            this._strokeCap = capStyle;
            this._penLineJoin = penLineJoin;
        }

        /// <summary>
        /// Solid black fore and back brushes with type 1; used only for image error text.
        /// </summary>
        private class BlackBrush : IBrush
        {
            public System.Windows.Media.Brush BackBrush
            {
                get
                {
                    return Brushes.Black;
                }
            }

            public DashStyle BackPattern
            {
                get
                {
                    return null;
                }
            }

            public System.Windows.Media.Brush ForeBrush
            {
                get
                {
                    return Brushes.Black;
                }
            }

            public DashStyle ForePattern
            {
                get
                {
                    return DashStyles.Solid;
                }
            }

            public int Type
            {
                get
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Fully transparent, with no patterns and type 0.
        /// </summary>
        private class NoBrush : IBrush
        {
            public System.Windows.Media.Brush BackBrush
            {
                get
                {
                    return Brushes.Transparent;
                }
            }

            public DashStyle BackPattern
            {
                get
                {
                    return null;
                }
            }

            public System.Windows.Media.Brush ForeBrush
            {
                get
                {
                    return Brushes.Transparent;
                }
            }

            public DashStyle ForePattern
            {
                get
                {
                    return null;
                }
            }

            public int Type
            {
                get
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Read-only view of a script table that exposes only key lookup, Count and Contains.
        /// Writes, Add, Clear, CopyTo and Remove do nothing, change events are never raised, and
        /// both enumerators return null, so it serves keyed reads only.
        /// </summary>
        private class PropertyTable : IPropertyCollectionCore
        {
            private Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable scriptTable;

            public PropertyTable(object table)
            {
                // The dynamic cast makes the Wrap overload be chosen from the table's runtime
                // type.
                this.scriptTable = Bellero.ScriptServices.ScriptHost.Helper.NeoLuaHelper.Wrap((dynamic)table);
            }

            public event NotifyCollectionChangedEventHandler CollectionChanged
            {
                add
                {
                    return;
                }

                remove
                {
                    return;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    return;
                }

                remove
                {
                    return;
                }
            }

            public int Count
            {
                get
                {
                    // Builds a list from the table on each read.
                    return scriptTable.ToList().Count;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            public object this[string lookup]
            {
                get
                {
                    return scriptTable[lookup].ToValue();
                }

                set
                {
                    return;
                }
            }

            public void Add(IProperty item)
            {
                return;
            }

            public void Clear()
            {
                return;
            }

            /// <summary>
            /// Matches by property name only; the value is not compared.
            /// </summary>
            public bool Contains(IProperty item)
            {
                if (item == null)
                {
                    return false;
                }

                return scriptTable.ContainsKey(item.Name);
            }

            public void CopyTo(IProperty[] array, int arrayIndex)
            {
                return;
            }

            public void Dispose()
            {
            }

            public IEnumerator<IProperty> GetEnumerator()
            {
                return null;
            }

            public bool Remove(IProperty item)
            {
                return false;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return null;
            }
        }
    }
}
