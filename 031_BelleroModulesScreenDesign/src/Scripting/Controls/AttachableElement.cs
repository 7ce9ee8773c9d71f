/*
 * A WPF panel that draws a script block: it lays its children out in a grid of rows and columns,
 * leaves room for a text label on its left and for notches at its attachable points, and paints a
 * rounded outline with those notches cut in or pushed out. The measure pass clears the cached
 * layout and side data, measures the children, and sizes the block from rows, columns, padding,
 * stroke, notch depth, label and any connected element. The arrange pass places children in cells
 * after the label and clears the cached outline. Rendering builds the outline from the same point
 * positions that GetConnectionRects uses for hit rectangles, so drawn notches and drop targets
 * line up. Pens and the outline geometry are frozen and cached: the pen is dropped when a stroke
 * property changes and the outline at each arrange, and highlighted point indices add thicker
 * outlines over the matching notches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls;

/// <summary>
/// An element used for rendering and connecting blocks.
/// </summary>
public class AttachableElement : Panel {
  /// <summary>
  /// Gets a value indicating whether the wrap attached property.
  /// </summary>
  /// <param name="element">The element.</param>
  /// <returns><c>true</c> if wrap attached property; otherwise, <c>false</c>.</returns>
  /// <exception cref="System.ArgumentNullException">element</exception>
  [AttachedPropertyBrowsableForChildren]
  public static bool GetWrap (UIElement element) {
    if (element is null) {
      throw new ArgumentNullException(nameof(element));
    }
    return (bool)element.GetValue(WrapProperty);
  }

  /// <summary>
  /// Set the wrap attached property.
  /// </summary>
  /// <param name="element">The element.</param>
  /// <param name="value">if set to <c>true</c> [value].</param>
  /// <exception cref="System.ArgumentNullException">element</exception>
  public static void SetWrap (UIElement element, bool value) {
    if (element is null) {
      throw new ArgumentNullException(nameof(element));
    }
    // Changing the value fires OnWrapChanged, which asks a parent AttachableElement to re-arrange
    // so the row break takes effect.
    element.SetValue(WrapProperty, value);
  }

  /// <summary>
  /// Registers a plain property owned by AttachableElement; the FrameworkPropertyMetadata arguments
  /// go in the order default value, change callback, coerce callback, which is why callers pass the
  /// optional ones by name.
  /// </summary>
  private static DependencyProperty RegisterProperty<TValue>(string name, TValue defaultValue, CoerceValueCallback coerceValueCallback = null, PropertyChangedCallback propertyChangedCallback = null, ValidateValueCallback validateValueCallback = null) =>
    DependencyProperty.Register(name, typeof(TValue), typeof(AttachableElement), new FrameworkPropertyMetadata(defaultValue, propertyChangedCallback, coerceValueCallback), validateValueCallback);

  /// <summary>
  /// Reuses an existing property, such as Shape.FillProperty, for this type with a new default and
  /// no change callback.
  /// </summary>
  private static DependencyProperty AddProperty<TValue>(DependencyProperty property, TValue defaultValue) =>
    property.AddOwner(typeof(AttachableElement), new FrameworkPropertyMetadata(defaultValue));

  /// <summary>
  /// Like AddProperty, but hooks OnPenChanged so any change to a stroke setting drops the cached
  /// pen and repaints.
  /// </summary>
  private static DependencyProperty AddPenProperty<TValue>(DependencyProperty property, TValue defaultValue) =>
    property.AddOwner(typeof(AttachableElement), new FrameworkPropertyMetadata(defaultValue, OnPenChanged));

  #region Public dependency properties

  /// <summary>
  /// Gets or sets the text.
  /// </summary>
  /// <value>The text.</value>
  [Bindable(true)]
  [Category("Appearance")]
  public string Text {
    get {
      return GetValue(TextProperty) as string;
    }
    set {
      SetValue(TextProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets the maximum width of the label text.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public double LabelMaxWidth {
    get {
      return (double)GetValue(LabelMaxWidthProperty);
    }
    set {
      SetValue(LabelMaxWidthProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets the foreground Brush.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public Brush Foreground {
    get {
      return (Brush)GetValue(ForegroundProperty);
    }
    set {
      SetValue(ForegroundProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets the font family.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  [Localizability(LocalizationCategory.Font)]
  public FontFamily FontFamily {
    get {
      return (FontFamily)GetValue(FontFamilyProperty);
    }
    set {
      SetValue(FontFamilyProperty, value);
    }
  }

  /// <summary>
  /// The size of the characters to render, for this element and its content.
  /// If this property is not set, its value is inherited from a parent element.
  /// NaN is an invalid value.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
  [Bindable(true)]
  [Category("Appearance")]
  [Localizability(LocalizationCategory.None)]
  public double FontSize {
    get {
      return (double)GetValue(FontSizeProperty);
    }
    set {
      SetValue(FontSizeProperty, value);
    }
  }

  /// <summary>
  /// The degree to which a font is condensed or expanded on the screen.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public FontStretch FontStretch {
    get {
      return (FontStretch)GetValue(FontStretchProperty);
    }
    set {
      SetValue(FontStretchProperty, value);
    }
  }

  /// <summary>
  /// The font-style as an enumerated value.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public FontStyle FontStyle {
    get {
      return (FontStyle)GetValue(FontStyleProperty);
    }
    set {
      SetValue(FontStyleProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets the font weight.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public FontWeight FontWeight {
    get {
      return (FontWeight)GetValue(FontWeightProperty);
    }
    set {
      SetValue(FontWeightProperty, value);
    }
  }

  /// <summary>
  /// Gets the horizontal alignment of text content.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public TextAlignment TextAlignment {
    get {
      return (TextAlignment)GetValue(TextAlignmentProperty);
    }
    set {
      SetValue(TextAlignmentProperty, value);
    }
  }

  /// <summary>
  /// Gets the vertical alignment of the text within the box that is created for
  /// this block. Default is top of area.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public VerticalAlignment VerticalTextAlignment {
    get {
      return (VerticalAlignment)GetValue(VerticalTextAlignmentProperty);
    }
    set {
      SetValue(VerticalTextAlignmentProperty, value);
    }
  }

  /// <summary>
  /// Gets the padding for text.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public Thickness TextPadding {
    get {
      return (Thickness)GetValue(TextPaddingProperty);
    }
    set {
      SetValue(TextPaddingProperty, value);
    }
  }

  /// <summary>
  /// Gets the padding.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public Thickness Padding {
    get {
      return (Thickness)GetValue(PaddingProperty);
    }
    set {
      SetValue(PaddingProperty, value);
    }
  }

  /// <summary>
  /// Gets a value indicating whether to show a non-connecting end handle.
  /// This is used, for instance, on the input-scope block to allow the user to
  /// add more input blocks to the definition.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public bool ShowEndHandle {
    get {
      return (bool)GetValue(ShowEndHandleProperty);
    }
    set {
      SetValue(ShowEndHandleProperty, value);
    }
  }

  /// <summary>
  /// Gets a value indicating whether to render the table part of the block with
  /// uniform columns.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public bool UniformColumns {
    get {
      return (bool)GetValue(UniformColumnsProperty);
    }
    set {
      SetValue(UniformColumnsProperty, value);
    }
  }

  /// <summary>
  /// Gets a value indicating whether to attach to the located element instead of using the element's intrinsincs to determine size and position.
  /// </summary>
  [Bindable(true)]
  [Category("Functions")]
  public bool AttachToElement {
    get {
      return (bool)GetValue(AttachToElementProperty);
    }
    set {
      SetValue(AttachToElementProperty, value);
    }
  }

  static AttachableElement () {
    LeftBorderProperty = RegisterProperty(nameof(LeftBorder), true);
    TextProperty = RegisterProperty(nameof(Text), "");
    PartNameProperty = RegisterProperty(nameof(PartName), "");
    PaddingProperty = RegisterProperty(nameof(Padding), new Thickness(0));
    TextPaddingProperty = RegisterProperty(nameof(TextPadding), new Thickness(3, 0, 3, 0));
    // Borrows FrameworkElement's MaxWidth validator, so the label width is checked the same way as
    // MaxWidth; the infinite default is turned into 0 for FormattedText in GetTextToRender.
    LabelMaxWidthProperty = RegisterProperty(nameof(LabelMaxWidth), double.PositiveInfinity, validateValueCallback: MaxWidthProperty.ValidateValueCallback);
    // The font and foreground properties are shared with TextElement and marked Inherits, so a
    // value set on an ancestor flows into the label unless it is set on this element.
    ForegroundProperty = TextElement.ForegroundProperty.AddOwner(
      typeof (AttachableElement),
      new FrameworkPropertyMetadata(SystemColors.ControlTextBrush, FrameworkPropertyMetadataOptions.Inherits));
    FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(
      typeof (AttachableElement),
      new FrameworkPropertyMetadata(SystemFonts.MessageFontFamily, FrameworkPropertyMetadataOptions.Inherits));
    FontSizeProperty = TextElement.FontSizeProperty.AddOwner(
      typeof (AttachableElement),
      new FrameworkPropertyMetadata(SystemFonts.MessageFontSize, FrameworkPropertyMetadataOptions.Inherits));
    FontStretchProperty = TextElement.FontStretchProperty.AddOwner(
      typeof (AttachableElement),
      new FrameworkPropertyMetadata(TextElement.FontStretchProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.Inherits));
    FontStyleProperty = TextElement.FontStyleProperty.AddOwner(
      typeof (AttachableElement),
      new FrameworkPropertyMetadata(SystemFonts.MessageFontStyle, FrameworkPropertyMetadataOptions.Inherits));
    FontWeightProperty = TextElement.FontWeightProperty.AddOwner(
      typeof (AttachableElement),
      new FrameworkPropertyMetadata(SystemFonts.MessageFontWeight, FrameworkPropertyMetadataOptions.Inherits));
    // Added as owner with no new metadata, so the default and behaviour are the ones Block already
    // defines.
    TextAlignmentProperty = Block.TextAlignmentProperty.AddOwner(typeof (AttachableElement));
    VerticalTextAlignmentProperty = RegisterProperty(nameof(VerticalTextAlignment), VerticalAlignment.Center);
    // OnCoerceAttachablePoints turns a null assignment into the empty collection, which lets
    // readers such as GetSideInfo and HasAttachablePoints call Count without a null check.
    AttachablePointsProperty = RegisterProperty(nameof(AttachablePoints), AttachablePointCollection.Empty, OnCoerceAttachablePoints);
    // Registered as an attached property so children of the panel can mark where a row ends; the
    // change callback re-arranges the parent.
    WrapProperty = DependencyProperty.RegisterAttached("Wrap", typeof(bool), typeof(AttachableElement), new FrameworkPropertyMetadata(false, OnWrapChanged));
    UniformColumnsProperty = RegisterProperty(nameof(UniformColumns), false);
    AttachToElementProperty = RegisterProperty(nameof(AttachToElementProperty), false);

    // These overrides make the panel look up its default style under its own type, snap to device
    // pixels by default (which enables the half-stroke inset in GetGeometry and
    // GetConnectionRects), and stretch to fill its slot.
    DefaultStyleKeyProperty.OverrideMetadata(typeof (AttachableElement), new FrameworkPropertyMetadata(typeof (AttachableElement)));
    SnapsToDevicePixelsProperty.OverrideMetadata(typeof (AttachableElement), new FrameworkPropertyMetadata(true));
    HorizontalAlignmentProperty.OverrideMetadata(typeof (AttachableElement), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));
    VerticalAlignmentProperty.OverrideMetadata(typeof (AttachableElement), new FrameworkPropertyMetadata(VerticalAlignment.Stretch));

    // articulation point size properties
    AttachPointDepthProperty = RegisterProperty(nameof(AttachPointDepth), 8.0, ZeroMinCoerce);
    // Both notch sizes, this gap and the depth above, go through ZeroMinCoerce, so the size sums
    // in MeasureOverride and GetSideInfo never receive a negative or NaN depth or gap.
    AttachPointGapProperty = RegisterProperty(nameof(AttachPointGap), 12.0, ZeroMinCoerce);
    CornerRadiusProperty = RegisterProperty(nameof(CornerRadius), new CornerRadius(3));
    // Changing the highlight brush runs OnHighlightPenChanged, which discards the cached highlight
    // pen.
    HighlightStrokeProperty = RegisterProperty(nameof(HighlightStroke), Brushes.Gold, propertyChangedCallback: OnHighlightPenChanged);

    // Borrowed from Shape implementation
    FillProperty = AddProperty(Shape.FillProperty, Brushes.White);
    // The stroke settings reuse Shape's properties and all go through AddPenProperty, so each
    // change clears _pen; Fill above goes through AddProperty and has no callback.
    StrokeProperty = AddPenProperty(Shape.StrokeProperty, Brushes.Black);
    StrokeStartLineCapProperty = AddPenProperty(Shape.StrokeStartLineCapProperty, PenLineCap.Round);
    StrokeEndLineCapProperty = AddPenProperty(Shape.StrokeEndLineCapProperty, PenLineCap.Round);
    StrokeLineJoinProperty = AddPenProperty(Shape.StrokeLineJoinProperty, PenLineJoin.Miter);
    StrokeThicknessProperty = AddPenProperty(Shape.StrokeThicknessProperty, 1.0);
    StrokeDashCapProperty = AddPenProperty(Shape.StrokeDashCapProperty, PenLineCap.Flat);
    StrokeDashOffsetProperty = AddPenProperty(Shape.StrokeDashOffsetProperty, 0.0);
    // The shared empty collection is frozen, so a single instance can serve as the default value
    // for every element.
    StrokeDashArrayProperty = AddPenProperty(Shape.StrokeDashArrayProperty, EmptyDoubleCollection);
    StrokeMiterLimitProperty = AddPenProperty(Shape.StrokeMiterLimitProperty, 10.0);

    ShowEndHandleProperty = RegisterProperty(nameof(ShowEndHandle), false);
  }

  #endregion

  #region Dependency property fields

  /// <summary>
  /// When true the block draws rounded left corners and its left-side notches; when false the left
  /// side is drawn unstroked and the measured width loses one stroke thickness.
  /// </summary>
  public static readonly DependencyProperty LeftBorderProperty;

  public static readonly DependencyProperty TextProperty;
  public static readonly DependencyProperty PartNameProperty;

  public static readonly DependencyProperty PaddingProperty;
  public static readonly DependencyProperty TextPaddingProperty;
  public static readonly DependencyProperty LabelMaxWidthProperty;

  // Borrowed from TextElement
  public static readonly DependencyProperty ForegroundProperty;
  public static readonly DependencyProperty FontFamilyProperty;
  public static readonly DependencyProperty FontSizeProperty;
  public static readonly DependencyProperty FontStretchProperty;
  public static readonly DependencyProperty FontStyleProperty;
  public static readonly DependencyProperty FontWeightProperty;
  public static readonly DependencyProperty TextAlignmentProperty;

  public static readonly DependencyProperty VerticalTextAlignmentProperty;

  /// <summary>
  /// Points are read in list order, and that order gives each point's index in GetConnectionRects,
  /// GetConnectionRect and Highlight.
  /// </summary>
  public static readonly DependencyProperty AttachablePointsProperty;

  public static readonly DependencyProperty WrapProperty;
  public static readonly DependencyProperty UniformColumnsProperty;

  public static readonly DependencyProperty AttachToElementProperty;

  // Articulation point size properties
  public static readonly DependencyProperty AttachPointDepthProperty;
  public static readonly DependencyProperty AttachPointGapProperty;
  public static readonly DependencyProperty CornerRadiusProperty;

  public static readonly DependencyProperty HighlightStrokeProperty;

  // Borrowed from Brush
  public static readonly DependencyProperty FillProperty;

  // Borrowed from Pen
  public static readonly DependencyProperty StrokeProperty;
  public static readonly DependencyProperty StrokeStartLineCapProperty;
  public static readonly DependencyProperty StrokeEndLineCapProperty;
  public static readonly DependencyProperty StrokeLineJoinProperty;
  public static readonly DependencyProperty StrokeThicknessProperty;
  public static readonly DependencyProperty StrokeDashCapProperty;
  public static readonly DependencyProperty StrokeDashOffsetProperty;
  public static readonly DependencyProperty StrokeDashArrayProperty;
  public static readonly DependencyProperty StrokeMiterLimitProperty;

  public static readonly DependencyProperty ShowEndHandleProperty;

  #endregion

  /// <summary>
  /// Only requests a new OnRender; it does not clear the cached outline in _geometry.
  /// </summary>
  private void Invalidate () {
    InvalidateVisual();
  }

  /// <summary>
  /// Drops the cached pen so GetPen builds a new frozen one from the current stroke settings on the
  /// next render.
  /// </summary>
  private static void OnPenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    var element = (AttachableElement)d;

    element._pen = null;
    element.Invalidate();
  }

  /// <summary>
  /// Detaches any clock animating the old highlight pen's thickness before dropping it, so
  /// GetHighlightPen makes a fresh pen with the new brush.
  /// </summary>
  private static void OnHighlightPenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    var element = (AttachableElement)d;

    element._highlightPen?.ApplyAnimationClock(Pen.ThicknessProperty, null);
    element._highlightPen = null;

    element.Invalidate();
  }


  /// <summary>
  /// Spacing after a point before the next one on the same side, used whenever the point's own
  /// Margin is zero or less.
  /// </summary>
  const double DefaultMargin = 48.0;
  /// <summary>
  /// Default offset of the first point on a side from that side's start when its Margin is not set.
  /// </summary>
  const double DefaultFirstPointMargin = 14.0;
  /// <summary>
  /// Smaller first-point offset used when AttachToElement is set but no connected element size is
  /// available.
  /// </summary>
  const double DefaultFirstPointMarginForAttached = 8.0;

  /// <summary>
  /// Set in MeasureOverride before GetSideInfo runs, and read by GetSideInfo and
  /// GetStartPositionsAndPoints, so both use the same first-point margin.
  /// </summary>
  private double _defaultFirstPointMargin = DefaultFirstPointMargin;

  private static DoubleCollection _emptyDoubleCollection;

  /// <summary>
  /// Created and frozen on first use from the static constructor, then returned for every later
  /// call.
  /// </summary>
  private static DoubleCollection EmptyDoubleCollection {
    get {
      if (_emptyDoubleCollection is not null) {
        return _emptyDoubleCollection;
      }

      _emptyDoubleCollection = [];
      _emptyDoubleCollection.Freeze();

      return _emptyDoubleCollection;
    }
  }

  /// <summary>
  /// Clamps a size value: zero, negatives and NaN become 0.0, values at or above double.MaxValue
  /// (positive infinity included) become double.MaxValue, and anything else is kept. For example -3
  /// gives 0 and 8 stays 8.
  /// </summary>
  private static object ZeroMinCoerce (DependencyObject d, object baseValue) {
    double value = (double)baseValue;
    if (value <= 0 || double.IsNaN(value)) {
      return 0.0;
    }
    if (value >= double.MaxValue) {
      return double.MaxValue;
    }
    return baseValue;
  }

  /// <summary>
  /// A null value becomes AttachablePointCollection.Empty; any other value is kept as given.
  /// </summary>
  private static object OnCoerceAttachablePoints (DependencyObject d, object baseValue) => baseValue ?? AttachablePointCollection.Empty;

  /// <summary>
  /// Runs on the child carrying the attached value; only a direct visual parent that is an
  /// AttachableElement is affected, and only arrange, not measure, is requested.
  /// </summary>
  private static void OnWrapChanged (DependencyObject d, DependencyPropertyChangedEventArgs e) {
    if (d is UIElement uiElement && VisualTreeHelper.GetParent(uiElement) is AttachableElement element) {
      element.InvalidateArrange();
    }
  }

  /// <summary>
  /// Slots of the four-entry SideInfo array returned by GetSideInfo.
  /// </summary>
  private const int LeftSideIndex = 0;
  private const int TopSideIndex = 1;
  private const int RightSideIndex = 2;
  private const int BottomSideIndex = 3;

  /// <inheritdoc />
  protected override Size MeasureOverride(Size availableSize) {
    // Both caches are cleared first so the layout and the per-side data reflect the current
    // children and points; GetSideInfo rebuilds _sideInfo further down.
    _layoutInfo = null;
    _sideInfo = null;

    double attachPointDepth = AttachPointDepth;
    // Passing true measures every child with the full available size before its desired size is
    // read.
    var layoutInfo = GetLayoutInfo(true, availableSize);
    var connectedElementSize = GetConnectedElementSize();

    // With AttachToElement the block takes the connected element's size outright when both its
    // width and height are positive, skipping every size rule below. When AttachToElement is set
    // but no connected size is known, the smaller first-point margin is chosen for GetSideInfo
    // below.
    if (AttachToElement) {
      if (connectedElementSize.Width > 0 && connectedElementSize.Height > 0) {
        _defaultFirstPointMargin = DefaultFirstPointMargin;
        return connectedElementSize;
      }
      _defaultFirstPointMargin = DefaultFirstPointMarginForAttached;
    } else {
      _defaultFirstPointMargin = DefaultFirstPointMargin;
    }

    // Content size from the child grid: the column total (sum of uniform columns or the widest
    // row) and the sum of row heights.
    double availWidth = layoutInfo.TotalColumnWidth;
    double availHeight = layoutInfo.TotalRowHeight;

    var padding = Padding;

    // Padding is added only on an axis that has content, so an empty panel measures zero there
    // instead of bare padding.
    if (availWidth > 0) {
      availWidth += padding.Left + padding.Right;
    }
    if (availHeight > 0) {
      availHeight += padding.Top + padding.Bottom;
    }

    var sideInfo = GetSideInfo();
    var textToRender = GetTextToRender();

    double strokeThickness = StrokeThickness;
    double doubleThickness = strokeThickness * 2;

    bool leftBorder = LeftBorder;

    double requiredWidth = 0;
    double requiredHeight = 0;

    // Each side with an outward notch needs AttachPointDepth extra room for the tab that sticks
    // out; inward notches cut into the body and add nothing.
    if (sideInfo[LeftSideIndex].HasOutwardPoint) {
      requiredWidth += attachPointDepth;
    }
    if (sideInfo[RightSideIndex].HasOutwardPoint) {
      requiredWidth += attachPointDepth;
    }
    if (sideInfo[TopSideIndex].HasOutwardPoint) {
      requiredHeight += attachPointDepth;
    }
    if (sideInfo[BottomSideIndex].HasOutwardPoint) {
      requiredHeight += attachPointDepth;
    }

    // Example: a 100 by 20 child grid, stroke 1 and one outward point on the right with depth 8
    // gives 100 + 2 + 8 = 110 wide and 20 + 2 = 22 high.
    var result = new Size(availWidth + doubleThickness + requiredWidth, availHeight + doubleThickness + requiredHeight);

    // Required for left-center or right-center terminals coming out of the left side of the block
    if (!leftBorder) {
      result.Width -= strokeThickness;
    }

    // Consider any required articulation point sizes
    double requiredHeightForLeftOrRight = Math.Max(sideInfo[LeftSideIndex].RequiredSize, sideInfo[RightSideIndex].RequiredSize);
    double requiredHeightForTopOrBottom = Math.Max(sideInfo[TopSideIndex].RequiredSize, sideInfo[BottomSideIndex].RequiredSize);

    result.Width = Math.Max(result.Width, requiredHeightForTopOrBottom);
    result.Height = Math.Max(result.Height, requiredHeightForLeftOrRight);

    // If text is required, add that to the size
    if (textToRender is not null) {
      var textPadding = TextPadding;

      // The label sits to the left of the child grid, so its width including trailing spaces plus
      // horizontal text padding is added, while its height only raises the minimum. With the
      // default padding of 3 and 3, a 40-wide label adds 46.
      result.Width += textToRender.WidthIncludingTrailingWhitespace + textPadding.Left + textPadding.Right;
      result.Height = Math.Max(result.Height, textToRender.Height + textPadding.Top + textPadding.Bottom);
    }

    // An outward bottom tab hangs below the connected element, so its depth is added before the
    // connected height is compared.
    if (connectedElementSize.Height > 0 && sideInfo[BottomSideIndex].HasOutwardPoint) {
      connectedElementSize.Height += attachPointDepth;
    }

    // The block ends up at least as tall as the element connected to it.
    result.Height = Math.Max(result.Height, connectedElementSize.Height);

    return result;
  }

  /// <summary>
  /// Returns _layoutInfo when it is set; otherwise walks the children in order, placing each in the
  /// current row and column and starting a new row after a child marked Wrap, and returns the new
  /// LayoutInfo.
  /// </summary>
  private LayoutInfo GetLayoutInfo (bool measure, Size availableSize) {
    if (_layoutInfo is not null) {
      return _layoutInfo;
    }

    // ColumnWidths stays null unless UniformColumns is set; ArrangeOverride reads it only in that
    // mode.
    var layoutInfo = new LayoutInfo {
      RowHeights = [],
    };

    bool uniformColumns = UniformColumns;

    if (uniformColumns) {
      layoutInfo.ColumnWidths = [];
    }

    int rowIndex = 0;
    int columnIndex = 0;
    double desiredWidth = 0;

    foreach (var child in InternalChildren.OfType<UIElement>()) {
      // Arrange passes false, so the desired sizes from the last measure pass are reused without
      // measuring again.
      if (measure) {
        child.Measure(availableSize);
      }

      var size = child.DesiredSize;

      GetRowLayout(layoutInfo, rowIndex, size);
      desiredWidth = GetColumnLayout(uniformColumns, layoutInfo, columnIndex, size, desiredWidth);

      bool shouldWrap = GetWrap(child);

      // A wrapping child still belongs to the current row; the break comes after it, and the
      // running row width restarts at zero.
      if (shouldWrap) {
        ++rowIndex;
        columnIndex = 0;
        desiredWidth = 0;
      } else {
        ++columnIndex;
      }
    }

    return layoutInfo;
  }

  /// <summary>
  /// Adds a row entry when the row is new, keeps each row's height at its tallest child, and moves
  /// TotalRowHeight by the difference. Example: a row at 20 receiving a 30-high child becomes 30
  /// and the total rises by 10.
  /// </summary>
  private static void GetRowLayout (LayoutInfo layoutInfo, int rowIndex, Size desiredSize) {
    if (layoutInfo.RowHeights.Count == rowIndex) {
      layoutInfo.RowHeights.Add(0);
    }

    double rowHeight = layoutInfo.RowHeights[rowIndex];
    double newRowHeight = Math.Max(desiredSize.Height, rowHeight);

    layoutInfo.RowHeights[rowIndex] = newRowHeight;
    layoutInfo.TotalRowHeight = layoutInfo.TotalRowHeight - rowHeight + newRowHeight;
  }

  /// <summary>
  /// With uniform columns each column keeps its widest child and the total is the sum of column
  /// widths. Otherwise x is the running width of the current row and the total is the widest row:
  /// rows of 40 + 30 and of 50 give 70.
  /// </summary>
  private static double GetColumnLayout (bool uniformColumns, LayoutInfo layoutInfo, int columnIndex, Size desiredSize, double x) {
    if (uniformColumns) {
      if (layoutInfo.ColumnWidths.Count == columnIndex) {
        layoutInfo.ColumnWidths.Add(0);
      }

      double columnWidth = layoutInfo.ColumnWidths[columnIndex];
      double newColumnWidth = Math.Max(desiredSize.Width, columnWidth);

      layoutInfo.ColumnWidths[columnIndex] = newColumnWidth;
      layoutInfo.TotalColumnWidth = layoutInfo.TotalColumnWidth - columnWidth + newColumnWidth;
    } else {
      double newX = x + desiredSize.Width;

      layoutInfo.TotalColumnWidth = Math.Max(layoutInfo.TotalColumnWidth, newX);
      x = newX;
    }

    return x;
  }

  /// <summary>
  /// Returns the desired size of the item connected to this block through one of its points, or a
  /// zero size when there are no points, no matching point, no parent block or panel, no
  /// connection, or no connected item.
  /// </summary>
  private Size GetConnectedElementSize () {
    var points = AttachablePoints;
    var size = default(Size);
    if (points.Count == 0) {
      return size;
    }

    int index;
    // With AttachToElement the first point is used; otherwise the first point whose alignment
    // Utils.IsRightSide accepts.
    if (AttachToElement) {
      index = 0;
    } else {
      index = points.IndexOf(p => Utils.IsRightSide(p.Alignment));
      if (index < 0) {
        return size;
      }
    }
    var blockElement = BlockElement;
    var blockSectionPanel = blockElement?.Panel;

    if (blockSectionPanel is null) {
      return size;
    }

    // The connection is looked up on the parent block by point index and this part's PartName.
    var connection = blockElement.GetConnection(index, PartName);
    if (connection is null) {
      return size;
    }

    var item = blockSectionPanel.Lookup.GetConnectedItem(connection);
    if (item is null) {
      return size;
    }

    size = item.DesiredSize;
    return size;
  }

  /// <inheritdoc />
  protected override Size ArrangeOverride(Size finalSize) {
    // Drops the cached outline so OnRender rebuilds it, along with the highlight geometries, for
    // the arranged size.
    _geometry = null;

    double thickness = StrokeThickness;
    bool uniformColumns = UniformColumns;

    // Uses the desired sizes from measure; finalSize is not used to size the children.
    var layoutInfo = GetLayoutInfo(false, finalSize);
    var sideInfo = GetSideInfo();

    double width = GetTextToRender()?.Width ?? 0;
    bool leftBorder = LeftBorder;

    var textMargin = TextPadding;
    var margin = Padding;

    if (width > 0) {
      width += textMargin.Left + textMargin.Right;
    }

    // The child grid starts after the left stroke, counted only when there is a left border, and
    // after the label width plus its horizontal padding.
    double rectLeft = (leftBorder ? thickness : 0) + width;
    double rectTop = thickness;

    double x = rectLeft + margin.Left;
    double y = rectTop + margin.Top;

    int rowIndex = 0;
    int columnIndex = 0;

    // Outward tabs on the left or top push the first cell right or down by their depth, matching
    // the room added in MeasureOverride.
    if (sideInfo[LeftSideIndex].HasOutwardPoint) {
      x += AttachPointDepth;
    }
    if (sideInfo[TopSideIndex].HasOutwardPoint) {
      y += AttachPointDepth;
    }

    foreach (var child in InternalChildren.OfType<UIElement>()) {
      var desiredSize = child.DesiredSize;

      // Uniform columns give every cell in a column the same width; otherwise each child gets its
      // own desired width. Every cell takes its row's full height.
      double w = uniformColumns
        ? layoutInfo.ColumnWidths[columnIndex]
        : desiredSize.Width;

      var rect = new Rect(x, y, w, layoutInfo.RowHeights[rowIndex]);

      child.Arrange(rect);

      bool shouldWrap = GetWrap(child);

      // After a wrapping child the next row starts back at the grid's left edge, including the
      // left tab offset.
      if (shouldWrap) {
        y += layoutInfo.RowHeights[rowIndex];
        x = rectLeft + margin.Left + (sideInfo[LeftSideIndex].HasOutwardPoint ? AttachPointDepth : 0);
        ++rowIndex;
        columnIndex = 0;
      } else {
        ++columnIndex;
        // Without a wrap the next child starts where this cell ends.
        x = rect.Right;
      }
    }

    // The panel claims the whole final size even when its children need less.
    return finalSize;
  }

  /// <summary>
  /// Cached label, rebuilt when the text changes and otherwise updated in place by GetTextToRender.
  /// </summary>
  private FormattedText _labelText;

  /// <summary>
  /// Returns null for null or empty text, so callers skip the label entirely. The FormattedText
  /// instance is kept while the text stays the same, and only its font and brush are updated on
  /// later calls.
  /// </summary>
  private FormattedText GetTextToRender () {
    string text = Text;

    if (string.IsNullOrEmpty(text)) {
      return null;
    }

    var dpi = VisualTreeHelper.GetDpi(this);

    // A new FormattedText is made only when the string differs, so DPI and flow direction take
    // effect only then, while font and brush are reapplied on every call.
    if (_labelText is null || _labelText.Text != text) {
      _labelText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection,
                                     new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize,
                                     Foreground, dpi.PixelsPerDip);
    } else {
      _labelText.SetFontFamily(FontFamily);
      _labelText.SetFontSize(FontSize);
      _labelText.SetFontStyle(FontStyle);
      _labelText.SetFontWeight(FontWeight);
      _labelText.SetFontStretch(FontStretch);
      _labelText.SetForegroundBrush(Foreground);
    }

    // An infinite LabelMaxWidth maps to 0, which FormattedText treats as no width limit.
    double maxWidth = LabelMaxWidth;
    if (double.IsInfinity(maxWidth)) {
      maxWidth = 0;
    }

    _labelText.MaxTextWidth = maxWidth;
    _labelText.TextAlignment = TextAlignment;

    return _labelText;
  }

  /// <summary>
  /// Indices into AttachablePoints whose notches get a highlight outline; null when none are set.
  /// </summary>
  private List<int> _highlightIndices;

  /// <summary>
  /// Highlights the articulation point at the specified index with a yellow outline.
  /// The user can click on the yellow outlines to disambiguate between multiple
  /// connections to the same block from this block.
  /// </summary>
  /// <param name="index">The articulation point index.</param>
  internal void Highlight (int index) {
    // Adding the same index twice has no extra effect, since CheckAndAddHighlightGeometry only
    // asks whether the list contains it.
    _highlightIndices ??= [];
    _highlightIndices.Add(index);
    InvalidateVisual();
  }

  internal void ClearHighlights () {
    // Skips the repaint when nothing is highlighted.
    if (!(_highlightIndices?.Count > 0)) {
      return;
    }

    _highlightIndices = null;
    InvalidateVisual();
  }

  /// <summary>
  /// Gets the connection rectangle for a given point.
  /// </summary>
  /// <param name="pointIndex">Index of the point.</param>
  public Rect GetConnectionRect (int pointIndex) {
    // Negative indices throw; an index past the last point gives Rect.Empty, and a point that
    // could not be placed gives the default zero rect from GetConnectionRects.
    if (pointIndex < 0) {
      throw new ArgumentOutOfRangeException(nameof(pointIndex));
    }

    var result = GetConnectionRects();
    if (pointIndex < result.Length) {
      return result[pointIndex];
    }

    return Rect.Empty;
  }

  /// <summary>
  /// Gets the connection rectangles where each element in the array
  /// corresponds to an attachable point that can be produced from this block.
  /// These rectangles are used for hit testing where the user releases the
  /// mouse to determine where to snap the new block's connector to.
  /// </summary>
  public Rect[] GetConnectionRects () {
    var points = AttachablePoints;
    if (points.Count == 0) {
      return [];
    }

    // One entry per point in AttachablePoints order; entries stay at the default zero rect for
    // points that do not fit.
    var rects = new Rect[points.Count];
    var totalBounds = GetPointMiddleLineRect();

    var cr = CornerRadius;

    double thickness = StrokeThickness;
    bool leftBorder = LeftBorder;

    // Same half-stroke inset as GetGeometry, so the hit rectangles sit on the drawn notches. With
    // stroke 1, bounds 0, 0, 100, 40 become 0.5, 0.5, 99, 39.
    if (SnapsToDevicePixels && thickness > 0 && thickness < 2.0) {
      double inflate = -thickness / 2.0;
      totalBounds.Inflate(inflate, inflate);
    }

    // Too small to place any point, so every rect keeps its default.
    if (totalBounds.Width < 1 || totalBounds.Height < 1) {
      return rects;
    }

    var positions = GetStartPositionsAndPoints(totalBounds);

    double x = totalBounds.Left;
    // Each edge's groups are walked in the same order as in GetGeometry, passing on the returned
    // end so a later group starts after an earlier one; a null figure means only rectangles are
    // written.
    double y = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.TopAlignLeft], x, true, true, totalBounds);
    y = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.TopAlignCenter], y, true, true, totalBounds);
    AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.TopAlignRight], y, true, true, totalBounds);

    y = totalBounds.Top;
    x = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.RightAlignTop], y, false, false, totalBounds);
    x = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.RightAlignCenter], x, false, false, totalBounds);
    AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.RightAlignBottom], x, false, false, totalBounds);

    x = totalBounds.Left;
    y = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.LeftAlignBottom], x, false, true, totalBounds);
    y = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.LeftAlignCenter], y, false, true, totalBounds);
    AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.LeftAlignTop], y, false, true, totalBounds);

    // With a left border the bottom walk starts past the bottom-left corner radius.
    x = totalBounds.Left + (leftBorder ? cr.BottomLeft : 0);
    y = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.BottomAlignRight], x, true, false, totalBounds);
    y = AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.BottomAlignCenter], y, true, false, totalBounds);
    AddPointsToFigureOrRect(null, rects, positions[(int)AttachPointAlignment.BottomAlignLeft], y, true, false, totalBounds);

    return rects;
  }

  /// <inheritdoc />
  protected override void OnRender(DrawingContext dc) {
    // The outline is drawn inside the area left after outward tabs take their depth from the
    // element's size.
    var rect = GetPointMiddleLineRect();

    if (rect.Width < 1 || rect.Height < 1) {
      return;
    }

    // Cached until the next arrange; null when the inset rect is too small.
    var geometry = GetGeometry(rect);

    var pen = GetPen();
    var brush = Fill;

    var size = Utils.GetSize(this);
    if (geometry is not null) {
      // The body is skipped when both fill and pen are null; the label and highlights are still
      // drawn below.
      if (brush is not null || pen is not null) {
        dc.DrawGeometry(brush, pen, geometry);

        // Without a left border, a fill-only strip 2 units wide is painted just left of the
        // element's left edge, spanning the height less one stroke.
        if (!LeftBorder) {
          double thickness = StrokeThickness;

          var strokeRect = new Rect(-2, thickness / 2, 2,
                                    size.Height - thickness);

          dc.DrawRectangle(brush, null, strokeRect);
        }
      }
    }

    DrawText(rect, dc);
    DrawHighlight(dc);
  }

  /// <summary>
  /// Places the label at innerRect's left plus TextPadding.Left; the vertical position depends on
  /// VerticalTextAlignment.
  /// </summary>
  private void DrawText (Rect innerRect, DrawingContext dc) {
    var textToRender = GetTextToRender();
    if (textToRender is null) {
      return;
    }

    var textMargin = TextPadding;

    var point = new Point(innerRect.Left + textMargin.Left, 0);

    switch (VerticalTextAlignment) {
      case VerticalAlignment.Center:
        // Centers within innerRect, shifted up half a unit. Example: top 0, height 30 and text 16
        // high give y = 7 - 0.5 = 6.5.
        point.Y = innerRect.Top + ((innerRect.Height - textToRender.Height) / 2) - 0.5;
        break;
      case VerticalAlignment.Bottom:
        point.Y = innerRect.Bottom - textToRender.Height - textMargin.Bottom;
        break;
      // Top, Stretch and any other value use TextPadding.Top measured from the element's top, not
      // from innerRect.
      default:
        point.Y = textMargin.Top;
        break;
    }

    dc.DrawText(textToRender, point);
  }

  /// <summary>
  /// Highlight geometries are collected while GetGeometry builds the outline, so nothing is drawn
  /// here until an outline has been built while highlighted indices were set.
  /// </summary>
  private void DrawHighlight (DrawingContext dc) {
    if (_highlightGeometries is null) {
      return;
    }

    var pen = GetHighlightPen();

    // In AttachToElement mode the whole outline is traced with the highlight pen instead of single
    // notches.
    if (AttachToElement) {
      dc.DrawGeometry(null, pen, _geometry);
      return;
    }
    foreach (var g in _highlightGeometries) {
      dc.DrawGeometry(null, pen, g);
    }
  }

  #region Rendering methods

  /// <summary>
  /// Cached pens: _pen is frozen and cleared by OnPenChanged; _highlightPen is cleared by
  /// OnHighlightPenChanged.
  /// </summary>
  private Pen _pen;
  private Pen _highlightPen;

  /// <summary>
  /// Returns null, meaning no outline, when the stroke thickness is zero, negative or NaN, or when
  /// Stroke is null.
  /// </summary>
  private Pen GetPen () {
    if (_pen is not null) {
      return _pen;
    }

    double thickness = StrokeThickness;
    if (thickness <= 0 || double.IsNaN(thickness)) {
      return null;
    }

    var stroke = Stroke;
    if (stroke is null) {
      return null;
    }

    // Joins are set to round here; caps, dash cap and miter limit come from the stroke properties.
    var pen = new Pen {
      Thickness = thickness,
      Brush = stroke,
      StartLineCap = StrokeStartLineCap,
      EndLineCap = StrokeEndLineCap,
      DashCap = StrokeDashCap,
      LineJoin = PenLineJoin.Round,
      MiterLimit = StrokeMiterLimit,
    };

    var dashArray = StrokeDashArray;
    double dashOffset = StrokeDashOffset;

    // A dash style is created only when there is a dash pattern or a nonzero offset, so solid
    // strokes carry none.
    if (dashArray?.Count > 0 || !dashOffset.Equals(0.0)) {
      pen.DashStyle = new DashStyle(dashArray, dashOffset);
    }

    // Frozen so the pen can be cached and reused across renders.
    pen.Freeze();
    _pen = pen;

    return pen;
  }

  private Pen GetHighlightPen () {
    if (_highlightPen is not null) {
      return _highlightPen;
    }

    // Three units thicker than the normal stroke, so with stroke 1 the highlight is 4 wide and
    // shows around the notch line.
    double thickness = StrokeThickness + 3;

    var pen = new Pen {
      Thickness = thickness,
      Brush = HighlightStroke,
      StartLineCap = PenLineCap.Flat,
      EndLineCap = PenLineCap.Flat,
      DashCap = StrokeDashCap,
      LineJoin = StrokeLineJoin,
      MiterLimit = StrokeMiterLimit,
    };

    var dashArray = StrokeDashArray;
    double dashOffset = StrokeDashOffset;

    if (dashArray?.Count > 0 || !dashOffset.Equals(0.0)) {
      pen.DashStyle = new DashStyle(dashArray, dashOffset);
    }

    _highlightPen = pen;

    return pen;
  }

  /// <summary>
  /// Builds the outline as two open figures: one from the top-left across the top and down the
  /// right side, the other from the top-left down the left side, across the bottom and round the
  /// bottom-right corner, with the end handle appended when ShowEndHandle is set. Returns the
  /// cached geometry when present, and null when the inset rect is under 1 unit on either axis.
  /// </summary>
  private Geometry GetGeometry (Rect rect) {
    if (_geometry is not null) {
      return _geometry;
    }

    // Highlight geometries are collected afresh while the notches are added below.
    _highlightGeometries = null;

    var cr = CornerRadius;

    double thickness = StrokeThickness;
    bool showEnd = ShowEndHandle;
    // With ShowEndHandle the bottom edge runs 48 units past the right side and the right side
    // stops HandleHeight higher, leaving room for the handle shape.
    int extraWidth = showEnd ? 48 : 0;
    double endHandleHeight = showEnd ? HandleHeight : 0.0;
    bool leftBorder = LeftBorder;

    // For thin strokes the rect is inset by half the stroke, so a stroke centred on the path stays
    // inside the original bounds; thickness 1 moves each edge in by 0.5.
    if (SnapsToDevicePixels && thickness > 0 && thickness < 2.0) {
      rect.Inflate(-thickness / 2, -thickness / 2);
    }

    if (rect.Width < 1 || rect.Height < 1) {
      return null;
    }

    var positions = GetStartPositionsAndPoints(rect);

    double x = rect.Left;

    PathFigure figure;
    // With a left border the top-left corner is rounded by a quadratic curve through the corner
    // point; without one the outline starts square at the top-left.
    if (leftBorder) {
      figure = new PathFigure {
        StartPoint = new Point(rect.Left, rect.Top + cr.TopLeft),
        IsClosed = false,
      };

      figure.Segments.Add(CreateQBSegment(rect.Left, rect.Top, rect.Left + cr.TopLeft, rect.Top));
    } else {
      figure = new PathFigure {
        StartPoint = new Point(rect.Left, rect.Top),
        IsClosed = false,
      };
    }
    // Top groups run left to right from rect.Left; each call returns the end of its last notch,
    // and the next group starts after it.
    double y = AddPointsToFigureOrRect(figure, null, positions[(int)AttachPointAlignment.TopAlignLeft], x, true, true, rect);
    y = AddPointsToFigureOrRect(figure, null, positions[(int)AttachPointAlignment.TopAlignCenter], y, true, true, rect);
    AddPointsToFigureOrRect(figure, null, positions[(int)AttachPointAlignment.TopAlignRight], y, true, true, rect);

    // The top edge stops before the top-right radius and turns down the right side.
    figure.Segments.Add(CreateLine(rect.Right - cr.TopRight, rect.Top, true));
    figure.Segments.Add(CreateQBSegment(rect.Right, rect.Top, rect.Right, rect.Top + cr.TopRight));

    y = rect.Top;

    // Right-side groups run downward from rect.Top with the same chaining.
    y = AddPointsToFigureOrRect(figure, null, positions[(int)AttachPointAlignment.RightAlignTop], y, false, false, rect);
    y = AddPointsToFigureOrRect(figure, null, positions[(int)AttachPointAlignment.RightAlignCenter], y, false, false, rect);
    AddPointsToFigureOrRect(figure, null, positions[(int)AttachPointAlignment.RightAlignBottom], y, false, false, rect);

    // The first figure ends above the bottom-right corner, and also above the end handle when it
    // is shown.
    figure.Segments.Add(CreateLine(rect.Right, rect.Bottom - cr.BottomRight - endHandleHeight, true));

    PathFigure startFigure;
    x = rect.Left;

    // The second figure starts again at the top-left; with a left border it walks the left-side
    // groups downward, then rounds the bottom-left corner.
    if (leftBorder) {
      startFigure = new PathFigure {
        StartPoint = new Point(rect.Left, rect.Top + cr.TopLeft),
        IsClosed = false,
      };

      y = AddPointsToFigureOrRect(startFigure, null, positions[(int)AttachPointAlignment.LeftAlignBottom], x, false, true, rect);
      y = AddPointsToFigureOrRect(startFigure, null, positions[(int)AttachPointAlignment.LeftAlignCenter], y, false, true, rect);
      AddPointsToFigureOrRect(startFigure, null, positions[(int)AttachPointAlignment.LeftAlignTop], y, false, true, rect);

      startFigure.Segments.Add(CreateLine(rect.Left, rect.Bottom - cr.BottomLeft, true));
      startFigure.Segments.Add(CreateQBSegment(rect.Left, rect.Bottom, rect.Left + cr.BottomLeft, rect.Bottom));
    } else {
      startFigure = new PathFigure {
        StartPoint = new Point(rect.Left, rect.Top),
        IsClosed = false,
      };

      // The left side line is unstroked, so it shapes the fill but draws no border.
      startFigure.Segments.Add(CreateLine(rect.Left, rect.Bottom, false));
    }

    // Bottom groups run left to right starting from rect.Left.
    y = AddPointsToFigureOrRect(startFigure, null, positions[(int)AttachPointAlignment.BottomAlignRight], x, true, false, rect);
    y = AddPointsToFigureOrRect(startFigure, null, positions[(int)AttachPointAlignment.BottomAlignCenter], y, true, false, rect);
    AddPointsToFigureOrRect(startFigure, null, positions[(int)AttachPointAlignment.BottomAlignLeft], y, true, false, rect);

    // extraWidth carries the bottom edge and its rounded corner past rect.Right when the end
    // handle is shown.
    startFigure.Segments.Add(CreateLine(rect.Right - cr.BottomRight + extraWidth, rect.Bottom, true));
    startFigure.Segments.Add(CreateQBSegment(rect.Right + extraWidth, rect.Bottom, rect.Right + extraWidth, rect.Bottom - cr.BottomRight));

    // The end handle climbs HandleHeight up the extended right side, turns back left along the
    // handle's top to rect.Right, and curves up into the body's right side.
    if (showEnd) {
      startFigure.Segments.Add(CreateLine(rect.Right + extraWidth, rect.Bottom - endHandleHeight + cr.BottomRight, true));
      startFigure.Segments.Add(CreateQBSegment(rect.Right + extraWidth, rect.Bottom - endHandleHeight, rect.Right + extraWidth - cr.BottomRight, rect.Bottom - endHandleHeight));

      startFigure.Segments.Add(CreateLine(rect.Right + cr.BottomRight, rect.Bottom - endHandleHeight, true));
      startFigure.Segments.Add(CreateQBSegment(rect.Right, rect.Bottom - endHandleHeight, rect.Right, rect.Bottom - endHandleHeight - cr.BottomRight));
    }

    var geometry = new PathGeometry();

    geometry.Figures.Add(figure);
    geometry.Figures.Add(startFigure);
    // Frozen so it can be kept in _geometry and drawn again without being rebuilt.
    geometry.Freeze();

    _geometry = geometry;

    return geometry;
  }

  /// <summary>
  /// Places one group of points along an edge and either appends their notch segments to pathFigure
  /// or writes their hit rectangles into rects; either may be null. horizontal picks a top or
  /// bottom edge, nearEnd picks top or left over bottom or right, and lastEndPoint is where the
  /// previous group ended. Returns the end coordinate of the last placed notch.
  /// </summary>
  private double AddPointsToFigureOrRect(PathFigure pathFigure, Rect[] rects, PositionInfo positionInfo, double lastEndPoint, bool horizontal, bool nearEnd, Rect totalBounds) {
    // An empty or missing group leaves the running end unchanged.
    if (positionInfo is null || positionInfo.Points.Count == 0) {
      return lastEndPoint;
    }

    double position = positionInfo.Position;

    double gap = AttachPointGap;
    double depth = AttachPointDepth;

    // The larger of the two right-hand corner radii is kept clear at the far end of every edge.
    double cornerRadius = Math.Max(CornerRadius.TopRight, CornerRadius.BottomRight);

    foreach ((int pointIndex, var point) in positionInfo.Points) {
      // An unset margin means DefaultMargin; it is the space after this point before the next one
      // in the group.
      double margin = point.Margin <= 0 ? DefaultMargin : point.Margin;

      if (horizontal) {
        double y = nearEnd ? totalBounds.Top : totalBounds.Bottom;
        var startPoint = new Point(position, y);

        // A point that would start at or before the previous notch's end is pushed one unit past
        // it.
        if (startPoint.X <= lastEndPoint) {
          startPoint.X = lastEndPoint + 1;
        }
        // When the notch would run into the far corner, the rest of the group is dropped; those
        // points get no segment and no rect.
        if (startPoint.X + gap > totalBounds.Right - cornerRadius) {
          break;
        }

        if (pathFigure is not null) {
          pathFigure.Segments.Add(new LineSegment(startPoint, true));

          var segments = CreateConnectionSegments(startPoint.X, y, depth, gap, true, nearEnd, point.Inward);
          AddSegments(pathFigure, segments);

          CheckAndAddHighlightGeometry(pointIndex, startPoint, segments);
        }

        if (rects is not null) {
          // The hit rect spans the notch's width and reaches depth to either side of the edge.
          // Example: start x 50 on y 0 with gap 12 and depth 8 gives Rect(50, -8, 12, 16).
          var rect = new Rect(startPoint.X, y - depth, gap, depth * 2);
          rects[pointIndex] = rect;
        }

        // The next point in the group starts this point's margin after the notch ends.
        lastEndPoint = startPoint.X + gap;
        position = lastEndPoint + margin;
      } else {
        // Vertical edges mirror the horizontal case, with x fixed at the left or right side and
        // positions measured down the edge.
        double x = nearEnd ? totalBounds.Left : totalBounds.Right;
        var startPoint = new Point(x, position);

        if (startPoint.Y <= lastEndPoint) {
          startPoint.Y = lastEndPoint + 1;
        }
        if (startPoint.Y + gap > totalBounds.Bottom - cornerRadius) {
          break;
        }

        if (pathFigure is not null) {
          pathFigure.Segments.Add(new LineSegment(startPoint, true));

          var segments = CreateConnectionSegments(x, startPoint.Y, depth, gap, false, nearEnd, point.Inward);
          AddSegments(pathFigure, segments);

          CheckAndAddHighlightGeometry(pointIndex, startPoint, segments);
        }

        if (rects is not null) {
          // Here the rect is twice the depth wide and gap tall, centred on the side line.
          var rect = new Rect(x - depth, startPoint.Y, depth * 2, gap);
          rects[pointIndex] = rect;
        }

        lastEndPoint = startPoint.Y + gap;
        position = lastEndPoint + margin;
      }
    }

    return lastEndPoint;
  }

  /// <summary>
  /// Outlines of highlighted notches, built by CheckAndAddHighlightGeometry during GetGeometry and
  /// drawn by DrawHighlight.
  /// </summary>
  private List<Geometry> _highlightGeometries;

  /// <summary>
  /// Adds an outline only when the point's index is in _highlightIndices.
  /// </summary>
  private void CheckAndAddHighlightGeometry(int index, Point startPoint, IList<PathSegment> segments) {
    if (_highlightIndices?.Contains(index) != true) {
      return;
    }

    _highlightGeometries ??= [];

    _highlightGeometries.Add(CreateHighlightGeometry(startPoint, segments));
  }

  private static void AddSegments(PathFigure pathFigure, IEnumerable<PathSegment> segments) {
    foreach (var item in segments) {
      pathFigure.Segments.Add(item);
    }
  }

  /// <summary>
  /// An open figure starting at the notch's start point and following only its segments, so the
  /// highlight traces just that notch.
  /// </summary>
  private static Geometry CreateHighlightGeometry(Point startPoint, IEnumerable<PathSegment> connectionSegments) {
    var result = new PathGeometry([new PathFigure(startPoint, connectionSegments, false)]);
    result.Freeze();
    return result;
  }

  /// <summary>
  /// Stroked by default; false gives an edge that shapes the fill but draws no line.
  /// </summary>
  private static LineSegment CreateLine(double x, double y, bool stroked = true) => new(new Point(x, y), stroked);

  /// <summary>
  /// The first point is the curve's control point and the second its end; these curves round the
  /// corners.
  /// </summary>
  private static QuadraticBezierSegment CreateQBSegment(double x1, double y1, double x2, double y2) => new(new Point(x1, y1), new Point(x2, y2), true);

  /// <summary>
  /// Builds the five segments of one notch, gap wide and depth deep, starting at (x, y) on the
  /// edge, with 5-unit rounded corners at its depth end.
  /// </summary>
  private static IList<PathSegment> CreateConnectionSegments(double x, double y, double depth, double gap, bool horizontal, bool nearEnd, bool inward) {
    // sign points away from the edge: +1 on a top or left edge and -1 on a bottom or right edge
    // both point into the block, and an outward point flips it so the tab sticks out.
    int sign = nearEnd ? 1 : -1;

    if (!inward) {
      sign *= -1;
    }


    double delta = 5 * sign;
    double depthAdjusted = depth * sign;

    var resultSegments = new List<PathSegment>(5);

    // Example for an inward notch on a top edge at x 50, y 0, depth 8, gap 12: line to (50, 3),
    // curve via (50, 8) to (55, 8), line to (57, 8), curve via (62, 8) to (62, 3), line back to
    // (62, 0).
    if (horizontal) {
      resultSegments.Add(CreateLine(x, y + depthAdjusted - delta));
      resultSegments.Add(CreateQBSegment(x, y + depthAdjusted, x + 5, y + depthAdjusted));
      resultSegments.Add(CreateLine(x + gap - 5, y + depthAdjusted));
      resultSegments.Add(CreateQBSegment(x + gap, y + depthAdjusted, x + gap, y + depthAdjusted - delta));
      resultSegments.Add(CreateLine(x + gap, y));
    } else {
      resultSegments.Add(CreateLine(x + depthAdjusted - delta, y));
      resultSegments.Add(CreateQBSegment(x + depthAdjusted, y, x + depthAdjusted, y + 5));
      resultSegments.Add(CreateLine(x + depthAdjusted, y + gap - 5));
      resultSegments.Add(CreateQBSegment(x + depthAdjusted, y + gap, x + depthAdjusted - delta, y + gap));
      resultSegments.Add(CreateLine(x, y + gap));
    }

    return resultSegments;
  }

  #endregion

  /// <summary>
  /// Gets the rect bounding the inner middle line of the block.  The middle
  /// line is used to render rounded corners should enough space be available.
  /// </summary>
  private Rect GetPointMiddleLineRect () {
    // Example: a 120 by 60 element with outward points on the right and bottom and depth 8 gives
    // 0, 0, 112, 52. Sizes of zero or less are returned as they are.
    var size = Utils.GetSize(this);
    var result = new Rect(default, size);

    if (result.Width <= 0 || result.Height <= 0) {
      return result;
    }

    double distance = AttachPointDepth;
    var sideInfo = GetSideInfo();

    // The left side gives up depth only when there is also a left border; inward points take no
    // room on any side.
    if (sideInfo[LeftSideIndex].HasPoint) {
      if (sideInfo[LeftSideIndex].HasOutwardPoint && LeftBorder) {
        result.X += distance;
        result.Width -= distance;
      }
    }
    if (sideInfo[TopSideIndex].HasPoint) {
      if (sideInfo[TopSideIndex].HasOutwardPoint) {
        result.Y += distance;
        result.Height -= distance;
      }
    }
    if (sideInfo[RightSideIndex].HasPoint) {
      if (sideInfo[RightSideIndex].HasOutwardPoint) {
        result.Width -= distance;
      }
    }
    if (sideInfo[BottomSideIndex].HasPoint) {
      if (sideInfo[BottomSideIndex].HasOutwardPoint) {
        result.Height -= distance;
      }
    }

    return result;
  }

  /// <summary>
  /// Per-side flags and lengths indexed by the side constants; cleared at the start of each measure
  /// pass.
  /// </summary>
  private SideInfo[] _sideInfo;

  /// <summary>
  /// Records for each side whether it has points, inward or outward ones, and the length they need
  /// along it. Example with gap 12 and first margin 14: one right-side point needs 14 + 12 + 14 =
  /// 40, and a second with no margin adds 12 + 48 = 60 for 100; a centred first point drops its
  /// leading margin, giving 26.
  /// </summary>
  private SideInfo[] GetSideInfo () {
    if (_sideInfo is not null) {
      return _sideInfo;
    }

    // An empty points list leaves all four entries at their defaults, which MeasureOverride reads
    // as no extra size.
    _sideInfo = new SideInfo[4];

    var points = AttachablePoints;
    if (points.Count == 0) {
      return _sideInfo;
    }

    double gap = AttachPointGap;

    foreach (var point in points) {
      int index = GetSideIndex(point.Alignment);

      bool first;

      // SideInfo is a struct, so every update goes through the array slot; changing a local copy
      // would leave the cached entry untouched.
      first = !_sideInfo[index].HasPoint;
      _sideInfo[index].HasPoint = true;
      _sideInfo[index].HasInwardPoint = _sideInfo[index].HasInwardPoint || point.Inward;
      _sideInfo[index].HasOutwardPoint = _sideInfo[index].HasOutwardPoint || !point.Inward;

      double margin = point.Margin;
      if (margin <= 0) {
        margin = first ? _defaultFirstPointMargin : DefaultMargin;
      }

      // The first point counts its margin twice, before and after itself; later points count
      // theirs once.
      if (first) {
        _sideInfo[index].RequiredSize += margin;
      }

      _sideInfo[index].RequiredSize += gap + margin;

      if (first) {
        if (Utils.IsCenter(point.Alignment)) {
          _sideInfo[index].RequiredSize -= margin;
        }
      }
    }

    return _sideInfo;
  }

  private static int GetSideIndex (AttachPointAlignment alignment) {
    if (Utils.IsLeftSide(alignment)) {
      return LeftSideIndex;
    }
    if (Utils.IsTopSide(alignment)) {
      return TopSideIndex;
    }
    return Utils.IsRightSide(alignment) ? RightSideIndex : BottomSideIndex;
  }

  private PositionInfo[] GetStartPositionsAndPoints (Rect rect) {
    // One slot per AttachPointAlignment value, indexed by casting the alignment; slots stay null
    // for alignments with no points.
    var result = new PositionInfo[12];
    var points = AttachablePoints;

    if (points.Count == 0) {
      return result;
    }

    // Running length of each group, used to recompute centred and end-aligned starts as points are
    // added.
    var sizes = new double[12];
    double gap = AttachPointGap;
    bool showEndHandle = ShowEndHandle;

    for (int i = 0; i < points.Count; i++) {
      var point = points[i];
      int index = (int)point.Alignment;

      // Points sharing an alignment form one group, and its Position is where the group's first
      // notch begins.
      bool first = result[index] is null;

      if (first) {
        result[index] = new PositionInfo();
      }

      double margin = point.Margin;
      if (margin <= 0) {
        margin = first ? _defaultFirstPointMargin : DefaultMargin;
      }

      double position;

      // Centred groups are re-centred after each point. With width 200 and gap 12, one point
      // starts at 94; a second with default margin 48 makes the group 72 long and moves the start
      // to 64, so notches span 64 to 76 and 124 to 136.
      if (point.Alignment == AttachPointAlignment.TopAlignCenter || point.Alignment == AttachPointAlignment.BottomAlignCenter) {
        sizes[index] += (first ? 0 : margin) + gap;

        position = rect.Left + ((rect.Width - sizes[index]) / 2);

        // A start before the edge's beginning is marked -1 so the point is left out below.
        if (position < rect.Left) {
          position = -1;
        }
      } else if (point.Alignment == AttachPointAlignment.LeftAlignCenter || point.Alignment == AttachPointAlignment.RightAlignCenter) {
        sizes[index] += (first ? 0 : margin) + gap;

        position = rect.Top + ((rect.Height - sizes[index]) / 2);

        // With the end handle shown, right-centre groups move up by HandleHeight.
        if (showEndHandle && point.Alignment == AttachPointAlignment.RightAlignCenter) {
          position -= HandleHeight;
        }

        if (position < rect.Top) {
          position = -1;
        }
      } else if (point.Alignment == AttachPointAlignment.TopAlignRight || point.Alignment == AttachPointAlignment.BottomAlignRight) {
        // End-aligned groups are measured back from the far end. With margin 14 and gap 12 one
        // point starts 26 before rect.Right; a second with margin 48 moves the start to 86 before
        // it.
        sizes[index] += margin + gap;

        position = rect.Right - sizes[index];

        if (position < rect.Left) {
          position = -1;
        }
      } else if (point.Alignment == AttachPointAlignment.LeftAlignBottom || point.Alignment == AttachPointAlignment.RightAlignBottom) {
        sizes[index] += margin + gap;

        position = rect.Bottom - sizes[index];

        // With the end handle shown, right-bottom groups move up a further 8 units.
        if (showEndHandle && point.Alignment == AttachPointAlignment.RightAlignBottom) {
          position -= 8;
        }

        if (position < rect.Top) {
          position = -1;
        }
      } else {
        // Left or top alignment
        sizes[index] += margin + gap;

        // Remaining alignments, such as TopAlignLeft or LeftAlignTop, start one margin past the
        // edge's start, and later points keep the first point's start.
        double from = Utils.IsTopSide(point.Alignment) || Utils.IsBottomSide(point.Alignment)
          ? rect.Left
          : rect.Top;

        position = first ? from + margin : result[index].Position;
      }

      // A point at -1 is not added and its group keeps its earlier start; a group whose first
      // point fails stays empty and is skipped when drawn.
      if (!(position < 0)) {
        result[index].Position = position;
        result[index].Points.Add((i, point));
      }
    }

    return result;
  }

  /// <summary>
  /// Gets or sets the attachable points of this block.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public AttachablePointCollection AttachablePoints {
    get {
      return (AttachablePointCollection)GetValue(AttachablePointsProperty);
    }
    set {
      SetValue(AttachablePointsProperty, value);
    }
  }

  /// <summary>
  /// Gets the attach point depth for all AttachablePoint elements on this block.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public double AttachPointDepth {
    get {
      return (double)GetValue(AttachPointDepthProperty);
    }
    set {
      SetValue(AttachPointDepthProperty, value);
    }
  }

  /// <summary>
  /// Gets the attach point gap for all AttachablePoint elements on this block.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public double AttachPointGap {
    get {
      return (double)GetValue(AttachPointGapProperty);
    }
    set {
      SetValue(AttachPointGapProperty, value);
    }
  }

  /// <summary>
  /// Corner radii of the outline; GetGeometry rounds each corner with its own value, while
  /// AddPointsToFigureOrRect keeps the larger right-hand radius clear at the end of every edge.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public CornerRadius CornerRadius {
    get {
      return (CornerRadius)GetValue(CornerRadiusProperty);
    }
    set {
      SetValue(CornerRadiusProperty, value);
    }
  }

  /// <summary>
  /// Gets the highlight stroke brush, used when rendering this block from the other locations
  /// in the script.  This shows the precise type of a connection choice that would continue from here.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public Brush HighlightStroke {
    get {
      return (Brush)GetValue(HighlightStrokeProperty);
    }
    set {
      SetValue(HighlightStrokeProperty, value);
    }
  }

  #region Brush

  /// <summary>
  /// Gets or sets a brush that describes how the shape's interior is painted.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public Brush Fill {
    get {
      return (Brush)GetValue(FillProperty);
    }
    set {
      SetValue(FillProperty, value);
    }
  }

  #endregion

  #region Pen

  /// <summary>
  /// Gets or sets a brush that specifies how the shape's outline is painted.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public Brush Stroke {
    get {
      return (Brush)GetValue(StrokeProperty);
    }
    set {
      SetValue(StrokeProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets the Thickness of the outline of the shape. This
  /// is a DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
  public double StrokeThickness {
    get {
      return (double)GetValue(StrokeThicknessProperty);
    }
    set {
      SetValue(StrokeThicknessProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets a PenLineCap enumeration value that specifies
  /// how the ends of each dash are drawn. This
  /// is a DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public PenLineCap StrokeDashCap {
    get {
      return (PenLineCap)GetValue(StrokeDashCapProperty);
    }
    set {
      SetValue(StrokeDashCapProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets the limit on the proportion of the miter length to half the
  /// Thickness of the Shape element's Stroke. This is a
  /// DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public double StrokeMiterLimit {
    get {
      return (double)GetValue(StrokeMiterLimitProperty);
    }
    set {
      SetValue(StrokeMiterLimitProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets a value that specifies the distance within
  /// the dash pattern where a dash begins. This
  /// is a DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public double StrokeDashOffset {
    get {
      return (double)GetValue(StrokeDashOffsetProperty);
    }
    set {
      SetValue(StrokeDashOffsetProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets a DoubleCollection that contains the dash array for the
  /// Shape element's Stroke. This
  /// is a DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public DoubleCollection StrokeDashArray {
    get {
      return (DoubleCollection)GetValue(StrokeDashArrayProperty);
    }
    set {
      SetValue(StrokeDashArrayProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets a PenLineCap enumeration value that describes the shape at
  /// the beginning of a line or open path figure. This
  /// is a DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public PenLineCap StrokeStartLineCap {
    get {
      return (PenLineCap)GetValue(StrokeStartLineCapProperty);
    }
    set {
      SetValue(StrokeStartLineCapProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets a PenLineCap enumeration value that describes the shape at
  /// the end of a line or open path figure. This is a
  /// DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public PenLineCap StrokeEndLineCap {
    get {
      return (PenLineCap)GetValue(StrokeEndLineCapProperty);
    }
    set {
      SetValue(StrokeEndLineCapProperty, value);
    }
  }

  /// <summary>
  /// Gets or sets a PenLineJoin enumeration value that specifies the type of
  /// join that is used at the vertices of the Shape element. This
  /// is a DependencyProperty.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public PenLineJoin StrokeLineJoin {
    get {
      return (PenLineJoin)GetValue(StrokeLineJoinProperty);
    }
    set {
      SetValue(StrokeLineJoinProperty, value);
    }
  }

  #endregion

  /// <summary>
  /// Gets a value indicating whether the text area should be rendered along the left border of
  /// the block.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public bool LeftBorder {
    get {
      return (bool)GetValue(LeftBorderProperty);
    }
    set {
      SetValue(LeftBorderProperty, value);
    }
  }

  /// <summary>
  /// Gets the name of the part this control represents.
  /// </summary>
  [Bindable(true)]
  [Category("Appearance")]
  public string PartName {
    get {
      return (string)GetValue(PartNameProperty);
    }
    set {
      SetValue(PartNameProperty, value);
    }
  }

  /// <summary>
  /// Found by walking up the visual tree on first use and cached; a null result is looked up again
  /// on the next access.
  /// </summary>
  internal BlockElement BlockElement => _blockElement ??= Utils.GetVisualParent<BlockElement>(this);

  private BlockElement _blockElement;

  #region Private Fields

  /// <summary>Used to adjust positions by measuring only the stroke</summary>
  private const double Half = 0.5;

  /// <summary>Used to adjust positions by measuring the outer points (2*stroke)</summary>
  private const double Two = 2;

  /// <summary>
  /// Height of the end handle, and also the upward shift of right-centre points when the handle is
  /// shown.
  /// </summary>
  private const double HandleHeight = 8.0;

  /// <summary>
  /// A group of points sharing one alignment: the coordinate along the edge where the first notch
  /// begins, and the points with their original indices so rects and highlights map back to
  /// AttachablePoints.
  /// </summary>
  private class PositionInfo {
    public double Position { get; set; }
    public List<(int PointIndex, AttachablePoint Point)> Points { get; } = [];
  }

  /// <summary>
  /// Row heights and, for uniform columns only, column widths of the child grid, with running
  /// totals used as the content size.
  /// </summary>
  private class LayoutInfo {
    public List<double> RowHeights { get; set; }
    public List<double> ColumnWidths { get; set; }
    public double TotalRowHeight { get; set; }
    public double TotalColumnWidth { get; set; }
  }

  /// <summary>
  /// Summary of one side's points, used to reserve space in measure and to inset the outline in
  /// GetPointMiddleLineRect.
  /// </summary>
  private struct SideInfo {
    public bool HasPoint { get; set; }
    public bool HasInwardPoint { get; set; }
    public bool HasOutwardPoint { get; set; }
    public double RequiredSize { get; set; }
  }

  /// <summary>
  /// Cached outline, cleared at each arrange and rebuilt by GetGeometry.
  /// </summary>
  private PathGeometry _geometry;

  /// <summary>
  /// Checked by GetLayoutInfo and cleared at the start of each measure pass.
  /// </summary>
  private LayoutInfo _layoutInfo;

  #endregion

  /// <summary>
  /// Relies on the coercion that keeps AttachablePoints non-null.
  /// </summary>
  internal bool HasAttachablePoints () => AttachablePoints.Count > 0;
}
