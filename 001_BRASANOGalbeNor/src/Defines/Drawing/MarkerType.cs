namespace BRASANO.GalbeNor.Defines.Drawing
{
    /// <summary>
    /// Enum form of the marker codes drawn at path points; the numbers follow PathMarkerType (solid
    /// shapes 1 to 4, outlines 5 to 8, the cross 9), with the solid cross after them.
    /// </summary>
    public enum MarkerType
    {
        MarkerType_None = 0,
        SolidEllipse = 1,
        SolidTriangle = 2,
        SolidSquare = 3,
        SolidSpade = 4,
        MarkerType_Ellipse = 5,
        MarkerType_Triangle = 6,
        MarkerType_Square = 7,
        Spade = 8,
        MarkerType_Cross = 9,
        SolidCross = 10,
    }
}
