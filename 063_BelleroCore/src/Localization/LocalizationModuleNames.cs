namespace Bellero.Core.Localization
{
    /// <summary>The localization modules of the texts, by their short names.</summary>
    public static class LocalizationModuleNames
    {
        /// <summary>The main module's texts (the shell's buttons and commands).</summary>
        public const string MM = "Bellero.Main.Localization";
    }

    /// <summary>Keys of texts, by the localization module (<see cref="LocalizationModuleNames"/>) that holds them.</summary>
    public static class LocalizationKeys
    {
        public static class MM
        {
            public const string BtnAdd = "BTN_ADD_LABEL";
        }
    }
}
