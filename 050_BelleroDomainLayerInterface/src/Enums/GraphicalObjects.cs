namespace Bellero.DomainLayer.Interface.Enums
{
    /// <summary>
    /// The type ids ("Type") under which graphical objects are saved in a screen.
    /// </summary>
    public static class GraphicalObjects
    {
        public static class UserInteractionObjects
        {
            public static class TrendControls
            {
                public const string TrendGraph = nameof(TrendGraph);
                public const string BlockTrend = nameof(BlockTrend);
            }

            public static class GraphicalTypeId
            {
                public const string NStateLamp = "N-StateLamp";
            }
        }
    }
}
