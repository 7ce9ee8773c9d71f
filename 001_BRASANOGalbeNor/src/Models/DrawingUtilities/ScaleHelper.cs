/*
 * Builds the vector path and the numeric labels for a scale that is horizontal, vertical or
 * circular, from an IScale and a label property collection. Both public builders first call
 * CreateCalculateProperty, which turns the widget size and angles into one CalculateProperty: the
 * start position, the span along the scale (pixels for linear types, degrees for circular), the
 * tick depth and clamped division counts. CreateScalePath walks the major divisions, adding major
 * and minor ticks through AddLine. It then either draws the axis with its end indicators through
 * AddAxis or closes with a final tick. CreateScaleLabels steps a value from Min to Max in equal
 * parts, formats and measures each one in CalculateLabelSize, and places it beside its tick in
 * CalculateLabelPosition. Scale type and position settings arrive as ints and are matched against
 * the private enums, and an unknown scale type throws.
 */
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.GalbeNor.Defines.Drawing;
using BRASANO.GalbeNor.Interfaces.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
	static class ScaleHelper
	{
		/// <summary>
		/// Builds a new font from the nested "Font" property collection; CalculateLabelSize calls
		/// this once for every label it measures.
		/// </summary>
		static public IFont CreateLabelFont(IPropertyCollectionCore labelAttribute)
		{
			return new Font((IPropertyCollectionCore)labelAttribute["Font"]);
		}

		/// <summary>
		/// CalculateLabelSize measures label text with this layout, whose layout and text settings
		/// are all zero or false.
		/// </summary>
		static public ITextLayout CreateLabelTextLayout(IPropertyCollectionCore labelAttribute)
		{
			ITextLayout textLayout = new TextLayout();
			textLayout.SetLayoutProperties(0, 0, 0, 0, 0, 0);
			textLayout.SetTextProperties(0, 0, false, false);
			return textLayout;
		}

		/// <summary>
		/// Returns one label per visible major tick, in division order starting from Min; a hidden
		/// start or end indicator drops the label at that end, so the list holds majorDivisions +
		/// 1, majorDivisions or majorDivisions - 1 items.
		/// </summary>
		static public IEnumerable<ScaleLabel> CreateScaleLabels(int width, int height, int startAngle, int endAngle, IScale scaleAttribute, IPropertyCollectionCore labelAttribute)
		{
			// Min and Max are unboxed as int, so the first and last labels are whole numbers even
			// when the step between them is fractional.
			var min = (int)labelAttribute["Min"];
			var max = (int)labelAttribute["Max"];
			List<ScaleLabel> scaleLabels = new List<ScaleLabel>();

			var calc = new CalculateProperty();
			CreateCalculateProperty(calc, width, height, startAngle, endAngle, 0, scaleAttribute);

			// Spacing between major ticks along the scale, in pixels for horizontal and vertical
			// types and in degrees for circular ones; a 200 px wide horizontal scale with 4 major
			// divisions gives 50.
			double degreesPerDivision = calc.scaleWidth / (double)calc.majorDivisions;

			// Computed in double, so Min 0 and Max 10 with 4 divisions step by 2.5 rather than 2;
			// Min 0 and Max 100 give 0, 25, 50, 75, 100.
			double integerPerDivison = (max - (double)min) / calc.majorDivisions;
			double integer = min;

			ScaleLabel maxLabel = new ScaleLabel();
			ScaleLabel minLabel = new ScaleLabel();
			// Only the two end values are measured up front; the wider of them becomes the shared
			// slot width that CalculateLabelPosition centres on and TextAlignment aligns within.
			CalculateLabelSize(maxLabel, max, labelAttribute);
			CalculateLabelSize(minLabel, min, labelAttribute);

			if (maxLabel.width < minLabel.width)
			{
				maxLabel.width = minLabel.width;
			}

			int divisionIndex = 0;
			for (int division = 0;division <= calc.majorDivisions;division++)
			{
				// Vertical scales run bottom-up: division 0 maps to index majorDivisions, i.e.
				// position scaleWidth at the bottom edge, so Min sits at the bottom; with height
				// 100 and 4 divisions the values land at y 100, 75, 50, 25 and 0.
				divisionIndex = scaleAttribute.Type == (int)ScaleType.ScaleType_Vertical ?
						calc.majorDivisions - division :
						division;

				// A hidden start indicator suppresses the first label but still advances the
				// value, so the next label shows Min plus one step and stays on its own tick.
				if (division == 0 && scaleAttribute.HideStartIndicator)
				{
					integer += integerPerDivison;
				}
				else if (division == calc.majorDivisions && scaleAttribute.HideEndIndicator)
				{
					// Drops only the Max label; this is the last pass of the loop anyway.
					continue;
				}
				else
				{
					ScaleLabel item = new ScaleLabel();
					CalculateLabelSize(item, integer, labelAttribute);
					// For a circular scale starting at 135 with a 270 degree span and 3 divisions,
					// indices 0 to 3 give 135, 225, 315 and 405 degrees.
					double position = calc.startAngle + degreesPerDivision * divisionIndex;
					CalculateLabelPosition(item,
						width,
						height,
						calc.majorScaleHeight,
						position,
						maxLabel.width,
						scaleAttribute.Type,
						labelAttribute);
					scaleLabels.Add(item);
					integer += integerPerDivison;
				}
			}
			
			return scaleLabels;
		}

		/// <summary>
		/// Major ticks run from offset 0 across the full tick depth, while minor ticks are shorter
		/// and placed according to the axis position. The first and last major ticks double as the
		/// start and end indicators, so this method draws them only while the axis, which draws its
		/// own indicators, is hidden.
		/// </summary>
		static public IPath CreateScalePath(int width, int height, int startAngle, int endAngle, int thickness, IScale scale)
		{
			int axisPosition = AxisPositionOf(scale);
			int type = scale.Type;

			bool showAxis = scale.ShowAxis;
			bool hideStartIndicator = scale.HideStartIndicator;
			bool hideEndIndicator = scale.HideEndIndicator;

			var path = new PathPrimitive();
			// The view box equals the widget size, so every coordinate added below is in widget
			// pixels.
			path.SetViewBox(width, height);

			var calc = new CalculateProperty();
			CreateCalculateProperty(calc, width, height, startAngle, endAngle, thickness, scale);

			// Minor tick depth is MinorLength percent of the major depth, clamped to 0..100: a
			// major depth of 20 px with MinorLength 50 gives 10 px.
			double minorScaleHeigh = calc.majorScaleHeight * ForceToRange<double>(scale.MinorLength, 0, 100) / 100;

			double axisOffset = 0d;
			// Places the shorter minor ticks within the major depth: Top_Left_Out aligns them at
			// offset 0, Center centres them and Bottom_Right_In aligns them with the far end; with
			// depths 20 and 10 the offsets are 0, 5 and 10. Any other stored value throws.
			switch (axisPosition)
			{
				case (int)AxisPosition.AxisPosition_Top_Left_Out:
					{
						axisOffset = 0;
						break;
					}
				case (int)AxisPosition.AxisPosition_Center_Center_Center:
					{
						axisOffset = (calc.majorScaleHeight - minorScaleHeigh) / 2;
						break;
					}
				case (int)AxisPosition.AxisPosition_Bottom_Right_In:
					{
						axisOffset = calc.majorScaleHeight - minorScaleHeigh;
						break;
					}
				default:
					{
						throw new System.Exception();
					}
			}
			double degreesPerDivision = calc.scaleWidth / (double)calc.majorDivisions;

			double position = calc.startAngle;
			double majoLength = calc.majorScaleHeight;
			double minorLength = minorScaleHeigh;

			// Each pass draws the major tick at the start of one division and the minor ticks
			// inside it; the closing major tick at startAngle + scaleWidth is left to the code
			// after the loop.
			for (int index = 0;index < calc.majorDivisions;index++)
			{
				// Major Scale
				if (index == 0)
				{
					// The tick at the starting position is the start indicator, except on vertical
					// scales, where position 0 is the top and therefore belongs to the end (Max)
					// side, matching the reversed label order in CreateScaleLabels.
					if ((!showAxis && !hideStartIndicator && type != (int)ScaleType.ScaleType_Vertical) ||
						(!showAxis && !hideEndIndicator && type == (int)ScaleType.ScaleType_Vertical))
					{
						AddLine(path, width, height, calc.startAngle, majoLength, 0, type);
					}
				}
				else
				{
					AddLine(path, width, height, position, majoLength, 0, type);
				}

				// Minor Scale
				if (calc.minorDivisions <= 1)
				{
					// Does Nothing
				}
				else
				{
					// Runs only when minorDivisions exceeds 1, since n minor divisions give n - 1
					// ticks between two majors; a 50 px division with 5 minor divisions puts them
					// at +10, +20, +30 and +40.
					var division = degreesPerDivision / calc.minorDivisions;
					var value = position + division;
					for (int minorIndex = 1;minorIndex < calc.minorDivisions;minorIndex++)
					{
						AddLine(path, width, height, value, minorLength, axisOffset, type);
						value += division;
					}
				}

				// Accumulated in double, so after the loop position equals startAngle + scaleWidth
				// up to floating-point rounding, which is where the final tick or end indicator
				// goes.
				position += degreesPerDivision;
			}

			// With the axis shown, AddAxis draws the line and both indicators; otherwise only the
			// last tick is added, guarded by the end indicator, or by the start indicator on
			// vertical scales, where this position is the bottom.
			if (showAxis)
			{
				AddAxis(path, width, height, thickness, scale, calc);
			}
			else if ((!hideEndIndicator && type != (int)ScaleType.ScaleType_Vertical) ||
						(!hideStartIndicator && type == (int)ScaleType.ScaleType_Vertical))
			{
				AddLine(path, width, height, position, majoLength, 0, type);
			}

			return path;
		}

		static public IPath Path(object foo)
		{
			return new PathPrimitive();
		}

		#region Private Method Area

		/// <summary>
		/// Dispatches on the scale type; only the circular variant uses the widget size, and an
		/// unknown type throws.
		/// </summary>
		static private void AddAxis(IPath path, int width, int height, int thickness, IScale scale, CalculateProperty calc)
		{
			switch (scale.Type)
			{
				case (int)ScaleType.ScaleType_Horizontal:
					{
						AddAxisHorizontal(path, thickness, scale, calc);
						break;
					}
				case (int)ScaleType.ScaleType_Vertical:
					{
						AddAxisVertical(path, thickness, scale, calc);
						break;
					}
				case (int)ScaleType.ScaleType_Circular:
					{
						AddAxisCircular(path, width, height, scale, calc);
						break;
					}
				default:
					{
						throw new System.Exception();
					}
			}
		}

		/// <summary>
		/// Draws a circular axis arc on the outer ellipse, at mid depth or on the inner ellipse,
		/// plus radial indicator strokes at the start and end angles. Every ellipse inset is
		/// multiplied by the GetRatio factors, so the rect shrinks while keeping its aspect. The
		/// angles reach the path methods negated, while CalculateLabelPosition feeds the positive
		/// angle to cos and sin, so any change to the angle convention must touch both.
		/// </summary>
		static private void AddAxisCircular(IPath path, int width, int height, IScale scale, CalculateProperty calc)
		{
			int axisPosition = AxisPositionOf(scale);

			bool hideStartIndicator = scale.HideStartIndicator;
			bool hideEndIndicator = scale.HideEndIndicator;

			double xRatio = 0, yRatio = 0;
			// For a 200 x 100 widget xRatio is 2 and yRatio 1, so an inset of 10 gives the rect
			// (20, 10, 160, 80), which is still 2:1.
			GetRatio(out xRatio, out yRatio, width, height);

			if (axisPosition == (int)AxisPosition.AxisPosition_Bottom_Right_In)
			{
				// The axis runs along the inner ellipse, inset by the full tick depth, where the
				// ticks end.
				double offset2 = calc.majorScaleHeight;

				// With the start indicator hidden the pen begins on the inner ellipse; otherwise
				// it begins on the outer ellipse at the start angle, the outer end of the start
				// indicator.
				if (hideStartIndicator)
				{
					path.ArcMoveToD(offset2 * xRatio, offset2 * yRatio,
						width - 2 * offset2 * xRatio, height - 2 * offset2 * yRatio, -calc.startAngle);
				}
				else
				{
					path.ArcMoveToD(0, 0, width, height, -calc.startAngle);
				}
				// The inner ellipse exists only while the smaller side exceeds twice the tick
				// depth; at 100 x 80 with a depth of 40, 80 is not above 80, so the path goes to
				// the centre instead of drawing an arc.
				if ((width > height ? height : width) > calc.majorScaleHeight * 2)
				{
					path.ArcToD(offset2 * xRatio, offset2 * yRatio,
						width - 2 * offset2 * xRatio, height - 2 * offset2 * yRatio, -calc.startAngle, -calc.scaleWidth);
				}
				else
				{
					path.LineToD(width / 2.0, height / 2.0);
				}

				if (!hideEndIndicator)
				{
					if (!hideStartIndicator)
					{
						// When both indicators show and the span is a full 360, the end angle
						// coincides with the start angle, so the start indicator already marks
						// that spot and no end stroke is added.
						if (calc.scaleWidth != 360)
						{
							path.LineToD(
								0, 0,
								width, height,
								-calc.startAngle - calc.scaleWidth);
						}
					}
					else
					{
						path.LineToD(
							0, 0,
							width, height,
							-calc.startAngle - calc.scaleWidth);

					}
				}
			}
			else if (axisPosition == (int)AxisPosition.AxisPosition_Center_Center_Center)
			{
				// Half the tick depth, rounded down, puts the axis arc midway through the ticks; a
				// depth of 15 gives an inset of 7.
				var offset = Math.Floor(calc.majorScaleHeight / 2);

				if (!hideStartIndicator)
				{
					// The start indicator is a move to the outer ellipse followed by a zero-sweep
					// ArcToD on the inner ellipse, both at the start angle.
					path.ArcMoveToD(0, 0, width, height, -calc.startAngle);
					path.ArcToD(calc.majorScaleHeight * xRatio, calc.majorScaleHeight * yRatio,
						width - calc.majorScaleHeight * xRatio * 2, height - calc.majorScaleHeight * yRatio * 2, -calc.startAngle, 0);
					
				}
				// A fresh move separates the mid-depth arc from the indicator stroke.
				path.ArcMoveToD(offset * xRatio, offset * yRatio,
					width - offset * xRatio * 2, height - offset * yRatio * 2, -calc.startAngle);

				path.ArcToD(offset * xRatio, offset * yRatio,
					width - offset * xRatio * 2, height - offset * yRatio * 2, -calc.startAngle, -calc.scaleWidth);


				if (!hideEndIndicator)
				{
					// The end indicator is a separate stroke from the outer ellipse to the inner
					// one at startAngle + scaleWidth.
					path.ArcMoveToD(0, 0, width, height, -calc.startAngle - calc.scaleWidth);
					path.LineToD(
						calc.majorScaleHeight * xRatio, calc.majorScaleHeight * yRatio,
						width - calc.majorScaleHeight * xRatio * 2, height - calc.majorScaleHeight * yRatio * 2,
						-calc.startAngle - calc.scaleWidth);
				}
			}
			else
			{
				// The axis follows the outer ellipse; a visible start indicator begins on the
				// inner ellipse at the start angle, and a visible end indicator ends on the inner
				// ellipse at the end angle.
				if (!hideStartIndicator)
				{
					path.ArcMoveToD(calc.majorScaleHeight * xRatio, calc.majorScaleHeight * yRatio,
						width - calc.majorScaleHeight * xRatio * 2, height - calc.majorScaleHeight * yRatio * 2, -calc.startAngle);
				}
				else
				{
					path.ArcMoveToD(0, 0, width, height, -calc.startAngle);
				}

				path.ArcToD(0, 0, width, height, -calc.startAngle, -calc.scaleWidth);

				if (!hideEndIndicator)
				{
					path.LineToD(
						calc.majorScaleHeight * xRatio, calc.majorScaleHeight * yRatio,
						width - calc.majorScaleHeight * xRatio * 2, height - calc.majorScaleHeight * yRatio * 2,
						-calc.startAngle - calc.scaleWidth);
				}
			}
		}

		/// <summary>
		/// Draws the axis as a line over the full scaleWidth at y = 0 (Top_Left_Out), at mid depth
		/// (Center) or at y = majorScaleHeight (Bottom_Right_In), with vertical indicator strokes
		/// at x = 0 and x = scaleWidth. In the two edge positions the indicators and the axis form
		/// one connected polyline; in Center each piece starts with its own MoveTo.
		/// </summary>
		static private void AddAxisHorizontal(IPath path, int thickness, IScale scale, CalculateProperty calc)
		{
			int axisPosition = AxisPositionOf(scale);
			bool hideStartIndicator = scale.HideStartIndicator;
			bool hideEndIndicator = scale.HideEndIndicator;
			int majorScaleHeight = ((int)calc.majorScaleHeight);

			if (axisPosition == (int)AxisPosition.AxisPosition_Bottom_Right_In)
			{
				if (hideStartIndicator)
				{
					path.MoveTo(0, majorScaleHeight);
				}
				else
				{
					path.MoveTo(0, 0);
					path.LineTo(0, majorScaleHeight);
				}
				path.LineTo(calc.scaleWidth, majorScaleHeight);

				if (!hideEndIndicator)
				{
					path.LineTo(calc.scaleWidth, 0);
				}
			}
			else if (axisPosition == (int)AxisPosition.AxisPosition_Center_Center_Center)
			{
				if(!hideStartIndicator)
				{
					path.MoveTo(0, 0);
					path.LineTo(0, (int)calc.majorScaleHeight);
				}

				// The centre line sits at the truncated half depth: a depth of 15 puts it at y =
				// 7.
				path.MoveTo(0, (int)(calc.majorScaleHeight / 2.0));
				path.LineTo(calc.scaleWidth, (int)(calc.majorScaleHeight / 2.0));


				if (!hideEndIndicator)
				{
					path.MoveTo(calc.scaleWidth, 0);
					path.LineTo(calc.scaleWidth, (int)calc.majorScaleHeight);
				}
			}
			else
			{
				if (!hideStartIndicator)
				{
					path.MoveTo(0, majorScaleHeight);
					path.LineTo(0, 0);
				}
				else
				{
					path.MoveTo(0, 0);
				}
				path.LineTo(calc.scaleWidth, 0);
				if (!hideEndIndicator)
				{
					path.LineTo(calc.scaleWidth, majorScaleHeight);
				}
			}
		}

		/// <summary>
		/// Mirror of AddAxisHorizontal with x and y swapped: the axis runs from y = 0 to y =
		/// scaleWidth at x = 0, at mid depth or at x = majorScaleHeight. The end indicator sits at
		/// y = 0 and the start indicator at y = scaleWidth, because vertical scales put their start
		/// (Min) at the bottom.
		/// </summary>
		static private void AddAxisVertical(IPath path, int thickness, IScale scale, CalculateProperty calc)
		{
			int axisPosition = AxisPositionOf(scale);
			bool hideStartIndicator = scale.HideStartIndicator;
			bool hideEndIndicator = scale.HideEndIndicator;
			int majorScaleHeight = ((int)calc.majorScaleHeight);

			if (axisPosition == (int)AxisPosition.AxisPosition_Bottom_Right_In)
			{
				if (hideEndIndicator)
				{
					path.MoveTo(majorScaleHeight, 0);
				}
				else
				{
					path.MoveTo(0, 0);
					path.LineTo(majorScaleHeight, 0);
				}

				path.LineTo(majorScaleHeight, calc.scaleWidth);

				if (!hideStartIndicator)
				{
					path.LineTo(0, calc.scaleWidth);
				}
			}
			else if (axisPosition == (int)AxisPosition.AxisPosition_Center_Center_Center)
			{
				if(!hideEndIndicator)
				{
					path.MoveTo(0, 0);
					path.LineTo((int)calc.majorScaleHeight, 0);
				}

				path.MoveTo((int)(calc.majorScaleHeight / 2.0), 0);
				path.LineTo((int)(calc.majorScaleHeight / 2.0), calc.scaleWidth);

				if (!hideStartIndicator)
				{
					path.MoveTo(0, calc.scaleWidth);
					path.LineTo((int)calc.majorScaleHeight, calc.scaleWidth);
				}
			}
			else
			{
				if (hideEndIndicator)
				{
					path.MoveTo(0, 0);
				}
				else
				{
					path.MoveTo(majorScaleHeight, 0);
					path.LineTo(0, 0);
				}

				path.LineTo(0, calc.scaleWidth);

				if (!hideStartIndicator)
				{
					path.LineTo(majorScaleHeight, calc.scaleWidth);
				}
			}
		}

		/// <summary>
		/// Draws one tick of the given length, starting at offset across the scale. Linear types
		/// draw a perpendicular segment at the truncated position; for example, horizontal with
		/// position 50.8, offset 5 and length 10 draws from (50, 5) to (50, 15). Circular types
		/// draw a radial segment at angle -position, between the ellipse inset by offset and the
		/// ellipse inset by offset + length, both scaled by GetRatio.
		/// </summary>
		static private void AddLine(IPath path, int width, int height, double position, double length, double offset, int type)
		{
			double xRatio = 0, yRatio = 0;

			switch (type)
			{
				case (int)ScaleType.ScaleType_Horizontal:
					{
						path.MoveTo((int)position, (int)(offset));
						path.LineTo((int)position, (int)(offset + length));
						break;
					}
				case (int)ScaleType.ScaleType_Vertical:
					{
						path.MoveTo((int)(offset), (int)position);
						path.LineTo((int)(offset + length), (int)position);
						break;
					}
				case (int)ScaleType.ScaleType_Circular:
					{
						GetRatio(out xRatio, out yRatio, width, height);

						double startOffset = offset;

						path.ArcMoveToD(startOffset * xRatio, startOffset * yRatio, width - startOffset * xRatio * 2, height - startOffset * yRatio * 2, -position);
						var endOffset = (length + offset);
						path.LineToD(endOffset * xRatio, endOffset * yRatio, width - endOffset * xRatio * 2, height - endOffset * yRatio * 2, -position);
						break;
					}
				default:
					{
						throw new System.Exception();
					}
			}
		}

		/// <summary>
		/// Each scale type keeps its axis position in its own property; circular scales and any
		/// unrecognised type read AxisPosition.
		/// </summary>
		static private int AxisPositionOf(IScale scale)
		{
			int axisPosition = 0;
			switch ((ScaleType)scale.Type)
			{
				case ScaleType.ScaleType_Vertical:
					{
						axisPosition = scale.AxisPositionVtype;
						break;
					}
				case ScaleType.ScaleType_Horizontal:
					{
						axisPosition = scale.AxisPositionHtype;
						break;
					}
				case ScaleType.ScaleType_Circular:
				default:
					{
						axisPosition = scale.AxisPosition;
						break;
					}
			}
			return axisPosition;
		}

		/// <summary>
		/// Sets the label's top-left corner from its tick position. The coordinates may be negative
		/// or exceed the widget size, because outside labels are placed beyond the scale's edge.
		/// Placement uses the shared maxTextWidth slot, and TextAlignment then shifts narrower
		/// labels within that slot.
		/// </summary>
		static private void CalculateLabelPosition(ScaleLabel label, int width, int height, double majorScaleHeight, double majorPosition, int maxTextWidth, int type, IPropertyCollectionCore labelAttribute)
		{
			int labelPosition = LabelAttributeOf(type, labelAttribute);

			double x = 0;
			double y = 0;
			double displaceX = maxTextWidth / 2.0;
			double displaceY = label.height / 2.0;
			const double offset = 2;	// Spaces from scales

			if (type == (int)ScaleType.ScaleType_Circular)
			{
				// majorPosition is in degrees here; because y grows downward in these coordinates,
				// an angle of 90 places the label below the centre.
				double radian = (Math.PI * majorPosition / 180.0);
				double originX = width / 2.0;
				double originY = height / 2.0;

				if (labelPosition == (int)ScaleLabelPosition.ScaleLabelPosition_Bottom_Right_In)
				{
					double xRatio = 0, yRatio = 0;
					GetRatio(out xRatio, out yRatio, width, height);
					// For inside labels the radius shrinks by the tick depth plus 2 px
					// (ratio-scaled), and the label is pulled inward by half its size along the
					// direction. At 200 x 200, depth 20, angle 0 and a 30 px slot: x = 100 + 78 -
					// 15 - 15 = 148, so the label spans 148..178 and ends 2 px inside the tick end
					// at 180.
					x = originX + (originX - (majorScaleHeight + offset) * xRatio) * Math.Cos(radian) - displaceX - (displaceX * Math.Cos(radian));
					y = originY + (originY - (majorScaleHeight + offset) * yRatio) * Math.Sin(radian) - displaceY - (displaceY * Math.Sin(radian));
				}
				else
				{
					// For outside labels the label centre lies half its size plus 2 px beyond the
					// radius originX; at angle 0 with width 200 and a 30 px slot, x = 100 + 117 -
					// 15 = 202, leaving a 2 px gap past the edge.
					x = originX + (originX + displaceX + offset) * Math.Cos(radian) - displaceX;
					y = originY + (originY + displaceY + offset) * Math.Sin(radian) - displaceY;
				}
			}
			else if (type == (int)ScaleType.ScaleType_Vertical)
			{
				if (labelPosition == (int)ScaleLabelPosition.ScaleLabelPosition_Bottom_Right_In)
				{
					// The label goes 2 px to the right of the scale; otherwise it goes to the
					// left, with its slot's right edge 2 px before x = 0.
					x = width + offset;
				}
				else
				{
					x = 0 - maxTextWidth - offset;
				}

				// The label is centred vertically on its tick.
				y = majorPosition - displaceY;
			}
			else
			{
				// The label is centred on its tick using half of the shared slot width.
				x = majorPosition - displaceX;

				if (labelPosition == (int)ScaleLabelPosition.ScaleLabelPosition_Bottom_Right_In)
				{
					y = height + offset;
				}
				else
				{
					// The label goes above the scale with a 2 px gap, which gives a negative y.
					y = 0 - label.height - offset;
				}
			}

			x = TextAlignment((int)labelAttribute["HorizontalAlignment"], x, maxTextWidth, label.width);
			label.x = (int)x;
			label.y = (int)y;
		}

		/// <summary>
		/// Formats the value through NumericPresentation and TextDecorator using the label
		/// attributes, then measures the text with the label font and stores the size, padded for
		/// underline and shadow.
		/// </summary>
		static private void CalculateLabelSize(ScaleLabel label, double value, IPropertyCollectionCore labelAttribute)
		{
			label.label = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			label.label = NumericPresentation.GetConverter(value,
				(NumericDisplayFormat)labelAttribute["Format"],
				(int)labelAttribute["IntegerDigits"],
				(int)labelAttribute["FloatDigits"],
				VariableType.VariableType_DInt);

			TextDecorator decorator = new TextDecorator();
			decorator.SetParam(true,
				(bool)labelAttribute["ZeroSuppress"],
				(NumericDisplayFormat)labelAttribute["Format"],
				(int)labelAttribute["IntegerDigits"],
				false,
				(bool)labelAttribute["DigitGrouping"]);
			// The decorator runs with displayZero on and asterisk display off; ZeroSuppress,
			// Format, IntegerDigits and DigitGrouping come from the attributes.
			label.label = decorator.Decorator(label.label);

			IFont font = CreateLabelFont(labelAttribute);
			ITextLayout textLayout = CreateLabelTextLayout(labelAttribute);

			// label.width and label.height are passed in before they are overwritten; for a fresh
			// ScaleLabel both are 0.
			var size = font.GetTextSize(label.label, label.width, label.height, textLayout, 0);
			label.width = size.Width;
			label.height = size.Height;

			if (font.Underline)
			{
				label.height += 2;
			}
			if (font.Shadow)
			{
				if (!font.Italic)
				{
					label.width += 3;
				}

				label.height += 3;
			}
		}

		/// <summary>
		/// Holds one label's formatted text, measured size and top-left position in widget pixels;
		/// x and y can be negative for labels placed outside the scale.
		/// </summary>
		internal class ScaleLabel
		{
			public string label { get; set; } = "";
			public int height { get; set; }
			public int width { get; set; }
			public int x { get; set; }
			public int y { get; set; }
		}

		/// <summary>
		/// Linear types work in pixels: startAngle is 0, scaleWidth is the length along the scale,
		/// majorScaleHeight is the full depth across it, and division counts are clamped to 1..that
		/// length. Circular types use the given start angle, a span in degrees from GetScaleWidth
		/// and a tick depth of MajorLength percent (1..100) of half the smaller side, with
		/// divisions clamped to 1..360.
		/// </summary>
		static private void CreateCalculateProperty(CalculateProperty calc, int width, int height, int startAngle, int endAngle, int thickness, IScale scale)
		{
			int majorDivisions = scale.MajorDivisions;
			int minorDivisions = scale.MinorDivisions;

			switch (scale.Type)
			{
				case (int)ScaleType.ScaleType_Horizontal:
					{
						calc.startAngle = 0;
						calc.scaleWidth = width;
						calc.majorScaleHeight = height;
						calc.majorDivisions = ForceToRange<int>(majorDivisions, 1, width);
						calc.minorDivisions = ForceToRange<int>(minorDivisions, 1, width);
						break;
					}
				case (int)ScaleType.ScaleType_Vertical:
					{
						calc.startAngle = 0;
						calc.scaleWidth = height;
						calc.majorScaleHeight = width;
						calc.majorDivisions = ForceToRange<int>(majorDivisions, 1, height);
						calc.minorDivisions = ForceToRange<int>(minorDivisions, 1, height);
						break;
					}
				case (int)ScaleType.ScaleType_Circular:
					{
						var majorLength = scale.MajorLength;
						calc.startAngle = startAngle;
						calc.scaleWidth = GetScaleWidth(startAngle, endAngle);
						// For example, 200 x 100 with MajorLength 30 gives 50 x 30 / 100 = 15 px.
						calc.majorScaleHeight = ((width > height ? height : width) / 2.0) * ForceToRange<double>(scale.MajorLength, 1.0, 100.0) / 100;
						calc.majorDivisions = ForceToRange<int>(majorDivisions, 1, 360);
						calc.minorDivisions = ForceToRange<int>(minorDivisions, 1, 360);
						break;
					}
				default:
					{
						throw new System.Exception();
					}
			}
		}

		/// <summary>
		/// Clamps inclusively with Comparer&lt;T&gt;.Default and tests min first: ForceToRange(0,
		/// 1, 360) gives 1 and ForceToRange(500, 1, 360) gives 360.
		/// </summary>
		static private T ForceToRange<T>(T source, T min, T max)
		{
			var c = Comparer<T>.Default;
			if (c.Compare(source, min) <= 0)
			{
				return min;
			}
			else if (c.Compare(source, max) >= 0)
			{
				return max;
			}
			return source;
		}

		/// <summary>
		/// Only the longer side gets a factor above 1 and the other stays 1, so insets scaled by
		/// these factors keep an ellipse in proportion; a square gives 1 and 1.
		/// </summary>
		static private void GetRatio(out double xRatio, out double yRatio, double width, double height)
		{
			xRatio = 1;
			yRatio = 1;

			if (width > height)
			{
				xRatio = width / height;
			}
			else if (height > width)
			{
				yRatio = height / width;
			}
			else
			{
				// Does Nothing
			}
		}

		/// <summary>
		/// Returns the span from startAngle to endAngle in degrees, wrapped once: 135 to 45 gives
		/// -90 + 360 = 270, 0 to 360 gives 360, and equal angles give 0. Any result still beyond
		/// plus or minus 360 becomes 360.
		/// </summary>
		static private int GetScaleWidth(int startAngle, int endAngle)
		{
			var scaleWidth = endAngle - startAngle;
			if (endAngle < startAngle)
			{
				scaleWidth += 360;
			}
			if (scaleWidth > 360 || scaleWidth < -360)
			{
				scaleWidth = 360;
			}
			return scaleWidth;
		}

		/// <summary>
		/// Reads the label position key for the scale type; a null value becomes 0 through Value,
		/// which is ScaleLabelPosition_Top_Left_Out.
		/// </summary>
		static private int LabelAttributeOf(int type, IPropertyCollectionCore labelAttribute)
		{
			int labelPosition = 0;
			switch ((ScaleType)type)
			{
				case ScaleType.ScaleType_Vertical:
					{
						labelPosition = Value<int>(labelAttribute, "LabelPositionVtype");
						break;
					}
				case ScaleType.ScaleType_Horizontal:
					{
						labelPosition = Value<int>(labelAttribute, "LabelPositionHtype");
						break;
					}
				case ScaleType.ScaleType_Circular:
				default:
					{
						labelPosition = Value<int>(labelAttribute, "LabelPosition");
						break;
					}
			}
			return labelPosition;
		}

		/// <summary>
		/// Shifts x within a slot of maxTextWidth: right alignment adds the full width difference,
		/// centring adds half of it, and any other alignment leaves x unchanged. With a 30 px slot
		/// and 20 px of text the shift is +10 or +5.
		/// </summary>
		static private double TextAlignment(int alignment, double basePosition, int maxTextWidth, int textWidth)
		{
			double x = basePosition;

			if (alignment == (int)(HorizontalAlignment.HorizontalAlignment_Right))
			{
				x += (maxTextWidth - textWidth);
			}
			else if (alignment == (int)(HorizontalAlignment.HorizontalAlignment_HCenter))
			{
				x += (maxTextWidth / 2.0) - (textWidth / 2.0);
			}
			return x;
		}

		/// <summary>
		/// Returns default(T) when the property is null; otherwise it unboxes, which throws
		/// InvalidCastException if the stored type is not exactly T.
		/// </summary>
		static private T Value<T>(IPropertyCollectionCore props, string key)
		{
			var value = props[key];
			if (value == null)
			{
				value = default(T);
			}
			return (T)value;
		}

		/// <summary>
		/// Member order defines the integers 0, 1 and 2 that IScale.Type is compared against.
		/// </summary>
		private enum ScaleType
		{
			ScaleType_Horizontal,
			ScaleType_Vertical,
			ScaleType_Circular,
		}

		/// <summary>
		/// Holds the values 0 and 1 read from the label position properties; CalculateLabelPosition
		/// treats every value other than Bottom_Right_In as outside.
		/// </summary>
		private enum ScaleLabelPosition
		{
			/// <summary>
			/// スケール外側
			/// </summary>
			ScaleLabelPosition_Top_Left_Out,
			/// <summary>
			/// スケール内側
			/// </summary>
			ScaleLabelPosition_Bottom_Right_In,
		};

		/// <summary>
		/// Holds the values 0, 1 and 2 read from the axis position properties; CreateScalePath
		/// throws for any other value, while the AddAxis methods treat a non-matching value like
		/// Top_Left_Out.
		/// </summary>
		private enum AxisPosition
		{
			/// <summary>
			/// スケール外側
			/// </summary>
			AxisPosition_Top_Left_Out,
			/// <summary>
			/// 中央
			/// </summary>
			AxisPosition_Center_Center_Center,
			/// <summary>
			/// スケール内側
			/// </summary>
			AxisPosition_Bottom_Right_In,
		};

		/// <summary>
		/// Per-call geometry shared by the path and label builders; startAngle and scaleWidth are
		/// in degrees for circular scales and in pixels, starting at 0, for linear ones.
		/// </summary>
		private class CalculateProperty
		{
			public int startAngle { get; set; }
			public int scaleWidth { get; set; }
			public double majorScaleHeight { get; set; }
			public int majorDivisions { get; set; }
			public int minorDivisions { get; set; }
		}
		#endregion
	}
}
