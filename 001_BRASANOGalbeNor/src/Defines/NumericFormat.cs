/*
 * Holds integer codes for numeric display formats, 0 through 12, with the same values and order as
 * the NumericDisplayFormat enum, so either can be cast to the other.
 */
using System;

namespace BRASANO.GalbeNor.Defines
{
    public static class NumericFormat
    {
        public const int Decimal = 0;
        public const int Hex = 1;
        public const int Octal = 2;
        public const int Binary = 3;
        public const int BCD = 4;
        public const int Float = 5;
        public const int FloatFixed = 6;
        public const int FloatAuto = 7;
        public const int FloatScientific = 8;
        public const int String = 9;
        public const int DateTime = 10;
        public const int IPAddress = 11;
        public const int KeypadDisplay = 12;
    }
}
