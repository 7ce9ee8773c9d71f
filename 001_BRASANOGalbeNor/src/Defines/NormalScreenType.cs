namespace BRASANO.GalbeNor.Defines
{
    /// <summary>
    /// Screen container kinds stored as int codes; the values are persisted, so keep them fixed.
    /// </summary>
    public static class NormalScreenType
    {
        public const int Canvas = 0;
        public const int ViewBox = 1;
        public const int ScrollCanvas = 2;
        public const int ZoomCanvas = 3;
    }
}
