namespace Bellero.Infrastructure.Constants
{
    /// <summary>
    /// Keys and values of the dictionary a binding is created from, as the binding factories read
    /// them (a graphic object binding names its screen by PanelId, PanelName and
    /// ScreenDesignItemType).
    /// </summary>
    public static class BrasanoBindingConstants
    {
        public const string Binding = "Binding";

        public const string BindingType = "BindingType";

        public const string FallbackValue = "FallbackValue";

        public const string GraphicObject = "GraphicObject";

        public const string Mode = "Mode";

        public const string PanelId = "PanelId";

        public const string PanelName = "PanelName";

        public const string ScreenDesignItemType = "ScreenDesignItemType";

        public const string Source = "Source";

        public const string Type = "Type";
    }
}
