/*
 * Key strings for scale attributes: the ScaleAttribute key plus one string per IScale property,
 * eleven in all, each equal to that property's name.
 */
using System;

namespace BRASANO.GalbeNor.Defines
{
    public static class ScaleAttributePropertyKey
    {
        public const string ScaleAttribute = "ScaleAttribute";
        public const string AxisPosition = "AxisPosition";
        /// <summary>
        /// The constant names spell out Horizontal and Vertical, but their values are the short
        /// forms matching IScale.AxisPositionHtype and AxisPositionVtype; the string, not the
        /// constant name, is the key.
        /// </summary>
        public const string AxisPositionHorizontalType = "AxisPositionHtype";
        public const string AxisPositionVerticalType = "AxisPositionVtype";
        public const string HideEndIndicator = "HideEndIndicator";
        public const string HideStartIndicator = "HideStartIndicator";
        public const string MajorDivisions = "MajorDivisions";
        public const string MajorLength = "MajorLength";
        public const string MinorDivisions = "MinorDivisions";
        public const string MinorLength = "MinorLength";
        public const string ShowAxis = "ShowAxis";
        public const string Type = "Type";
    }
}
