namespace SesuBrick.Utilities
{
    /// <summary>
    /// How grave the problem a dialog tells of is: a warning lets the user go on anyway, an error
    /// does not.
    /// </summary>
    public enum DialogType
    {
        Warning,
        Error,
    }
}
