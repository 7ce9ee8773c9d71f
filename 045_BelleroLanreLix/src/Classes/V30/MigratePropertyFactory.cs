/*
 * Maps a property type name to a new migrator object for that property, and gives the migrator the
 * screen being migrated. A caller builds one factory for a navigator and screen pair, then calls
 * GetProperty once for each property name. Each call runs the private switch, which constructs a
 * fresh migrator over the shared XPathNavigator. GetProperty then assigns the stored screen to
 * that migrator. The factory's own fields do not change after construction, so every migrator it
 * makes works on the same navigator and the same screen. A name the switch does not list ends the
 * call with an exception instead of a null result.
 */
using System;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// Implements IMigratePropertyFactory with no state beyond two readonly references. Calling
    /// GetProperty twice with the same name gives two separate objects that are set up the same
    /// way.
    /// </summary>
    internal class MigratePropertyFactory : IMigratePropertyFactory
    {
        #region Private fields

        /// <summary>
        /// This screen is given to every migrator the factory returns. It is set through the
        /// CurrentScreen property after construction, not passed to the constructor.
        /// </summary>
        private readonly IScreen _currentScreen;
        /// <summary>
        /// This one navigator instance is passed to every migrator constructor. XPathNavigator is a
        /// movable cursor, so a migrator that moves this instance instead of a Clone changes the
        /// position that later migrators start from.
        /// </summary>
        private readonly XPathNavigator _propertyNavigator;

        #endregion

        /// <summary>
        /// Neither argument is checked here. A null navigator is passed on to each migrator
        /// constructor, and a null screen is assigned to each migrator's CurrentScreen.
        /// </summary>
        public MigratePropertyFactory(XPathNavigator propertyNavigator, IScreen currentScreen)
        {
            _propertyNavigator = propertyNavigator;
            _currentScreen = currentScreen;
        }

        /// <summary>
        /// Public entry point that builds and prepares one migrator. For example,
        /// GetProperty("Width") returns a new Width built over the stored navigator, with
        /// CurrentScreen already set to the stored screen. An unknown name throws inside the helper
        /// before the assignment runs, so a caller never receives a migrator whose screen was left
        /// unset.
        /// </summary>
        public IMigrateProperty GetProperty(string propertyType)
        {
            // Every branch of the helper either returns a newly constructed object or throws, so
            // the result is never null and the next line needs no null check.
            var property = GetPropertyMigratorInstance(propertyType);
            // The screen is assigned only after construction, so a migrator's constructor cannot
            // read CurrentScreen. Any work that needs the screen must happen in calls made after
            // GetProperty returns.
            property.CurrentScreen = _currentScreen;

            return property;
        }

        /// <summary>
        /// Gets the property migrator instance.
        /// </summary>
        /// <param name="propertyType">Type of the property.</param>
        /// <returns></returns>
        /// <exception cref="Exception">Invalid property type</exception>
        private IMigrateProperty GetPropertyMigratorInstance(string propertyType)
        {
            // C# switches on strings with ordinal, case-sensitive equality. So "width", " Width"
            // or "Width " match no case and fall through to the default branch. A null
            // propertyType also matches no case and reaches default. Every label must be unique,
            // because a duplicate label is a compile error.
            switch (propertyType)
            {
                #region General Gallery shape

                // Every branch has the same form: one exact name, and one constructor that takes
                // only the navigator. Supporting a new name means adding one label and one
                // constructor call to this switch.
                case "TextFontType":
                    return new TextFontType(_propertyNavigator);

                // ActualWidth and Width are separate names with separate classes. Neither name
                // falls back to the other.
                case "ActualWidth":
                    return new ActualWidth(_propertyNavigator);

                case "Description":
                    return new Description(_propertyNavigator);

                case "PressState":
                    return new PressState(_propertyNavigator);

                // Location and the size names that follow are each matched by their own label. The
                // switch does not combine or split composite values.
                case "Location":
                    return new Location(_propertyNavigator);

                case "Width":
                    return new Width(_propertyNavigator);

                case "Height":
                    return new Height(_propertyNavigator);

                case "Margin":
                    return new Margin(_propertyNavigator);

                case "Visibility":
                    return new Visibility(_propertyNavigator);

                case "Interlock":
                    return new Interlock(_propertyNavigator);

                case "Angle":
                    return new Angle(_propertyNavigator);

                case "Extrabit":
                    return new Extrabit(_propertyNavigator);

                case "Priority":
                    return new Priority(_propertyNavigator);

                case "SecurityLevel":
                    return new SecurityLevel(_propertyNavigator);

                // HorizontalAlignment and VerticalAlignment are distinct from Horizontal and
                // Vertical below. The whole string must match, so a shorter prefix never selects
                // one of these cases.
                case "HorizontalAlignment":
                    return new HorizontalAlignment(_propertyNavigator);

                case "VerticalAlignment":
                    return new VerticalAlignment(_propertyNavigator);

                case "Horizontal":
                    return new Horizontal(_propertyNavigator);

                case "Vertical":
                    return new Vertical(_propertyNavigator);

                // Only System and System.Xml.XPath are imported from the framework here. Shadow,
                // Fill, Border, Thickness and the other short names therefore resolve to this
                // project's migrator classes, not to framework UI types.
                case "Shadow":
                    return new Shadow(_propertyNavigator);
                
                case "Fill":
                    return new Fill(_propertyNavigator);

                case "Border":
                    return new Border(_propertyNavigator);

                case "Thickness":
                    return new Thickness(_propertyNavigator);

                case "CornerRadius":
                    return new CornerRadius(_propertyNavigator);

                case "StartAngle":
                    return new StartAngle(_propertyNavigator);

                case "EndAngle":
                    return new EndAngle(_propertyNavigator);

                case "TouchBeepType":
                    return new TouchBeepType(_propertyNavigator);

                // The four padding sides are four separate labels. Each name builds its own
                // migrator, even though all four read from the same navigator.
                case "PaddingLeft":
                    return new PaddingLeft(_propertyNavigator);

                case "PaddingRight":
                    return new PaddingRight(_propertyNavigator);

                case "PaddingTop":
                    return new PaddingTop(_propertyNavigator);

                case "PaddingBottom":
                    return new PaddingBottom(_propertyNavigator);

                case "Animation":
                    return new Animation(_propertyNavigator);

                #endregion General Gallery shape

                #region Text

                // Text, TextColor and Font are matched separately from TextFontType above. The
                // labels do not share a prefix rule.
                case "Text":
                    return new Text(_propertyNavigator);

                case "TextColor":
                    return new TextColor(_propertyNavigator);

                case "Font":
                    return new Font(_propertyNavigator);

                //Deleted from ID properties, but used as migration, so we need it for migration
                case "TextLayout":
                    return new TextLayout(_propertyNavigator);

                #endregion

                #region Numeric value

                // The names listed under the numeric value region start here. As everywhere else,
                // each label maps to exactly one class.
                case "DisplayTextAsAsterisk":
                    return new DisplayTextAsAsterisk(_propertyNavigator);

                //Deleted from ID properties, but used as migration, so we need it for migration
                case "DisplayLength":
                    return new DisplayLength(_propertyNavigator);

                case "InputMode":
                    return new InputMode(_propertyNavigator);

                case "OutOfRange":
                    return new OutOfRange(_propertyNavigator);

                case "Format":
                    return new Format(_propertyNavigator);

                case "ZeroSuppress":
                    return new ZeroSuppress(_propertyNavigator);

                case "DigitGrouping":
                    return new DigitGrouping(_propertyNavigator);

                case "IntegerDigits":
                    return new IntegerDigits(_propertyNavigator);

                case "FloatDigits":
                    return new FloatDigits(_propertyNavigator);

                case "DisplayZero":
                    return new DisplayZero(_propertyNavigator);

                case "OverwriteInputRange":
                    return new OverwriteInputRange(_propertyNavigator);

                // Transparency is listed with the numeric value names, but the grouping only
                // affects layout. Every label is checked by the same single switch.
                case "Transparency":
                    return new Transparency(_propertyNavigator);

                // InputMin and InputMax are independent labels. This factory does not relate or
                // check the two values against each other.
                case "InputMin":
                    return new InputMin(_propertyNavigator);

                case "InputMax":
                    return new InputMax(_propertyNavigator);

                #endregion

                #region Analog meter

                // InsideRadius and ScaleAttribute are listed under the analog meter region.
                // Nothing here limits them to that kind of shape.
                case "InsideRadius":
                    return new InsideRadius(_propertyNavigator);

                case "ScaleAttribute":
                    return new ScaleAttribute(_propertyNavigator);

                #endregion

                #region Calendar

                // DateTimeFormat is the only label listed under the calendar region.
                case "DateTimeFormat":
                    return new DateTimeFormat(_propertyNavigator);

                #endregion

                #region List box

                // SelectedIndex, Selected and SelectedValue differ only by suffix. Because
                // matching is exact, each name selects its own class.
                case "SelectedIndex":
                    return new SelectedIndex(_propertyNavigator);

                case "Selected":
                    return new Selected(_propertyNavigator);

                case "SelectedValue":
                    return new SelectedValue(_propertyNavigator);

                case "NumberOfDisplayLine":
                    return new NumberOfDisplayLine(_propertyNavigator);

                case "ListItems":
                    return new ListItems(_propertyNavigator);

                #endregion

                #region Shapes (Line, Polyline, Polygon)

                // Path resolves to a migrator class here, not System.IO.Path, because System.IO is
                // not imported in this file.
                case "Path":
                    return new Path(_propertyNavigator);

                #endregion
                #region Shapes (Ellipse, Rectangle)

                // Size likewise resolves to a migrator class, because no framework namespace that
                // declares a Size type is imported.
                case "Size":
                    return new Size(_propertyNavigator);

                #endregion

                #region Line (Arc, Line, Polyline)

                // Stroke, StrokeArrow and Cap are listed for line-based shapes. The switch itself
                // does not check which shape asked for them.
                case "Stroke":
                    return new Stroke(_propertyNavigator);

                case "StrokeArrow":
                    return new StrokeArrow(_propertyNavigator);

                case "Cap":
                    return new Cap(_propertyNavigator);

                #endregion

                #region Group

                // Symmetric is the only label listed under the group region.
                case "Symmetric":
                    return new Symmetric(_propertyNavigator);

                #endregion

                #region Graphic ID

                // These labels are listed under the graphic ID region. On and State are short
                // names and, like every label, must match in full.
                case "GroupID":
                    return new GroupID(_propertyNavigator);

                case "On":
                    return new On(_propertyNavigator);

                case "Panel":
                    return new Panel(_propertyNavigator);

                case "State":
                    return new State(_propertyNavigator);

                case "StateType":
                    return new StateType(_propertyNavigator);

                // ValueInt, ValueString and ValueDateTime are three separate labels, one per value
                // kind. The factory does not pick among them on its own; the caller must pass the
                // exact name.
                case "ValueInt":
                    return new ValueInt(_propertyNavigator);

                case "ValueString":
                    return new ValueString(_propertyNavigator);

                case "ValueDateTime":
                    return new ValueDateTime(_propertyNavigator);

                case "VariableType":
                    return new VariableType(_propertyNavigator);

                #endregion

                #region Data neighborhood

                // The names listed under the data neighborhood region start here, with show flags
                // followed by grid, font and fill settings.
                case "ShowSort":
                    return new ShowSort(_propertyNavigator);

                case "ShowTitle":
                    return new ShowTitle(_propertyNavigator);

                case "ShowComparedValue":
                    return new ShowComparedValue(_propertyNavigator);

                case "ShowComparedResult":
                    return new ShowComparedResult(_propertyNavigator);

                case "ColumnGridThickness":
                    return new ColumnGridThickness(_propertyNavigator);

                case "ColumnGridColor":
                    return new ColumnGridColor(_propertyNavigator);

                case "TitleFontColor":
                    return new TitleFontColor(_propertyNavigator);

                case "TitleFontSize":
                    return new TitleFontSize(_propertyNavigator);

                case "BodyFontSize":
                    return new BodyFontSize(_propertyNavigator);

                case "IngredientViewerGridBorder":
                    return new IngredientViewerGridBorder(_propertyNavigator);

                case "IngredientViewerGridBorderThickness":
                    return new IngredientViewerGridBorderThickness(_propertyNavigator);

                // BodyFill1/BodyFill2 and BodyFontColor1/BodyFontColor2 are distinct labels told
                // apart only by their trailing digit.
                case "BodyFill1":
                    return new BodyFill1(_propertyNavigator);

                case "BodyFontColor1":
                    return new BodyFontColor1(_propertyNavigator);

                case "BodyFill2":
                    return new BodyFill2(_propertyNavigator);

                case "BodyFontColor2":
                    return new BodyFontColor2(_propertyNavigator);

                // SameFill/DifferentFill and SameFontColor/DifferentFontColor are four independent
                // labels with four classes.
                case "SameFill":
                    return new SameFill(_propertyNavigator);

                case "DifferentFill":
                    return new DifferentFill(_propertyNavigator);

                case "SameFontColor":
                    return new SameFontColor(_propertyNavigator);

                case "DifferentFontColor":
                    return new DifferentFontColor(_propertyNavigator);

                #endregion

                #region Trend Graph

                case "ChannelNameEnabled":// V2
                    return new ChannelNameEnabled(_propertyNavigator);

                // The names listed under the trend graph region continue here. Each is matched
                // alone, so Channels and DrawOnlyChannels do not interact in this factory.
                case "Channels":
                    return new Channels(_propertyNavigator);

                case "CursorDateTime":
                    return new CursorDateTime(_propertyNavigator);

                case "CursorEnabled":
                    return new CursorEnabled(_propertyNavigator);

                case "DataLabelEnabled":
                    return new DataLabelEnabled(_propertyNavigator);

                // DataRangeMax and DataRangeMin are separate labels. Ordering or range checks
                // between them are not done here.
                case "DataRangeMax":
                    return new DataRangeMax(_propertyNavigator);

                case "DataRangeMin":
                    return new DataRangeMin(_propertyNavigator);

                case "DataScalesDivide":
                    return new DataScalesDivide(_propertyNavigator);

                // Each Common variant has its own label, separate from its base name. For example,
                // "DataScalesDivide" and "DataScalesDivideCommon" build different classes.
                case "DataScalesDivideCommon":
                    return new DataScalesDivideCommon(_propertyNavigator);

                case "DataScalesFull":
                    return new DataScalesFull(_propertyNavigator);

                case "DataScalesFullCommon":
                    return new DataScalesFullCommon(_propertyNavigator);

                case "DisplayMode":
                    return new DisplayMode(_propertyNavigator);

                // TrendDataScaleDock and DataScalePosition are separate labels, and neither
                // matches the other's name.
                case "TrendDataScaleDock":
                    return new TrendDataScaleDock(_propertyNavigator);

                case "DataScalePosition":
                    return new DataScalePosition(_propertyNavigator);

                case "DrawOnlyChannels":
                    return new DrawOnlyChannels(_propertyNavigator);

                case "GraphType":
                    return new GraphType(_propertyNavigator);

                case "GridEnabled":
                    return new GridEnabled(_propertyNavigator);

                case "GroupName":
                    return new GroupName(_propertyNavigator);

                case "ScaleEnabled":
                    return new ScaleEnabled(_propertyNavigator);

                case "ScrollPercentage":
                    return new ScrollPercentage(_propertyNavigator);

                case "ShowAxis":
                    return new ShowAxis(_propertyNavigator);

                case "Time":
                    return new Time(_propertyNavigator);

                case "TimeGridEnabled":
                    return new TimeGridEnabled(_propertyNavigator);

                case "TimeLabelEnabled":
                    return new TimeLabelEnabled(_propertyNavigator);

                case "TimeScale":
                    return new TimeScale(_propertyNavigator);

                case "TimeScaleEnabled":
                    return new TimeScaleEnabled(_propertyNavigator);

                // TrendScale and TrendScales differ only by a final letter. Both are listed, and
                // each builds its own class.
                case "TrendScale":
                    return new TrendScale(_propertyNavigator);

                case "TrendScales":
                    return new TrendScales(_propertyNavigator);

                #endregion

                #region Data list

                // The three historical data labels and Unit are listed under the data list region.
                case "DisplayHistoricalData":
                    return new DisplayHistoricalData(_propertyNavigator);

                case "HistoricalDataPeriod":
                    return new HistoricalDataPeriod(_propertyNavigator);

                case "HistoricalDataUnit":
                    return new HistoricalDataUnit(_propertyNavigator);

                case "Unit":
                    return new Unit(_propertyNavigator);

                #endregion

                #region Alarm list

                // LabelAttribute and OperationLog are listed under the alarm list region. The
                // alarm list filter names appear further down.
                case "LabelAttribute":
                    return new LabelAttribute(_propertyNavigator);

                case "OperationLog":
                    return new OperationLog(_propertyNavigator);

                #endregion

                #region Report

                // Columns is the only label listed under the report region.
                case "Columns":
                    return new Columns(_propertyNavigator);

                #endregion

                #region Contents list

                // Content is the only label listed under the contents list region.
                case "Content":
                    return new Content(_propertyNavigator);

                #endregion

                #region State control

                // ControlID is the only label listed under the state control region.
                case "ControlID":
                    return new ControlID(_propertyNavigator);

                #endregion

                #region Data display control 

                // CursorLabelsEnabled is a different label from CursorEnabled in the trend graph
                // region. Exact matching keeps them apart.
                case "CursorLabelsEnabled":
                    return new CursorLabelsEnabled(_propertyNavigator);

                #endregion

                #region Slide Zoom IE

                // ScrollDirection is listed on its own, separate from ScrollPercentage above.
                case "ScrollDirection":
                    return new ScrollDirection(_propertyNavigator);

                #endregion

                #region Web Browser

                // The three labels listed under the web browser region are each matched exactly
                // like all the others.
                case "Navigate":
                    return new Navigate(_propertyNavigator);

                case "ShowAddressBar":
                    return new ShowAddressBar(_propertyNavigator);

                case "ShowToolBar":
                    return new ShowToolBar(_propertyNavigator);

                #endregion

                #region Common

                // StartIndex, NumberOfData and NumberOfDataPoints are listed as common names. Any
                // caller that passes one of these names gets the same class, no matter which
                // control it is migrating.
                case "StartIndex":
                    return new StartIndex(_propertyNavigator);

                case "NumberOfData":
                    return new NumberOfData(_propertyNavigator);

                case "NumberOfDataPoints":
                    return new NumberOfDataPoints(_propertyNavigator);

                #endregion Common

                #region Custom Trend

                // HScaleEnabled, HGridEnabled and HScale are separate from ScaleEnabled,
                // GridEnabled and TrendScale above. The leading H makes each a different label.
                case "HScaleEnabled":
                    return new HScaleEnabled(_propertyNavigator);

                case "HGridEnabled":
                    return new HGridEnabled(_propertyNavigator);

                case "HScale":
                    return new HScale(_propertyNavigator);

                #endregion

                #region Image

                // ImagePath, ChangeImageOperation and ProportionalMode are listed under the image
                // region.
                case "ImagePath":
                    return new ImagePath(_propertyNavigator);

                case "ChangeImageOperation":
                    return new ChangeImageOperation(_propertyNavigator);

                case "ProportionalMode":
                    return new ProportionalMode(_propertyNavigator);

                #endregion

                #region Custom Image Display Gallery
                    
                // ImageIndex and NumberOfImages are listed under the custom image display region,
                // together with the data folder names below.
                case "ImageIndex":
                    return new ImageIndex(_propertyNavigator);

                case "NumberOfImages":
                    return new NumberOfImages(_propertyNavigator);

                // Image file properties for PLC
                case "DataDriveInRuntime":
                    return new DataDriveInRuntime(_propertyNavigator);

                // DataFolderInRuntime and DataFolderInPC are separate labels, even though both
                // read through the same navigator.
                case "DataFolderInRuntime":
                    return new DataFolderInRuntime(_propertyNavigator);

                case "DataFolderInPC":
                    return new DataFolderInPC(_propertyNavigator);

                #endregion

                #region Scale Label

                // DisplaySettings and IsScaleLabel are listed under the scale label region.
                case "DisplaySettings":
                    return new DisplaySettings(_propertyNavigator);
                
                case "IsScaleLabel":
                    return new IsScaleLabel(_propertyNavigator);

                #endregion

                #region RecipeList
                    
                // The names listed under the recipe list region start here.
                case "DataSource":
                    return new DataSource(_propertyNavigator);


                case "SelectionMethod":
                    return new SelectionMethod(_propertyNavigator);

                case "ColorMode":
                    return new ColorMode(_propertyNavigator);

                case "DefaultOrderKey":
                    return new DefaultOrderKey(_propertyNavigator);

                case "ShowFilter":
                    return new ShowFilter(_propertyNavigator);

                #endregion

                #region ParameterList and VariableList

                // SelectedParameter and SelectedVariable are separate labels, one listed for each
                // list control.
                case "SelectedParameter":
                    return new SelectedParameter(_propertyNavigator);

                case "SelectedVariable":
                    return new SelectedVariable(_propertyNavigator);

                #endregion

                #region Alarm control

                // SelectedAlarmGroup is the only label listed under the alarm control region.
                case "SelectedAlarmGroup":
                    return new SelectedAlarmGroup(_propertyNavigator);

                #endregion

                #region-- Alarm list controll

                // ColumnFilter and ExceptRTN are listed under the alarm list control region.
                // ExceptRTN must be passed in exactly this letter case.
                case "ColumnFilter":
                    return new ColumnFilter(_propertyNavigator);

                case "ExceptRTN":
                    return new ExceptRTN(_propertyNavigator);

                #endregion
                #region List Graph

                // BorderThickness is its own label. It is not built from the separate Border and
                // Thickness cases above.
                case "BorderThickness":
                    return new BorderThickness(_propertyNavigator);

                case "HorizontalLine":
                    return new HorizontalLine(_propertyNavigator);

                case "HorizontalThickness":
                    return new HorizontalThickness(_propertyNavigator);

                case "VerticalLine":
                    return new VerticalLine(_propertyNavigator);
                
                case "VerticalThickness":
                    return new VerticalThickness(_propertyNavigator);
                #endregion
                #region StateLamp

                // The names listed under the state lamp region start here, with image and
                // condition settings first.
                case "ImageID":
                    return new ImageID(_propertyNavigator);

                case "ShowImage":
                    return new ShowImage(_propertyNavigator);

                case "StateConditions":
                    return new StateConditions(_propertyNavigator);

                // The fill and text colours come in Active, Ack and Return pairs, giving six
                // labels that each build their own class.
                case "ActiveFillColor":
                    return new ActiveFillColor(_propertyNavigator);

                case "AckFillColor":
                    return new AckFillColor(_propertyNavigator);

                case "ReturnFillColor":
                    return new ReturnFillColor(_propertyNavigator);

                case "ActiveTextColor":
                    return new ActiveTextColor(_propertyNavigator);

                case "AckTextColor":
                    return new AckTextColor(_propertyNavigator);

                case "ReturnTextColor":
                    return new ReturnTextColor(_propertyNavigator);

                #endregion

                // Reached for null, empty or unlisted names. It throws System.Exception with a
                // fixed message that does not include the rejected name. A caller that catches
                // Exception cannot tell this case apart from an exception thrown by a migrator
                // constructor in one of the branches above.
                default: throw new Exception("Invalid property type");
            }
        }
    }
}
