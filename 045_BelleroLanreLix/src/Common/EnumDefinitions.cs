/*
 * Two internal enums: four dock sides, and the kinds of value a property can carry. Neither sets
 * explicit values, so Left and DateTime are 0 and are the defaults.
 */
using System;
using System.Collections.Generic;

namespace Bellero.LanreLix.Common
{
    internal enum DockLocation
    {
        Left,
        Top,
        Right,
        Bottom
    }

    internal enum PropertyValueType
    {
        DateTime,
        DateTimeProperty,
        Int,
        IntProperty,
        Real,
        Enum,
        Bool,
        BoolProperty,
        String,
        StringProperty,
        Struct,
        StructList,
        Brush,
        Color,
        Points,
        List,
        UNKNOWN,
        VariableString,
        LiveDataVariable,
        TrendVariable
    }
}
